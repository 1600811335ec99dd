/*
 * Provides public operations on a sheet's questions: paged and unpaged listing, single lookup,
 * XML-driven insert, update and relation creation, deletion, reordering and the next item ID.
 * Every method creates its own QuestionsDB and returns that call's result unchanged.
 */
using System.Data;
using System.Common;

namespace CALDETEC.QuestionAPI {
	/// <summary>
	/// 问题管理（类）
	/// </summary>
	public class QuestionsApp {
		public QuestionsApp() {
		}
		//　根据ＱｕｅｓｔｉｏｎＳｈｅｅｔＩＤ取得问题列表（数据集包含ＱｕｅｓｔｉｏｎＯｐｔｉｏｎ）
		public DataTable dtGetQuesionsPaging(int nQuestionSheetID, ref PagerDetail rPager) {
			QuestionsDB rDB = new QuestionsDB();
			return rDB.dtQuestionsPaging(nQuestionSheetID, ref rPager);
		}
		public DataTable dtGetQuestions(int nQuestionSheetID) {
			QuestionsDB rDB = new QuestionsDB();
			return rDB.dtGetQuestions(nQuestionSheetID);
		}
		/// <summary>
		/// Accepts a comma-separated ID list. The DB layer uses -1 instead for blank or malformed
		/// text and sorts the rows by sheet, then by order number.
		/// </summary>
		public DataTable dtGetQuestions(string sQuestionSheetID) {
			QuestionsDB rDB = new QuestionsDB();
			return rDB.dtGetQuestions(sQuestionSheetID);
		}
		//　根据ＱｕｅｓｔｉｏｎＩｄ和问卷ｉｄ取得详细记录
		public QuestionsDetail rGetQuestion(int nQuestionID, int nQuestionSheetID) {
			QuestionsDB rDB = new QuestionsDB();
			return rDB.rGetQuestions(nQuestionID, nQuestionSheetID);
		}
		//　插入
		public int nInsertQuestion(string sParaXml) {
			QuestionsDB rDB = new QuestionsDB();
			return rDB.nInsertQuestion(sParaXml);
		}
		//　编辑
		public int nUpdateQuestion(string sParaXml) {
			QuestionsDB rDB = new QuestionsDB();
			return rDB.nUpdateQuestion(sParaXml);
		}
		//　删除
		public int nDeleteQuestion(int nQuestionID, int nQuestionSheetID) {
			QuestionsDB rDB = new QuestionsDB();
			return rDB.nDeleteQuestion(nQuestionID, nQuestionSheetID);
		}
		//调整顺序
		public int nQuestionsMoveOrderNo(int nQuestionSheetID, int nMoveOrderNo, int nAimOrderNo) {
			QuestionsDB rDB = new QuestionsDB();
			return rDB.nQuestionsMoveOrderNo(nQuestionSheetID, nMoveOrderNo, nAimOrderNo);
		}
		//创建题目之间的逻辑
		public int nCreateRelation(string sParaXml) {
			QuestionsDB rDB = new QuestionsDB();
			return rDB.nCreateRelation(sParaXml);
		}
		//取得sheet的下一个itemid（最大值加1）
		public int GetQuestionSheetItemsMaxID(int nQuestionSheetID) {
			int nMaxItemID = 0;
			QuestionsDB rDB = new QuestionsDB();
			nMaxItemID = rDB.GetQuestionSheetItemsMaxID(nQuestionSheetID);
			return nMaxItemID;
		}
	}
}
