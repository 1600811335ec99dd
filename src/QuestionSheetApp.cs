/*
 * Offers public methods to list, read, insert, update and delete question sheets. Each method
 * creates a new QuestionSheetsDB, forwards its arguments in the same order and returns that
 * object's result, so this class keeps no state. The paging methods take the pager by ref, so
 * whatever the DB layer assigns to it reaches the caller.
 */
using System;
using System.Data;
using System.Common;

namespace CALDETEC.QuestionAPI {
	/// <summary>
	///		QuestionSheetApp 的摘要说明。
	/// </summary>
	public class QuestionSheetApp {
		public QuestionSheetApp() {
		}
		//　根据指定高速哦则件列出问卷列表
		public DataTable dtQuestionSheetPaging(string sProjectID, DateTime dtStartDate, DateTime dtEndDate,
			int nQuestionSheetStatus, int nQuestionSheetType, ref PagerDetail rPager) {
			QuestionSheetsDB rDB = new QuestionSheetsDB();
			return rDB.dtQuestionSheetPaging(sProjectID, dtStartDate, dtEndDate,
				nQuestionSheetStatus, nQuestionSheetType, ref rPager);
		}
		//　根据项目ＩＤ　列出ＱｕｅｓｔｉｏｎＳｈｅｅｔｓ列表
		public DataTable dtGetQuestionSheet(int nProjectID) {
			QuestionSheetsDB rDB = new QuestionSheetsDB();
			return rDB.dtGetQuestionSheet(nProjectID);
		}

		//　根据ＱｕｅｓｔｉｏｎＳｈｅｅｔＩＤ　列出某个详细ＱｕｅｓｔｉｏｎＳｈｅｅｔ
		public QuestionSheetsDetail rGetQuestionSheet(int nQuestionSheetID) {
			QuestionSheetsDB rDB = new QuestionSheetsDB();
			return rDB.rGetQuestionSheet(nQuestionSheetID);
		}
		//根据ＱｕｅｓｔｉｏｎＳｈｅｅｔＩＤ列出某个问卷的静态信息
		public int[] arrQuesitonSheetStaticInfo(int nQuestionSheetID) {
			QuestionSheetsDB rDB = new QuestionSheetsDB();
			return rDB.arrQuesitonSheetStaticInfo(nQuestionSheetID);
		}
		//　根据ＰｒｏｊｅｃｔＩＤ和ＱｕｅｓｔｉｏｎＳｈｅｅｔＴｙｐｅ　列出所有数据集（包含关联选项表）
		public DataSet dsGetQuestionSheetAndOptions(int nProjectID, int nQuestionSheetType) {
			QuestionSheetsDB rDB = new QuestionSheetsDB();
			return rDB.dsGetQuestionSheetAndOptions(nProjectID, nQuestionSheetType);
		}
		//　根据指定条件，列出客户的相关问卷回答列表
		public DataTable dtGetQuestionSheets(int nProjectID, int nCustomerID, ref PagerDetail rPager) {
			QuestionSheetsDB rDB = new QuestionSheetsDB();
			return rDB.dtGetQuestionSheets(nProjectID, nCustomerID, ref rPager);
		}

		//insert
		public int nInsertDetail(QuestionSheetsDetail rDetail) {
			QuestionSheetsDB rDB = new QuestionSheetsDB();
			return rDB.nInsertDetail(rDetail);
		}
		//update
		public int nUpdateDetail(QuestionSheetsDetail rDetail) {
			QuestionSheetsDB rDB = new QuestionSheetsDB();
			return rDB.nUpdateDetail(rDetail);
		}
		//delete
		public int nDeleteDetail(int nQuestionSheetID) {
			QuestionSheetsDB rDB = new QuestionSheetsDB();
			return rDB.nDeleteDetail(nQuestionSheetID);
		}
	}
}
