/*
 * Reads answer-option rows by sending six parameters to sp_Objects_GetAll: the object to read, a
 * field list, a condition string, a sort, a distinct flag and a row limit. The two sheet lookups
 * read the view vw_AnswerOptions, and the question lookup reads the AnswerOptions table. All three
 * sort by OrderNo and return the DataTable that RunProc gives back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Common;

namespace CALDETEC.QuestionAPI {
	/// <summary>
	///AnswerOptions数据访问注释
	/// </summary>
	internal class AnswerOptionsDB : DbBase
	{	
		public AnswerOptionsDB():base(5)
		{
		}

		#region 成员方法
		//根据问卷Id得到记录集（AnswerOPtions,AnswerSheets,AnswerSelets）
		public DataTable dtGetAnswerOptions(int nQuestionSheetID)
		{
			SqlParameter[] paras = new SqlParameter[6];
			paras[0] = new SqlParameter("@ObjectName", SqlDbType.NVarChar);
			paras[0].Value = "vw_AnswerOptions";
			paras[1] = new SqlParameter("@SelectFields",SqlDbType.NVarChar);
			paras[1].Value="*";
			paras[2] = new SqlParameter("@Condition", SqlDbType.NVarChar);
			// The condition is plain text built from an int, so only the number enters it; for
			// example, 12 gives " QuestionSheetID=12".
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
		public DataTable dtGetAnswerOptions(string sQuestionSheetID)
		{
			// A null argument makes Trim throw NullReferenceException before any query runs. Blank
			// or whitespace-only input becomes -1.
			if (sQuestionSheetID.Trim()=="")sQuestionSheetID="-1";
			// Only integers separated by commas pass, with optional spaces and minus signs,
			// because the value is pasted into the condition text. For example, " 3, 7" is kept
			// and gives " QuestionSheetID in( 3, 7)", while "3;7" or "a" is replaced by -1.
			if (!Regex.IsMatch(sQuestionSheetID, @"^\s*-?\d+(\s*,\s*-?\d+)*\s*$"))sQuestionSheetID="-1";
			SqlParameter[] paras = new SqlParameter[6];
			paras[0] = new SqlParameter("@ObjectName", SqlDbType.NVarChar);
			paras[0].Value = "vw_AnswerOptions";
			paras[1] = new SqlParameter("@SelectFields",SqlDbType.NVarChar);
			paras[1].Value="*";
			paras[2] = new SqlParameter("@Condition", SqlDbType.NVarChar);
			paras[2].Value = " QuestionSheetID in(" + sQuestionSheetID+")";
			paras[3] = new SqlParameter("@OrderBy", SqlDbType.NVarChar);
			// Sorting only by OrderNo means options from several sheets are mixed by order number
			// rather than grouped by sheet.
			paras[3].Value = "OrderNo asc";
			paras[4] = new SqlParameter("@Distinct", SqlDbType.Int);
			paras[4].Value = 0;//true(1) or false (0)
			paras[5] = new SqlParameter("@RsCount", SqlDbType.Int);
			paras[5].Value = -1;//-1,为所有纪录,0表示返回的所纪录数

			DataTable dt = RunProc("sp_Objects_GetAll", paras, "Question");
			return dt;
		}
		//根据问题ID得到列表(用于拷贝)
		public DataTable dtGetAnswerOptionsByQuestionID(int nQuestionID)
		{
			SqlParameter[] paras = new SqlParameter[6];
			paras[0] = new SqlParameter("@ObjectName", SqlDbType.NVarChar);
			paras[0].Value = "AnswerOptions";
			paras[1] = new SqlParameter("@SelectFields",SqlDbType.NVarChar);
			paras[1].Value="*";
			paras[2] = new SqlParameter("@Condition", SqlDbType.NVarChar);
			paras[2].Value = " QuestionID=" + nQuestionID.ToString();
			paras[3] = new SqlParameter("@OrderBy", SqlDbType.NVarChar);
			paras[3].Value = "OrderNo asc";
			paras[4] = new SqlParameter("@Distinct", SqlDbType.Int);
			paras[4].Value = 0;//true(1) or false (0)
			paras[5] = new SqlParameter("@RsCount", SqlDbType.Int);
			paras[5].Value = -1;//-1,为所有纪录,0表示返回的所纪录数

			DataTable dt = RunProc("sp_Objects_GetAll", paras, "Question");
			return dt;
		}
		#endregion

	}
}
