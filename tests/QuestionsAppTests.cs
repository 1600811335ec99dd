/*
 * Tests QuestionsApp and AnswerOptionsApp. It covers adding and editing questions with their
 * options through XML, deletion, listing by one sheet or by a comma-separated sheet list, paging,
 * reordering, option relations, the next item ID and the field-to-column mapping of the detail
 * classes. Questions are created with Make.nQuestion and read back as text columns through
 * sColumn.
 */
using System.Data;
using System.Linq;
using System.Common;
using CALDETEC.QuestionAPI;
using Xunit;

namespace QuestionAPI.Tests {
	[Collection("stand-in")]
	public class QuestionsAppTests {
		private readonly QuestionsApp rApp = new QuestionsApp();
		private readonly AnswerOptionsApp rOptions = new AnswerOptionsApp();

		/// <summary>
		/// Each value goes through ToString, so numeric columns such as IDs and OrderNo are
		/// compared as text below.
		/// </summary>
		private static string[] sColumn(DataTable dt, string sName) {
			return dt.Rows.Cast<DataRow>().Select(r => r[sName].ToString()).ToArray();
		}

		[Fact]
		public void InsertAndUpdateAQuestionWithItsOptions() {
			int nSheet = Make.rSheet(1, "Q").nQuestionSheetID;
			int nQuestion = Make.nQuestion(nSheet, "Colour?", "Red", "Blue");
			Assert.Equal(new[] { "Red", "Blue" }, sColumn(rOptions.dtGetAnswerOptionsByQuestionID(nQuestion), "OptionText"));

			// The update XML carries the question's attributes and its whole option set. Options
			// come back sorted by the OrderNo given here, not by element order, so Light precedes
			// Dark.
			string sXml = "<Questions QuestionID=\"" + nQuestion + "\" QuestionText=\"Shade?\">"
				+ "<AnswerOptions OptionText=\"Dark\" OrderNo=\"2\"/><AnswerOptions OptionText=\"Light\" OrderNo=\"1\"/></Questions>";
			Assert.Equal(1, rApp.nUpdateQuestion(sXml));
			// rGetQuestion needs the sheet ID as well as the question ID.
			Assert.Equal("Shade?", rApp.rGetQuestion(nQuestion, nSheet).sQuestionText);
			Assert.Equal(new[] { "Light", "Dark" }, sColumn(rOptions.dtGetAnswerOptionsByQuestionID(nQuestion), "OptionText"));
		}

		[Fact]
		public void DeleteQuestionRemovesItsItemAndOptions() {
			int nSheet = Make.rSheet(1, "Q").nQuestionSheetID;
			int nKept = Make.nQuestion(nSheet, "Kept", "a");
			int nGone = Make.nQuestion(nSheet, "Gone", "b", "c");

			// The call returns 1 although the question had two options. Afterwards only nKept is
			// listed for the sheet, and nGone has no options left.
			Assert.Equal(1, rApp.nDeleteQuestion(nGone, nSheet));
			Assert.Equal(new[] { nKept.ToString() }, sColumn(rApp.dtGetQuestions(nSheet), "QuestionID"));
			Assert.Empty(rOptions.dtGetAnswerOptionsByQuestionID(nGone).Rows);
		}

		[Fact]
		public void GetQuestionsBySheetAndByListInOrder() {
			int nFirst = Make.rSheet(1, "Q").nQuestionSheetID, nSecond = Make.rSheet(1, "Q").nQuestionSheetID;
			Make.nQuestion(nSecond, "S1");
			Make.nQuestion(nFirst, "F1");
			Make.nQuestion(nSecond, "S2");
			Make.nQuestion(nFirst, "F2");

			Assert.Equal(new[] { "F1", "F2" }, sColumn(rApp.dtGetQuestions(nFirst), "QuestionText"));
			// The result does not follow the listed order: nFirst's questions come first though it
			// is named second, and each sheet keeps its own question order. Spaces around the
			// comma are accepted.
			Assert.Equal(new[] { "F1", "F2", "S1", "S2" }, sColumn(rApp.dtGetQuestions(nSecond + " , " + nFirst), "QuestionText"));
		}

		[Fact]
		public void BlankOrMalformedSheetListsGiveNoQuestions() {
			Make.nQuestion(Make.rSheet(1, "Q").nQuestionSheetID, "Any", "x");
			// Whitespace, a second statement after a semicolon, and an empty entry between commas
			// each give an empty table rather than an error.
			foreach (string sList in new[] { " ", "1;delete from Questions", "1,,2" })
				Assert.Empty(rApp.dtGetQuestions(sList).Rows);
		}

		[Fact]
		public void BlankOrMalformedSheetListsGiveNoOptions() {
			Make.nQuestion(Make.rSheet(1, "Q").nQuestionSheetID, "Any", "x");
			// The same three inputs are checked against the option list.
			foreach (string sList in new[] { " ", "1;delete from AnswerOptions", "1,,2" })
				Assert.Empty(rOptions.dtGetAnswerOptions(sList).Rows);
		}

		[Fact]
		public void PagingReturnsThePageAndBringsAPagePastTheEndIntoRange() {
			int nSheet = Make.rSheet(1, "Q").nQuestionSheetID;
			foreach (string sText in new[] { "1", "2", "3", "4", "5" })
				Make.nQuestion(nSheet, sText);

			// Page 2 of size 2 over five questions holds the third and fourth, and the total
			// reported is 5.
			PagerDetail rPager = new PagerDetail { _nCurPageNum = 2, _nPageSize = 2 };
			Assert.Equal(new[] { "3", "4" }, sColumn(rApp.dtGetQuesionsPaging(nSheet, ref rPager), "QuestionText"));
			Assert.Equal((2, 5), (rPager._nCurPageNum, rPager._nTotalNum));

			// Page 9 is past the last page, which is ceil(5/2) = 3, so the pager is moved to page
			// 3, holding only the fifth question.
			rPager._nCurPageNum = 9;
			Assert.Equal(new[] { "5" }, sColumn(rApp.dtGetQuesionsPaging(nSheet, ref rPager), "QuestionText"));
			Assert.Equal(3, rPager._nCurPageNum);
		}

		[Fact]
		public void GetQuestionReturnsItsRealQuestionID() {
			int nSheet = Make.rSheet(1, "Q").nQuestionSheetID;
			int nQuestion = Make.nQuestion(nSheet, "Age?");

			QuestionsDetail rDetail = rApp.rGetQuestion(nQuestion, nSheet);
			// The first question on a new sheet is expected with type 1 and order 1. Asking with
			// another sheet ID gives null.
			Assert.Equal((nQuestion, "Age?", 1, 1), (rDetail.nQuestionID, rDetail.sQuestionText, rDetail.nQuestionType, rDetail.nOrderNo));
			Assert.Null(rApp.rGetQuestion(nQuestion, nSheet + 1));
		}

		[Fact]
		public void MoveOrderNoShiftsTheItemsBetween() {
			int nSheet = Make.rSheet(1, "Q").nQuestionSheetID;
			foreach (string sText in new[] { "A", "B", "C", "D" })
				Make.nQuestion(nSheet, sText);

			// Moving order 1 to 3 over A,B,C,D puts A third and shifts B and C up one, giving
			// B,C,A,D. The returned 3 matches the three items moved.
			Assert.Equal(3, rApp.nQuestionsMoveOrderNo(nSheet, 1, 3));
			Assert.Equal(new[] { "B", "C", "A", "D" }, sColumn(rApp.dtGetQuestions(nSheet), "QuestionText"));
			// Moving order 4 to 2 goes the other way: D takes position 2 and C and A shift down
			// one, giving B,D,C,A.
			rApp.nQuestionsMoveOrderNo(nSheet, 4, 2);
			Assert.Equal(new[] { "B", "D", "C", "A" }, sColumn(rApp.dtGetQuestions(nSheet), "QuestionText"));
		}

		[Fact]
		public void CreateRelationSetsTheOptionsRelation() {
			int nQuestion = Make.nQuestion(Make.rSheet(1, "Q").nQuestionSheetID, "Smoker?", "Yes", "No");
			DataTable dt = rOptions.dtGetAnswerOptionsByQuestionID(nQuestion);
			string sYes = dt.Rows[0]["OptionID"].ToString();

			// The relation XML addresses options by OptionID. Only the Yes option gets an index
			// and value, and the No option's RelationIndex stays DBNull.
			Assert.Equal(1, rApp.nCreateRelation("<Relations><AnswerOptions OptionID=\"" + sYes + "\" RelationIndex=\"2\" RelationValue=\"go to 3\"/></Relations>"));
			dt = rOptions.dtGetAnswerOptionsByQuestionID(nQuestion);
			Assert.Equal((2, "go to 3"), ((int) dt.Rows[0]["RelationIndex"], (string) dt.Rows[0]["RelationValue"]));
			Assert.Equal(System.DBNull.Value, dt.Rows[1]["RelationIndex"]);
		}

		[Fact]
		public void NextItemIDIsTheLargestPlusOne() {
			int nSheet = Make.rSheet(1, "Q").nQuestionSheetID;
			// A sheet with no items gives 1.
			Assert.Equal(1, rApp.GetQuestionSheetItemsMaxID(nSheet));
			Make.nQuestion(nSheet, "A");
			Make.nQuestion(nSheet, "B");
			int nLargest = rApp.dtGetQuestions(nSheet).Rows.Cast<DataRow>().Max(r => (int) r["ID"]);
			// The next ID is the largest ID column value among the sheet's items plus one.
			Assert.Equal(nLargest + 1, rApp.GetQuestionSheetItemsMaxID(nSheet));
		}

		[Fact]
		public void AnswerOptionsOfSheetsComeInOrderNoOrder() {
			int nSheet = Make.rSheet(1, "Q").nQuestionSheetID, nOther = Make.rSheet(1, "Q").nQuestionSheetID;
			Make.nQuestion(nSheet, "A", "a1", "a2", "a3");
			Make.nQuestion(nOther, "B", "b1", "b2");

			DataTable dt = rOptions.dtGetAnswerOptions(nSheet);
			Assert.Equal(new[] { "a1", "a2", "a3" }, sColumn(dt, "OptionText"));
			Assert.Equal(nSheet, dt.Rows[0]["QuestionSheetID"]);
			// Across two sheets the OrderNo values interleave as 1,1,2,2,3, so the combined list
			// is ordered by OrderNo rather than grouped by sheet.
			Assert.Equal(new[] { "1", "1", "2", "2", "3" }, sColumn(rOptions.dtGetAnswerOptions(nSheet + "," + nOther), "OrderNo"));
		}

		[Fact]
		public void DetailsMapTheirFieldsToTheColumnsTheViewsHold() {
			// For these names the column is the field name without its n, s or dl prefix.
			Assert.Equal("QuestionID", new QuestionsDetail().sGetDataBaseField("nQuestionID"));
			Assert.Equal("OrderNo", new AnswerOptionsDetail().sGetDataBaseField("nOrderNo"));
			Assert.Equal("RelationPoint", new AnswerOptionsDetail().sGetDataBaseField("dlRelationPoint"));
			Assert.Equal("ProjectName", new QuestionSheetsDetail().sGetDataBaseField("sProjectName"));
			// An unknown field name gives an empty string rather than throwing.
			Assert.Equal("", new AnswerSheetsDetail().sGetDataBaseField("nNoSuchField"));
		}
	}
}
