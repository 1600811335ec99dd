/*
 * Exercises the QuestionSheetApp queries that filter, page and count questionnaires, plus
 * ReportApp's per-option customer report. The nSheet helper inserts a bare sheet with only
 * project, creation time, status, type and order set. vAnswer saves a single answer through
 * AnswerSheetsApp. Most tests build a few rows under project numbers used nowhere else in the
 * file, then assert the exact IDs, counts and pager values returned.
 */
using System;
using System.Common;
using System.Data;
using System.Linq;
using CALDETEC.QuestionAPI;
using Xunit;

namespace QuestionAPI.Tests {
	[Collection("stand-in")]
	public class QuestionSheetFiguresTests {
		private readonly QuestionSheetApp rApp = new QuestionSheetApp();

		private int nSheet(int nProjectID, DateTime dtCreated, int nStatus, int nType, int nOrderNo) {
			QuestionSheetsDetail rDetail = new QuestionSheetsDetail();
			rDetail.nProjectID = nProjectID;
			rDetail.dtDateCreated = dtCreated;
			rDetail.nStatus = nStatus;
			rDetail.nQuestionSheetType = nType;
			rDetail.nOrderNo = nOrderNo;
			return rApp.nInsertDetail(rDetail);
		}

		/// <summary>
		/// Row order is kept, so comparisons with expected arrays also check the query's ordering.
		/// </summary>
		private static int[] nIDs(DataTable dt) {
			return dt.Rows.Cast<DataRow>().Select(r => (int) r["QuestionSheetID"]).ToArray();
		}

		private static void vAnswer(int nQuestionSheetID, int nCustomerID, string sDate, int nQuestionID, int nOptionID) {
			new AnswerSheetsApp().nInsert(Make.sAnswers(nQuestionSheetID, nCustomerID, sDate, nQuestionID, nOptionID));
		}

		[Fact]
		public void PagingHonoursProjectsDatesStatusTypeAndPage() {
			nSheet(301, new DateTime(2026, 11, 1), 1, 1, 1);
			int nB = nSheet(301, new DateTime(2026, 12, 1, 9, 30, 0), 0, 2, 2);
			int nC = nSheet(302, new DateTime(2026, 12, 15), 1, 1, 3);
			nSheet(303, new DateTime(2026, 12, 2), 1, 1, 4);
			// With dtNone as the end date only the start date bounds the range, which is why the
			// later project 302 sheet still qualifies below.
			DateTime dtNone = new DateTime(1900, 1, 1), dtStart = new DateTime(2026, 12, 1);
			PagerDetail rPager = new PagerDetail { _nCurPageNum = 1, _nPageSize = 10 };

			// The first project 301 sheet is created before the start date and project 303 is not
			// listed, so only nB and nC qualify. A space after the comma in the project list is
			// accepted.
			Assert.Equal(new[] { nB, nC }, nIDs(rApp.dtQuestionSheetPaging("301, 302", dtStart, dtNone, -1, -1, ref rPager)));
			Assert.Equal(new[] { nB }, nIDs(rApp.dtQuestionSheetPaging("301,302", dtStart, new DateTime(2026, 12, 14), -1, -1, ref rPager)));
			// A value of -1 leaves status or type unfiltered. Status 1 keeps nC because nB has
			// status 0, and type 2 keeps only nB.
			Assert.Equal(new[] { nC }, nIDs(rApp.dtQuestionSheetPaging("301,302", dtStart, dtNone, 1, -1, ref rPager)));
			Assert.Equal(new[] { nB }, nIDs(rApp.dtQuestionSheetPaging("301,302", dtStart, dtNone, -1, 2, ref rPager)));
			// An empty project list yields no rows.
			Assert.Empty(rApp.dtQuestionSheetPaging("", dtStart, dtNone, -1, -1, ref rPager).Rows);

			rPager = new PagerDetail { _nCurPageNum = 2, _nPageSize = 1 };
			// With one row per page, page 2 of the two matches is nC, and the pager reports a
			// total of 2.
			Assert.Equal(new[] { nC }, nIDs(rApp.dtQuestionSheetPaging("301,302", dtStart, dtNone, -1, -1, ref rPager)));
			Assert.Equal((2, 2), (rPager._nCurPageNum, rPager._nTotalNum));
		}

		[Fact]
		public void StaticInfoCountsQuestionsAndAnsweringCustomers() {
			int nID = Make.rSheet(1, "Figures").nQuestionSheetID;
			int nQuestion = Make.nQuestion(nID, "A", "x");
			Make.nQuestion(nID, "B", "y");
			// Two customers answer question A only; the expected pair is the two questions on the
			// sheet and the two answering customers.
			vAnswer(nID, 1, "2026-12-01", nQuestion, 0);
			vAnswer(nID, 2, "2026-12-01", nQuestion, 0);

			Assert.Equal(new[] { 2, 2 }, rApp.arrQuesitonSheetStaticInfo(nID));
			// An unknown sheet gives a pair of zeros rather than null or an exception.
			Assert.Equal(new[] { 0, 0 }, rApp.arrQuesitonSheetStaticInfo(-1));
		}

		[Fact]
		public void SheetAndOptionsGivesTheProjectsSheetsOfThatTypeAndTheirOptions() {
			// Only the type-2 sheet of project 304 should come back. The second table holds that
			// sheet's options in the order they were created.
			int nCall = nSheet(304, new DateTime(2026, 12, 1), 1, 2, 1);
			nSheet(304, new DateTime(2026, 12, 1), 1, 1, 2);
			Make.nQuestion(nCall, "Reached?", "Yes", "No");

			DataSet ds = rApp.dsGetQuestionSheetAndOptions(304, 2);
			Assert.Equal(new[] { nCall }, nIDs(ds.Tables[0]));
			Assert.Equal(new[] { "Yes", "No" }, ds.Tables[1].Rows.Cast<DataRow>().Select(r => (string) r["OptionText"]));
		}

		[Fact]
		public void CustomersQuestionnairesArePagedWithTheirAnswerSheets() {
			int nFirst = nSheet(305, new DateTime(2026, 12, 1), 1, 1, 1);
			int nSecond = nSheet(305, new DateTime(2026, 12, 1), 1, 1, 2);
			int nThird = nSheet(305, new DateTime(2026, 12, 1), 1, 1, 3);
			// Customer 1 answers only the second sheet and customer 2 only the first, so in
			// customer 1's listing the first row has no answer sheet.
			vAnswer(nSecond, 1, "2026-12-04", 0, 0);
			vAnswer(nFirst, 2, "2026-12-04", 0, 0);
			PagerDetail rPager = new PagerDetail { _nCurPageNum = 1, _nPageSize = 2 };

			DataTable dt = rApp.dtGetQuestionSheets(305, 1, ref rPager);
			// Page size 2 gives the first two sheets by order number, while the total counts all
			// three sheets of the project.
			Assert.Equal(new[] { nFirst, nSecond }, nIDs(dt));
			Assert.Equal(DBNull.Value, dt.Rows[0]["AnswerSheetID"]);
			Assert.Equal(new AnswerSheetsApp().rGetDetail(nSecond, 1).nAnswerSheetID, dt.Rows[1]["AnswerSheetID"]);
			Assert.Equal(new DateTime(2026, 12, 4), dt.Rows[1]["AnswerDate"]);
			Assert.Equal((1, 3), (rPager._nCurPageNum, rPager._nTotalNum));

			rPager._nCurPageNum = 2;
			Assert.Equal(new[] { nThird }, nIDs(rApp.dtGetQuestionSheets(305, 1, ref rPager)));
		}

		[Fact]
		public void ReportCountsOnlyThatProjectsAndDevelopTypesCustomersInTheRange() {
			int nID = Make.rSheet(1, "Report").nQuestionSheetID;
			int nQuestion = Make.nQuestion(nID, "Again?", "Yes", "No");
			int[] nOptions = Make.nOptionIDs(nQuestion);
			vAnswer(nID, 1, "2026-12-05", nQuestion, nOptions[0]);
			// Customer 2 answers at 18:00 on the end day and still counts, so the end bound covers
			// that whole day. Customer 5 answers before the start. The expected Yes:2 leaves out
			// customer 3, so customers 3 and 4 are expected to fall outside project 1 and develop
			// type 1.
			vAnswer(nID, 2, "2026-12-31T18:00:00", nQuestion, nOptions[0]);
			vAnswer(nID, 5, "2026-11-30", nQuestion, nOptions[0]);
			vAnswer(nID, 3, "2026-12-05", nQuestion, nOptions[0]);
			vAnswer(nID, 4, "2026-12-05", nQuestion, nOptions[1]);

			DataTable dt = new ReportApp().dtCustomerQuestionnaireAnalyze(1, 1, nID, new DateTime(2026, 12, 1), new DateTime(2026, 12, 31));
			// Every option is listed, including one with zero customers.
			Assert.Equal(new[] { "Yes:2", "No:0" }, dt.Rows.Cast<DataRow>().Select(r => r["OptionText"] + ":" + r["CustomerCount"]));
		}
	}
}
