/*
 * Gives public access to answer-sheet reads and writes. Every method creates a new AnswerSheetsDB,
 * passes its arguments on unchanged and returns that call's result, so detail objects and integer
 * results come straight from the DB layer.
 */
using System.Data.SqlClient;
using System.Common;

namespace CALDETEC.QuestionAPI
{
	/// <summary>
	///		AnswerSheetsApp 的摘要说明。
	/// </summary>
	public class AnswerSheetsApp {
		public AnswerSheetsApp() {
		}
		//　根据ＱｕｅｓｔｉｏｎＳｈｅｅｔＩＤ和ｃｕｓｔｏｍｅｒＩＤ查出记录详细
		public AnswerSheetsDetail rGetDetail(int nQuestionSheetID,int nCustomerID) {
			AnswerSheetsDB rDB = new AnswerSheetsDB();
			return rDB.rGetDetail(nQuestionSheetID,nCustomerID);
		}
		public int nInsert(string sParaXml){
			AnswerSheetsDB rDB = new AnswerSheetsDB();
			return rDB.nInsert(sParaXml);
		}
		//清空回答内容
		public int nClearAnswer(int nAnswerSheetID,int nQuestionID) {
			AnswerSheetsDB rDB = new AnswerSheetsDB();
			return rDB.nClearAnswer(nAnswerSheetID, nQuestionID);
		}
		//批量生成回答
		public int nBatchInsert(string sCustomerID, string sIsNew, string sInsertSheetSql,
			string sInsertItemSql, string sSheetsIDs) {
			AnswerSheetsDB rDB = new AnswerSheetsDB();
			return rDB.nBatchInsert(sCustomerID, sIsNew, sInsertSheetSql,
				sInsertItemSql, sSheetsIDs);
		}
	}
}
