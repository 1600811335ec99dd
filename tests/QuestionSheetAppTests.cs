/*
 * Covers QuestionSheetApp's basic handling of one questionnaire record: insert, update, delete,
 * the single-row read and the per-project list. The round-trip test compares the detail's fields
 * by reflection. A field later added to QuestionSheetsDetail is therefore checked automatically,
 * and it fails the test unless it is stored and read back unchanged.
 */
using System;
using System.Data;
using CALDETEC.QuestionAPI;
using Xunit;

namespace QuestionAPI.Tests {
	[Collection("stand-in")]
	public class QuestionSheetAppTests {
		private readonly QuestionSheetApp rApp = new QuestionSheetApp();

		[Fact]
		public void InsertUpdateAndDeleteAQuestionnaire() {
			QuestionSheetsDetail rDetail = Make.rSheet(1, "Before");
			Assert.True(rDetail.nQuestionSheetID > 0);

			rDetail.sSheetSubject = "After";
			Assert.Equal(1, rApp.nUpdateDetail(rDetail));
			Assert.Equal("After", rApp.rGetQuestionSheet(rDetail.nQuestionSheetID).sSheetSubject);

			Assert.Equal(1, rApp.nDeleteDetail(rDetail.nQuestionSheetID));
			// After deletion, reading the same ID gives null rather than a detail.
			Assert.Null(rApp.rGetQuestionSheet(rDetail.nQuestionSheetID));
		}

		[Fact]
		public void GetQuestionSheetReturnsEveryStoredFieldAndTheProjectName() {
			QuestionSheetsDetail rDetail = new QuestionSheetsDetail();
			rDetail.nProjectID = 1;
			rDetail.sSheetSubject = "Satisfaction";
			rDetail.sDescription = "After the visit";
			rDetail.nDefaultUsing = 1;
			rDetail.dtDateCreated = new DateTime(2026, 11, 30, 9, 15, 0);
			rDetail.nQuestionSheetType = 2;
			rDetail.nSheetType = 3;
			rDetail.nOrderNo = 4;
			rDetail.dlTotalPoint = 12.5M;
			rDetail.nStatus = 1;
			rDetail.nSystemOperateID = 5;
			rDetail.sCreater = "ann";
			rDetail.sLastEditor = "bob";
			rDetail.dtLastEditTime = new DateTime(2026, 12, 2, 17, 0, 0);
			int nID = rApp.nInsertDetail(rDetail);

			QuestionSheetsDetail rRead = rApp.rGetQuestionSheet(nID);
			// The inserted detail has no ID until this is set, so without it the field-by-field
			// comparison would fail on nQuestionSheetID.
			rDetail.nQuestionSheetID = nID;
			// The three name fields are skipped because they are never set on insert but are
			// filled on read. They are checked against fixed expected text below.
			foreach (System.Reflection.FieldInfo rField in typeof(QuestionSheetsDetail).GetFields()) {
				if (!rField.IsStatic && rField.Name != "sProjectName" && rField.Name != "sStatusName" && rField.Name != "sQuestionSheetTypeName")
					Assert.Equal(rField.GetValue(rDetail), rField.GetValue(rRead));
			}
			Assert.Equal("Spring campaign", rRead.sProjectName);
			Assert.Equal("Published", rRead.sStatusName);
			Assert.Equal("Call", rRead.sQuestionSheetTypeName);
			// A negative ID matches no sheet and gives null.
			Assert.Null(rApp.rGetQuestionSheet(-5));
		}

		[Fact]
		public void GetQuestionSheetListsAProjectsQuestionnairesOnly() {
			int nMine = Make.rSheet(201, "Mine").nQuestionSheetID;
			int nOther = Make.rSheet(202, "Other").nQuestionSheetID;

			// Projects 201 and 202 appear only in this test, so each list should hold exactly the
			// one sheet made for it.
			DataTable dt = rApp.dtGetQuestionSheet(201);
			Assert.Single(dt.Rows);
			Assert.Equal(nMine, dt.Rows[0]["QuestionSheetID"]);
			Assert.Equal(nOther, rApp.dtGetQuestionSheet(202).Rows[0]["QuestionSheetID"]);
		}
	}
}
