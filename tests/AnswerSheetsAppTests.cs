/*
 * Checks how AnswerSheetsApp saves, reads and clears one customer's answers to a questionnaire,
 * and how its batch insert behaves. xUnit builds a new instance for each test, so every test gets
 * its own sheet with a two-option colour question and a three-option size question, created by the
 * field initializers and the constructor. Answers are passed to nInsert as built by Make.sAnswers.
 * Selections are read back through AnswerSelectsApp as sorted option IDs.
 */
using System;
using System.Data;
using System.Linq;
using CALDETEC.QuestionAPI;
using Xunit;

namespace QuestionAPI.Tests {
	[Collection("stand-in")]
	public class AnswerSheetsAppTests {
		private readonly AnswerSheetsApp rApp = new AnswerSheetsApp();
		/// <summary>
		/// Field initializers run before the constructor body, so the sheet ID already exists when
		/// the constructor adds questions to it.
		/// </summary>
		private readonly int nSheet = Make.rSheet(1, "Answers").nQuestionSheetID;
		private readonly int nColour, nSize;
		private readonly int[] nColours, nSizes;

		public AnswerSheetsAppTests() {
			nColour = Make.nQuestion(nSheet, "Colour?", "Red", "Blue");
			nSize = Make.nQuestion(nSheet, "Size?", "S", "M", "L");
			nColours = Make.nOptionIDs(nColour);
			nSizes = Make.nOptionIDs(nSize);
		}

		/// <summary>
		/// Sorting lets the expected arrays be written in option-ID order, whatever order the list
		/// query returns rows in.
		/// </summary>
		private int[] nSelected(int nCustomerID) {
			return new AnswerSelectsApp().dtAnswerSelectsGetList(nSheet, nCustomerID).Rows.Cast<DataRow>().Select(r => (int) r["OptionID"]).OrderBy(n => n).ToArray();
		}

		[Fact]
		public void SavingAgainUpdatesTheSameSheetAndOnlyTheNamedQuestions() {
			// Size is named twice here, so the sheet starts with two size selections plus one
			// colour selection.
			int nID = rApp.nInsert(Make.sAnswers(nSheet, 1, "2026-12-01", nColour, nColours[0], nSize, nSizes[0], nSize, nSizes[1]));
			Assert.True(nID > 0);

			// A second save for the same sheet and customer returns the same ID. It replaces both
			// earlier size selections with the one now named, keeps the colour answer that was not
			// named, and moves the answer date forward.
			Assert.Equal(nID, rApp.nInsert(Make.sAnswers(nSheet, 1, "2026-12-03", nSize, nSizes[2])));
			Assert.Equal(new[] { nColours[0], nSizes[2] }, nSelected(1));
			Assert.Equal(new DateTime(2026, 12, 3), rApp.rGetDetail(nSheet, 1).dtAnswerDate);
		}

		[Fact]
		public void GetDetailReadsTheCustomersSheetOnly() {
			int nID = rApp.nInsert(Make.sAnswers(nSheet, 2, "2026-12-02", nColour, nColours[1]));

			AnswerSheetsDetail rDetail = rApp.rGetDetail(nSheet, 2);
			Assert.Equal((nID, nSheet, 2, new DateTime(2026, 12, 2)), (rDetail.nAnswerSheetID, rDetail.nQuestionSheetID, rDetail.nCustomerID, rDetail.dtAnswerDate));
			// A customer with no saved sheet gets null, not an empty detail.
			Assert.Null(rApp.rGetDetail(nSheet, 3));
		}

		[Fact]
		public void SelectionsListTheCustomersAnswersToTheQuestionnaire() {
			rApp.nInsert(Make.sAnswers(nSheet, 1, "2026-12-01", nColour, nColours[1], nSize, nSizes[0]));
			rApp.nInsert(Make.sAnswers(nSheet, 2, "2026-12-01", nColour, nColours[0]));

			Assert.Equal(new[] { nColours[1], nSizes[0] }, nSelected(1));
			// Customer 3 never answered, so the selection table has no rows.
			Assert.Empty(new AnswerSelectsApp().dtAnswerSelectsGetList(nSheet, 3).Rows);
		}

		[Fact]
		public void ClearAnswerRemovesOneQuestionsSelections() {
			int nID = rApp.nInsert(Make.sAnswers(nSheet, 1, "2026-12-01", nColour, nColours[0], nSize, nSizes[0], nSize, nSizes[2]));

			// Clearing the size question reports the two size selections it removed; the colour
			// selection stays.
			Assert.Equal(2, rApp.nClearAnswer(nID, nSize));
			Assert.Equal(new[] { nColours[0] }, nSelected(1));
		}

		[Fact]
		public void BatchInsertRunsTheGivenStatementsAndReplacesEarlierSheetsWhenNew() {
			int nOther = Make.rSheet(1, "Answers").nQuestionSheetID;
			Make.nQuestion(nOther, "Other?", "Yes");
			string sIDs = nSheet + "," + nOther;
			// Both statements are plain SQL run as given. The item statement takes the option with
			// OrderNo 1 of every question on the two sheets, which gives the first colour and
			// first size options of nSheet.
			string sSheetSql = "insert into AnswerSheets(QuestionSheetID,CustomerID,AnswerDate) select QuestionSheetID,3,'2026-12-05' from QuestionSheets where QuestionSheetID in (" + sIDs + ")";
			string sItemSql = "insert into AnswerSelects(AnswerSheetID,AnswerQuestionID,OptionID,Checked) select a.AnswerSheetID,o.QuestionID,o.OptionID,1"
				+ " from AnswerSheets a join QuestionSheetItems i on i.QuestionSheetID=a.QuestionSheetID join AnswerOptions o on o.QuestionID=i.QuestionID and o.OrderNo=1"
				+ " where a.CustomerID=3 and a.QuestionSheetID in (" + sIDs + ")";

			// The first call inserts one sheet per listed questionnaire and returns 2.
			Assert.Equal(2, rApp.nBatchInsert("3", "1", sSheetSql, sItemSql, sIDs));
			Assert.Equal(new[] { nColours[0], nSizes[0] }, nSelected(3));
			// Repeating with the same arguments still returns 2. Passing "0" with an empty item
			// statement returns 4, and the test pins that count.
			Assert.Equal(2, rApp.nBatchInsert("3", "1", sSheetSql, sItemSql, sIDs));
			Assert.Equal(4, rApp.nBatchInsert("3", "0", sSheetSql, "", sIDs));
			// A statement naming a missing table surfaces as SqlException rather than a zero
			// count.
			Assert.Throws<System.Data.SqlClient.SqlException>(() => rApp.nBatchInsert("3", "0", "insert into NoSuchTable values (1)", "", sIDs));
		}
	}
}
