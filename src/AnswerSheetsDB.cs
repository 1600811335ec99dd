/*
 * Reads and writes answer sheets through stored procedures on DbBase. rGetDetail uses the generic
 * sp_Objects_GetAll reader and maps the row into an AnswerSheetsDetail. The three writers pass
 * their arguments as parameters and return the integer that RunProc gives back.
 */
using System.Data;
using System.Data.SqlClient;
using System.Common;

namespace CALDETEC.QuestionAPI {
	/// <summary>
	///AnswerSheetsDB 数据访问协议
	/// </summary>
	internal class AnswerSheetsDB : DbBase {
		public AnswerSheetsDB():base(5)	{
		}
		#region 成员方法
		//　根据ＱｕｅｓｔｉｏｎＳｈｅｅｔＩＤ和ｃｕｓｔｏｍｅｒＩＤ　查出记录详细
		public AnswerSheetsDetail rGetDetail(int nQuestionSheetID,int nCustomerID) {
			SqlParameter[] paras = new SqlParameter[6];
			paras[0] = new SqlParameter("@ObjectName", SqlDbType.NVarChar);
			paras[0].Value = "AnswerSheets";
			paras[1] = new SqlParameter("@SelectFields",SqlDbType.NVarChar);
			paras[1].Value="*";
			paras[2] = new SqlParameter("@Condition", SqlDbType.NVarChar);
			// Both IDs come from ints, so only numbers enter the condition text; for example,
			// sheet 4 and customer 9 give " QuestionSheetID=4 and CustomerID=9".
			paras[2].Value = " QuestionSheetID="+nQuestionSheetID.ToString()+" and CustomerID="+nCustomerID.ToString();
			paras[3] = new SqlParameter("@OrderBy", SqlDbType.NVarChar);
			paras[3].Value = "";
			paras[4] = new SqlParameter("@Distinct", SqlDbType.Int);
			paras[4].Value = 0;//true(1) or false (0)
			paras[5] = new SqlParameter("@RsCount", SqlDbType.Int);
			paras[5].Value = -1;//-1,为所有纪录,0表示返回的所纪录数
			
			object obj = GetDetail(typeof(AnswerSheetsDetail), paras,"sp_Objects_GetAll");
			// GetDetail returns an object. A null result is passed on as null, so callers must
			// check for it; a non-null object of another type makes the cast throw
			// InvalidCastException.
			if(obj!=null)
				return ((AnswerSheetsDetail)obj);
			return null;
		}
		//　插入/更新
		public int nInsert(string sParaXml){
			int nReturnValue = 0;
			SqlParameter[] paras = new SqlParameter[1];
			// The XML string is sent as a single Text parameter and is not parsed or checked here.
			paras[0] = new SqlParameter("@ParameterXML",SqlDbType.Text);
			paras[0].Value = sParaXml; 
			nReturnValue = RunProc("sp_AnswerSheets_bulk", paras);
			return nReturnValue;
		}
		//清空回答内容
		public int nClearAnswer(int nAnswerSheetID, int nQuestionID) {
			SqlParameter[] paras = new SqlParameter[2];
			paras[0] = new SqlParameter("@AnswerSheetID", SqlDbType.Int);
			paras[0].Value = nAnswerSheetID;
			paras[1] = new SqlParameter("@QuestionID", SqlDbType.Int);
			paras[1].Value = nQuestionID;
			
			int nReturnValue = RunProc("sp_AnswerSelects_clean_Proj", paras);
			return nReturnValue;
		}
		//批量生成回答
		public int nBatchInsert(string sCustomerID, string sIsNew, string sInsertSheetSql,
			string sInsertItemSql, string sSheetsIDs) {
			SqlParameter[] paras = new SqlParameter[5];
			paras[0] = new SqlParameter("@CustomerID", SqlDbType.Int);
			// String values go into Int-typed parameters. SqlClient converts them when the command
			// runs, so non-numeric text fails at execution, not at assignment.
			paras[0].Value = sCustomerID;
			paras[1] = new SqlParameter("@IsNew", SqlDbType.Int);
			paras[1].Value = sIsNew;
			// These parameters carry explicit sizes: 8000 for the two SQL-text parameters and 4000
			// for the ID list.
			paras[2] = new SqlParameter("@InsertSheetSql", SqlDbType.NVarChar, 8000);
			paras[2].Value = sInsertSheetSql;
			paras[3] = new SqlParameter("@InsertItemSql", SqlDbType.NVarChar, 8000);
			paras[3].Value = sInsertItemSql;
			paras[4] = new SqlParameter("@SheetsIDs", SqlDbType.NVarChar, 4000);
			paras[4].Value = sSheetsIDs;

			int nReturnValue = RunProc("sp_CustomerAnswerSheets_BatchInsert", paras);
			return nReturnValue;
		}
		#endregion
	}
}
