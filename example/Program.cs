/*
 * Drives the library end to end, and each step depends on IDs that an earlier one returned. The
 * int from nInsertDetail is the questionnaire ID written into every later XML string and query,
 * and the ints from nInsertQuestion identify the two questions. The option IDs are not in the
 * question XML, so they are read back as tables before the answers are built. Values are joined
 * into the XML as plain strings, so any text added here must not contain quote, ampersand or angle
 * bracket characters, or the XML breaks.
 */
using System;
using System.Data;
using CALDETEC.QuestionAPI;

namespace QuestionAPI.Example {
	/// <summary>
	/// Uses the App classes as the front end would, against the server that ConnectionString5
	/// names: makes a questionnaire, adds two questions, saves two customers' answers and prints
	/// what the library reads back.
	/// </summary>
	public static class Program {
		public static void Main() {
			QuestionSheetsDetail rSheet = new QuestionSheetsDetail();
			rSheet.nProjectID = 1;
			rSheet.sSheetSubject = "After-sales survey";
			rSheet.dtDateCreated = DateTime.Today;
			rSheet.nQuestionSheetType = 1;
			rSheet.nStatus = 1;
			int nSheet = new QuestionSheetApp().nInsertDetail(rSheet);

			QuestionsApp rQuestions = new QuestionsApp();
			int nSatisfied = rQuestions.nInsertQuestion("<Questions QuestionSheetID=\"" + nSheet + "\" QuestionText=\"Were you satisfied?\" QuestionType=\"1\">"
				+ "<AnswerOptions OptionText=\"Yes\" OrderNo=\"1\"/><AnswerOptions OptionText=\"No\" OrderNo=\"2\"/></Questions>");
			int nChannel = rQuestions.nInsertQuestion("<Questions QuestionSheetID=\"" + nSheet + "\" QuestionText=\"How did you hear of us?\" QuestionType=\"1\">"
				+ "<AnswerOptions OptionText=\"Friend\" OrderNo=\"1\"/><AnswerOptions OptionText=\"Web\" OrderNo=\"2\"/><AnswerOptions OptionText=\"Paper\" OrderNo=\"3\"/></Questions>");

			AnswerOptionsApp rOptions = new AnswerOptionsApp();
			// The question XML carries no OptionID, so the options are read back here and their
			// OptionID column is what the answer XML refers to.
			DataTable dtSatisfied = rOptions.dtGetAnswerOptionsByQuestionID(nSatisfied);
			DataTable dtChannel = rOptions.dtGetAnswerOptionsByQuestionID(nChannel);
			// The answer date goes into the XML attribute as text, year first, so its meaning does
			// not depend on the machine's date order.
			string sDate = DateTime.Today.ToString("yyyy-MM-dd");
			AnswerSheetsApp rAnswers = new AnswerSheetsApp();
			// Each triple is a customer ID and two row indexes into dtSatisfied and dtChannel. For
			// example, {2, 0, 2} records customer 2 choosing row 0 of the first table and row 2 of
			// the second, so the channel question needs at least three options.
			foreach (int[] nAnswer in new[] { new[] { 1, 0, 1 }, new[] { 2, 0, 2 } }) {
				rAnswers.nInsert("<AnswerSheets QuestionSheetID=\"" + nSheet + "\" CustomerID=\"" + nAnswer[0] + "\" AnswerDate=\"" + sDate + "\">"
					+ "<AnswerSelects AnswerQuestionID=\"" + nSatisfied + "\" OptionID=\"" + dtSatisfied.Rows[nAnswer[1]]["OptionID"] + "\" Checked=\"1\"/>"
					+ "<AnswerSelects AnswerQuestionID=\"" + nChannel + "\" OptionID=\"" + dtChannel.Rows[nAnswer[2]]["OptionID"] + "\" Checked=\"1\"/></AnswerSheets>");
			}

			Console.WriteLine("Questionnaire " + nSheet + ": " + new QuestionSheetApp().rGetQuestionSheet(nSheet).sSheetSubject);
			foreach (DataRow rQuestion in rQuestions.dtGetQuestions(nSheet).Rows) {
				Console.WriteLine("  " + rQuestion["OrderNo"] + ". " + rQuestion["QuestionText"]);
				foreach (DataRow rOption in rOptions.dtGetAnswerOptionsByQuestionID((int) rQuestion["QuestionID"]).Rows)
					Console.WriteLine("       " + rOption["OrderNo"] + ") " + rOption["OptionText"]);
			}
			Console.WriteLine("Customer 1 chose:");
			// The second argument is the customer ID, so this lists what customer 1 chose in the
			// loop above.
			foreach (DataRow rSelect in new AnswerSelectsApp().dtAnswerSelectsGetList(nSheet, 1).Rows)
				Console.WriteLine("  question " + rSelect["AnswerQuestionID"] + ", option " + rSelect["OptionID"]);
			int[] nInfo = new QuestionSheetApp().arrQuesitonSheetStaticInfo(nSheet);
			Console.WriteLine("Figures: " + nInfo[0] + " questions, " + nInfo[1] + " customers answered");
			Console.WriteLine("Analysis (project 1, develop type 1, today):");
			foreach (DataRow rRow in new ReportApp().dtCustomerQuestionnaireAnalyze(1, 1, nSheet, DateTime.Today, DateTime.Today).Rows)
				Console.WriteLine("  " + rRow["QuestionText"] + " " + rRow["OptionText"] + ": " + rRow["CustomerCount"]);
		}
	}
}
