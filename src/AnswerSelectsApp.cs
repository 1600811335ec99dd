/*
 * Forwards a sheet ID and a customer ID to a new AnswerSelectsDB and returns its DataTable
 * unchanged, keeping no state between calls.
 */
using System.Data;

namespace CALDETEC.QuestionAPI {
	/// <summary>
	/// AnswerSelectsApp 的摘要说明。
	/// </summary>
	public class AnswerSelectsApp {
		public AnswerSelectsApp() {
		}
		//根据问卷ＩＤ，客户ＩＤ得到记录集（视图：AnswerSelect）
		public DataTable dtAnswerSelectsGetList(int nQuestionSheetID, int nCustomerID) {
			AnswerSelectsDB rDB = new AnswerSelectsDB();
			return rDB.dtAnswerSelectGetList(nQuestionSheetID, nCustomerID);
		}
	}
}
