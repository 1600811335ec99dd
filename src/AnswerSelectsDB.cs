/*
 * Fetches the selections for one sheet and customer. It passes both IDs as typed Int parameters to
 * sp_AnswerSelects_getlist, and RunProc returns the rows in a table named AnswerSelect.
 */
using System.Data;
using System.Data.SqlClient;
using System.Common;

namespace CALDETEC.QuestionAPI {
	/// <summary>
	///AnswerSelectsDB数据访问
	/// </summary>
	internal class AnswerSelectsDB : DbBase {
		public AnswerSelectsDB():base(5) {
		}

		#region 成员方法
		//根据问卷ＩＤ，客户ＩＤ得到记录集（视图：AnswerSelect）
		public DataTable dtAnswerSelectGetList(int nQuestionSheetID, int nCustomerID) {
			SqlParameter[] paras = new SqlParameter[2];
			paras[0] = new SqlParameter("@QuestionSheetID",SqlDbType.Int);
			paras[0].Value = nQuestionSheetID;
			paras[1] = new SqlParameter("@CustomerID",SqlDbType.Int);
			paras[1].Value = nCustomerID;

			DataTable dt = RunProc("sp_AnswerSelects_getlist", paras,"AnswerSelect");
			return dt;
		}
		#endregion
	}
}
