using System;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using CALDETEC.QuestionAPI;
using SqlServerStandIn;
using Xunit;

namespace QuestionAPI.Tests {
	/// <summary>
	/// Starts the SQL Server stand-in in this process on a free port and points ConnectionString5,
	/// which every DB class reads, at it.
	/// </summary>
	public class StandInFixture {
		public StandInFixture() {
			TdsServer rServer = new TdsServer(0);
			Environment.SetEnvironmentVariable("ConnectionString5", "Data Source=127.0.0.1," + rServer.Port + ";User ID=sa;Password=stand-in");
		}
	}

	[CollectionDefinition("stand-in")]
	public class StandInCollection : ICollectionFixture<StandInFixture> {
	}

	/// <summary>What several tests make through the App classes.</summary>
	internal static class Make {
		public static QuestionSheetsDetail rSheet(int nProjectID, string sSubject) {
			QuestionSheetsDetail rDetail = new QuestionSheetsDetail();
			rDetail.nProjectID = nProjectID;
			rDetail.sSheetSubject = sSubject;
			rDetail.dtDateCreated = new DateTime(2026, 12, 1);
			rDetail.nQuestionSheetType = 1;
			rDetail.nStatus = 1;
			rDetail.nQuestionSheetID = new QuestionSheetApp().nInsertDetail(rDetail);
			return rDetail;
		}

		/// <summary>Adds a question with its options (OrderNo 1, 2, ...) to the sheet; returns its QuestionID.</summary>
		public static int nQuestion(int nQuestionSheetID, string sText, params string[] sOptions) {
			XElement rXml = new XElement("Questions", new XAttribute("QuestionSheetID", nQuestionSheetID),
				new XAttribute("QuestionText", sText), new XAttribute("QuestionType", 1));
			for (int i = 0; i < sOptions.Length; i++)
				rXml.Add(new XElement("AnswerOptions", new XAttribute("OptionText", sOptions[i]), new XAttribute("OrderNo", i + 1)));
			return new QuestionsApp().nInsertQuestion(rXml.ToString());
		}

		public static int[] nOptionIDs(int nQuestionID) {
			return new AnswerOptionsApp().dtGetAnswerOptionsByQuestionID(nQuestionID).Rows.Cast<DataRow>().Select(r => (int) r["OptionID"]).ToArray();
		}

		/// <summary>A customer's answers: pairs of question and option.</summary>
		public static string sAnswers(int nQuestionSheetID, int nCustomerID, string sDate, params int[] nQuestionAndOption) {
			string sXml = "<AnswerSheets QuestionSheetID=\"" + nQuestionSheetID + "\" CustomerID=\"" + nCustomerID + "\" AnswerDate=\"" + sDate + "\">";
			for (int i = 0; i < nQuestionAndOption.Length; i += 2)
				sXml += "<AnswerSelects AnswerQuestionID=\"" + nQuestionAndOption[i] + "\" OptionID=\"" + nQuestionAndOption[i + 1] + "\" Checked=\"1\" OptionText=\"\" ObtainPoint=\"0\"/>";
			return sXml + "</AnswerSheets>";
		}
	}
}
