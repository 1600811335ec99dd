/*
 * Runs question queries and changes through stored procedures on DbBase. Listings and lookups send
 * a condition string built here to sp_Objects_GetAll against vw_Questions. Paged listing goes
 * through dtGetPaging, which calls sp_Paging_Cursor and writes page state back into the caller's
 * PagerDetail. Insert, update and relation creation send caller-built XML as one Text parameter;
 * delete, reorder and max-ID send typed Int parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Common;

namespace CALDETEC.QuestionAPI {
	/// <summary>
	///Question数据访问
	/// </summary>
	internal class QuestionsDB : DbBase {
		public QuestionsDB():base(5) {
		}

		#region 成员方法

		//专用分页存储过程
		private DataTable dtGetPaging(string sTable, string sPK, string sFields, string sFilter, string sSort,
			string sGroup, ref PagerDetail rPager) {

			SqlParameter[] parPagers = new SqlParameter[8];
			parPagers[0] = new SqlParameter("@Tables", SqlDbType.VarChar);
			parPagers[0].Value = sTable;
			parPagers[1] = new SqlParameter("@PK", SqlDbType.VarChar);
			parPagers[1].Value = sPK;
			parPagers[2] = new SqlParameter("@Sort", SqlDbType.VarChar);
			parPagers[2].Value = sSort;
			parPagers[3] = new SqlParameter("@Fields", SqlDbType.VarChar);
			parPagers[3].Value = sFields;
			parPagers[4] = new SqlParameter("@Filter", SqlDbType.VarChar);
			parPagers[4].Value = sFilter;
			parPagers[5] = new SqlParameter("@Group", SqlDbType.VarChar);
			parPagers[5].Value = sGroup;
			parPagers[6] = new SqlParameter("@PageNumber", SqlDbType.Int);
			parPagers[6].Value = rPager._nCurPageNum;
			parPagers[7] = new SqlParameter("@PageSize", SqlDbType.Int);
			parPagers[7].Value = rPager._nPageSize;
			
			// Reading Tables[1] throws IndexOutOfRangeException if the procedure returns fewer
			// than two result sets.
			DataSet ds =(DataSet) RunProc("sp_Paging_Cursor", parPagers,"CustomerEvent",2);
			DataTable dtPager=ds.Tables[0];
			DataTable dtPage=ds.Tables[1];
			// Only the first totals row is read, and its PageNum replaces the requested page
			// number, so the caller sees the page the procedure settled on. An empty totals table
			// leaves the pager as it was. int.Parse throws on a NULL cell, because DBNull converts
			// to an empty string.
			if(dtPager != null && dtPager.Rows.Count > 0) {
				rPager._nCurPageNum = int.Parse(dtPager.Rows[0]["PageNum"].ToString()); 
				rPager._nTotalNum = int.Parse(dtPager.Rows[0]["TotalNum"].ToString()); 
			}
			return dtPage;
		}
		//得到问题列表
		public DataTable dtQuestionsPaging(int nQuestionSheetID, ref PagerDetail rPager) {
			string sTable = "vw_Questions";
			string sPK = "ID";
			string sFields = "*";
			// Built from an int, so only the number enters the filter; for example, 5 gives "
			// QuestionSheetID=5". Grouping is passed as an empty string.
			string sFilter = " QuestionSheetID=" + nQuestionSheetID.ToString();
			string sSort = "OrderNo asc";
			string sGroup = "";
			return dtGetPaging(sTable, sPK, sFields, sFilter, sSort, sGroup, ref rPager);
		}
		//根据问卷Id得到问题列表
		public DataTable dtGetQuestions(int nQuestionSheetID) {
			SqlParameter[] paras = new SqlParameter[6];
			paras[0] = new SqlParameter("@ObjectName", SqlDbType.NVarChar);
			paras[0].Value = "vw_Questions";
			paras[1] = new SqlParameter("@SelectFields",SqlDbType.NVarChar);
			paras[1].Value="*";
			paras[2] = new SqlParameter("@Condition", SqlDbType.NVarChar);
			paras[2].Value = " QuestionSheetID=" + nQuestionSheetID.ToString();
			paras[3] = new SqlParameter("@OrderBy", SqlDbType.NVarChar);
			paras[3].Value = "OrderNo asc";
			paras[4] = new SqlParameter("@Distinct", SqlDbType.Int);
			paras[4].Value = 0;//true(1) or false (0)
			paras[5] = new SqlParameter("@RsCount", SqlDbType.Int);
			paras[5].Value = -1;//-1,为所有纪录,0表示返回的所纪录数

			DataTable dt = RunProc("sp_Objects_GetAll", paras, "Question");
			return dt;
		}
		public DataTable dtGetQuestions(string sQuestionSheetID) {
			// A null list throws on Trim, and blank input becomes -1.
			if (sQuestionSheetID.Trim()=="")sQuestionSheetID="-1";
			// Only integers separated by commas pass; for example, "2,5" gives " QuestionSheetID
			// in(2,5)". Anything else becomes -1 before it is pasted into the condition.
			if (!Regex.IsMatch(sQuestionSheetID, @"^\s*-?\d+(\s*,\s*-?\d+)*\s*$"))sQuestionSheetID="-1";
			SqlParameter[] paras = new SqlParameter[6];
			paras[0] = new SqlParameter("@ObjectName", SqlDbType.NVarChar);
			paras[0].Value = "vw_Questions";
			paras[1] = new SqlParameter("@SelectFields",SqlDbType.NVarChar);
			paras[1].Value="*";
			paras[2] = new SqlParameter("@Condition", SqlDbType.NVarChar);
			paras[2].Value = " QuestionSheetID in(" + sQuestionSheetID+")";
			paras[3] = new SqlParameter("@OrderBy", SqlDbType.NVarChar);
			// Sorting by sheet first keeps each sheet's questions together when several IDs are
			// given, then sorts by OrderNo within each sheet.
			paras[3].Value = "QuestionSheetID asc,OrderNo asc";
			paras[4] = new SqlParameter("@Distinct", SqlDbType.Int);
			paras[4].Value = 0;//true(1) or false (0)
			paras[5] = new SqlParameter("@RsCount", SqlDbType.Int);
			paras[5].Value = -1;//-1,为所有纪录,0表示返回的所纪录数

			DataTable dt = RunProc("sp_Objects_GetAll", paras, "Question");
			return dt;
		}
		//　根据ＱｕｅｓｔｉｏｎＩｄ和问卷ｉｄ取得详细记录
		public QuestionsDetail rGetQuestions(int nQuestionID, int nQuestionSheetID) {			
			SqlParameter[] paras = new SqlParameter[6];
			paras[0] = new SqlParameter("@ObjectName", SqlDbType.NVarChar);
			paras[0].Value = "vw_Questions";
			paras[1] = new SqlParameter("@SelectFields",SqlDbType.NVarChar);
			paras[1].Value="*";
			paras[2] = new SqlParameter("@Condition", SqlDbType.NVarChar);
			// Both IDs must match, so the same question ID under a different sheet is not
			// returned.
			paras[2].Value = " QuestionID=" + nQuestionID.ToString()+" and QuestionSheetID="+nQuestionSheetID.ToString();
			paras[3] = new SqlParameter("@OrderBy", SqlDbType.NVarChar);
			paras[3].Value = "";
			paras[4] = new SqlParameter("@Distinct", SqlDbType.Int);
			paras[4].Value = 0;//true(1) or false (0)
			paras[5] = new SqlParameter("@RsCount", SqlDbType.Int);
			paras[5].Value = -1;//-1,为所有纪录,0表示返回的所纪录数
			
			// A null result is returned as null, and callers must check for it.
			object obj = GetDetail(typeof(QuestionsDetail), paras,"sp_Objects_GetAll");
			if(obj!=null)
				return ((QuestionsDetail)obj);
			return null;
		}
		//　插入
		public int nInsertQuestion(string sParameterXML) {
			int nReturnValue =0;
			SqlParameter[] parPagers = new SqlParameter[1];
			// SqlClient binds parameters by name, so this spelling must match the parameter the
			// procedure declares. The XML is not parsed or checked here.
			parPagers[0] = new SqlParameter("@ParmeterXML", SqlDbType.Text);
			parPagers[0].Value = sParameterXML;
			nReturnValue = RunProc("sp_Questions_Insert", parPagers);
			return nReturnValue;
		}
		//　编辑
		public int nUpdateQuestion(string sParameterXML) {
			int nReturnValue =0;
			SqlParameter[] parPagers = new SqlParameter[1];
			parPagers[0] = new SqlParameter("@ParmeterXML", SqlDbType.Text);
			parPagers[0].Value = sParameterXML;
			nReturnValue = RunProc("sp_Questions_Update", parPagers);
			return nReturnValue;
		}
		//　删除
		public int nDeleteQuestion(int nQuestionID, int nQuestionSheetID) {
			int nReturnValue =0;
			SqlParameter[] parPagers = new SqlParameter[2];
			parPagers[0] = new SqlParameter("@QuestionID", SqlDbType.Int);
			parPagers[0].Value = nQuestionID;
			parPagers[1] = new SqlParameter("@QuestionSheetID", SqlDbType.Int);
			parPagers[1].Value = nQuestionSheetID;
			nReturnValue = RunProc("sp_Questions_Delete", parPagers);
			return nReturnValue;
		}
		//调整顺序
		public int nQuestionsMoveOrderNo(int nQuestionSheetID, int nMoveOrderNo, int nAimOrderNo) {
			int nReturnValue =0;
			SqlParameter[] parPagers = new SqlParameter[3];
			parPagers[0] = new SqlParameter("@QuestionSheetID", SqlDbType.Int);
			parPagers[0].Value = nQuestionSheetID;
			parPagers[1] = new SqlParameter("@MoveOrderNo", SqlDbType.Int);
			parPagers[1].Value = nMoveOrderNo;
			parPagers[2] = new SqlParameter("@AimOrderNo", SqlDbType.Int);
			parPagers[2].Value = nAimOrderNo;
			nReturnValue = RunProc("sp_QuestionSheets_MoveOrderNo", parPagers);
			return nReturnValue;
		}
		//创建题目之间的逻辑
		public int nCreateRelation(string sParaXml) {
			int nReturnValue = 0;
			SqlParameter[] parPagers = new SqlParameter[1];
			parPagers[0] = new SqlParameter("@ParameterXML", SqlDbType.Text);
			parPagers[0].Value = sParaXml;
			nReturnValue = RunProc("sp_CreateSheetQuestionRelation", parPagers);
			return nReturnValue;
		}
		//取得sheet的下一个itemid（最大值加1）
		public int GetQuestionSheetItemsMaxID(int nQuestionSheetID) {
			int nMaxItemID = 0;
			SqlParameter[] parPagers = new SqlParameter[1];
			parPagers[0] = new SqlParameter("@QuestionSheetID", SqlDbType.Int);
			parPagers[0].Value = nQuestionSheetID;
			// Expects the current maximum in the first cell of the first row.
			DataTable dtMaxID=RunProc("sp_QuestionSheetItems_MaxID", parPagers, "QuestionSheetItems");
			// An empty result makes Rows[0] throw IndexOutOfRangeException, and a NULL maximum
			// becomes "" and makes int.Parse throw FormatException.
			nMaxItemID = int.Parse(dtMaxID.Rows[0][0].ToString());
			// For example, a stored maximum of 7 returns 8.
			nMaxItemID = nMaxItemID+1;
			return nMaxItemID;
		}
		#endregion
	}
}
