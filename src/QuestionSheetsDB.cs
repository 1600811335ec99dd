/*
 * Reads and writes question sheets through stored procedures called on the DbBase base class. Each
 * method fills an SqlParameter array whose order and types must match the procedure, then hands it
 * to a RunProc, InsertDetail, UpdateDetail or GetDetail overload. The paged queries send the
 * PagerDetail's current page and page size, then copy the returned page number and total back into
 * it. dtQuestionSheetPaging builds a text filter, using sSafeIdList for the project list, and
 * passes it to the shared cursor paging procedure.
 */
namespace CALDETEC.QuestionAPI
{
    using System.Common;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;

    internal class QuestionSheetsDB : DbBase
    {
        public QuestionSheetsDB() : base(5)
        {
        }

        /// <summary>
        /// Runs sp_Paging_Cursor with the table, key, fields, filter, sort and group clauses as
        /// text. The procedure must return two result sets: the first holds PageNum and TotalNum
        /// for the pager, the second the page rows. Tables[1] throws if the second set is absent.
        /// </summary>
        private DataTable dtGetPaging(string sTable, string sPK, string sFields, string sFilter, string sSort, string sGroup, ref PagerDetail rPager)
        {
            SqlParameter[] parameterValues = new SqlParameter[] { new SqlParameter("@Tables", SqlDbType.NVarChar), new SqlParameter("@PK", SqlDbType.NVarChar), new SqlParameter("@Sort", SqlDbType.NVarChar), new SqlParameter("@Fields", SqlDbType.NVarChar), new SqlParameter("@Filter", SqlDbType.NVarChar), new SqlParameter("@Group", SqlDbType.NVarChar), new SqlParameter("@PageNumber", SqlDbType.Int), new SqlParameter("@PageSize", SqlDbType.Int) };
            parameterValues[0].Value = sTable;
            parameterValues[1].Value = sPK;
            // Values go in by array index, and index 2 is @Sort while index 3 is @Fields, so the
            // assignments follow the parameter order, not the method's argument order.
            parameterValues[2].Value = sSort;
            parameterValues[3].Value = sFields;
            parameterValues[4].Value = sFilter;
            parameterValues[5].Value = sGroup;
            parameterValues[6].Value = rPager._nCurPageNum;
            parameterValues[7].Value = rPager._nPageSize;
            DataSet ds = (DataSet) base.RunProc("sp_Paging_Cursor", parameterValues, "QuestionSheets", 2);
            DataTable dtPager = ds.Tables[0];
            DataTable dtPage = ds.Tables[1];
            // When the pager table is empty the pager keeps its input values. int.Parse throws if
            // PageNum or TotalNum is null or not numeric.
            if ((dtPager != null) && (dtPager.Rows.Count > 0))
            {
                rPager._nCurPageNum = int.Parse(dtPager.Rows[0]["PageNum"].ToString());
                rPager._nTotalNum = int.Parse(dtPager.Rows[0]["TotalNum"].ToString());
            }
            return dtPage;
        }

        /// <summary>
        /// Returns a two-element array, {question count, customer count}, read from the first row
        /// of the result table; both stay 0 when no row comes back.
        /// </summary>
        public int[] arrQuesitonSheetStaticInfo(int nQuestionSheetID)
        {
            SqlParameter[] parameterValues = new SqlParameter[] { new SqlParameter("@QuestionSheetID", SqlDbType.Int), new SqlParameter("@QuestionCount", SqlDbType.Int), new SqlParameter("@CustomerCount", SqlDbType.Int) };
            parameterValues[0].Value = nQuestionSheetID;
            parameterValues[1].Direction = ParameterDirection.Output;
            parameterValues[2].Direction = ParameterDirection.Output;
            int[] arrStaticInfo = new int[] { 0, 0 };
            DataTable table = base.RunProc("sp_QuestionSheets_StatInfo", parameterValues, "StaticInfo");
            if ((table != null) && (table.Rows.Count > 0))
            {
                arrStaticInfo[0] = int.Parse(table.Rows[0]["QuestionCount"].ToString());
                arrStaticInfo[1] = int.Parse(table.Rows[0]["CustomerCount"].ToString());
            }
            return arrStaticInfo;
        }

        /// <summary>
        /// Returns the procedure's whole DataSet without splitting it, so the caller indexes the
        /// tables itself.
        /// </summary>
        public DataSet dsGetQuestionSheetAndOptions(int nProjectID, int nQuestionSheetType)
        {
            SqlParameter[] parameterValues = new SqlParameter[] { new SqlParameter("@ProjectID", SqlDbType.Int), new SqlParameter("@QuestionSheetType", SqlDbType.Int) };
            parameterValues[0].Value = nProjectID;
            parameterValues[1].Value = nQuestionSheetType;
            return (DataSet) base.RunProc("sp_QuestionSheetAndOptions_ForCall", parameterValues, "QuestionSheet", 2);
        }

        /// <summary>
        /// Selects every column of vw_QuestionSheets for one project, for example with the
        /// condition " ProjectID=7". The integer is written straight into the condition text.
        /// </summary>
        public DataTable dtGetQuestionSheet(int nProjectID)
        {
            SqlParameter[] values = new SqlParameter[] { new SqlParameter("@ObjectName", SqlDbType.VarChar), new SqlParameter("@SelectFields", SqlDbType.VarChar), new SqlParameter("@Condition", SqlDbType.VarChar), new SqlParameter("@OrderBy", SqlDbType.VarChar), new SqlParameter("@Distinct", SqlDbType.Int), new SqlParameter("@RsCount", SqlDbType.Int) };
            values[0].Value = "vw_QuestionSheets";
            values[1].Value = "*";
            values[2].Value = " ProjectID=" + nProjectID.ToString();
            values[3].Value = "";
            values[4].Value = 0;
            values[5].Value = -1;
            return base.RunProc("sp_Objects_GetAll", values, "QuestionSheet");
        }

        /// <summary>
        /// Has the same two-result-set shape as dtGetPaging, but the customer procedure does the
        /// filtering: table 0 updates the pager and table 1 is returned.
        /// </summary>
        public DataTable dtGetQuestionSheets(int nProjectID, int nCustomerID, ref PagerDetail rPager)
        {
            SqlParameter[] parameterValues = new SqlParameter[] { new SqlParameter("@ProjectID", SqlDbType.Int), new SqlParameter("@CustomerID", SqlDbType.Int), new SqlParameter("@PageNumber", SqlDbType.Int), new SqlParameter("@PageSize", SqlDbType.Int) };
            parameterValues[0].Value = nProjectID;
            parameterValues[1].Value = nCustomerID;
            parameterValues[2].Value = rPager._nCurPageNum;
            parameterValues[3].Value = rPager._nPageSize;
            DataSet ds = (DataSet) base.RunProc("sp_QuestionSheets_QueryCustomer", parameterValues, "QuestionSheet", 2);
            DataTable dtPager = ds.Tables[0];
            DataTable dtPage = ds.Tables[1];
            if ((dtPager != null) && (dtPager.Rows.Count > 0))
            {
                rPager._nCurPageNum = int.Parse(dtPager.Rows[0]["PageNum"].ToString());
                rPager._nTotalNum = int.Parse(dtPager.Rows[0]["TotalNum"].ToString());
            }
            return dtPage;
        }

        /// <summary>
        /// Returns sheets in OrderNo order for the listed projects, created on or after
        /// dtStartDate's day (datediff &lt;= 0) and up to dtEndDate's day. An end date of
        /// 1900-01-01 makes the first end test true, which drops the upper bound. A status or type
        /// of -1 turns its test into "-1=-1", which matches every row; status 2 gives "(2=-1 or
        /// Status=2)".
        /// </summary>
        public DataTable dtQuestionSheetPaging(string sProjectID, DateTime dtStartDate, DateTime dtEndDate, int nQuestionSheetStatus, int nQuestionSheetType, ref PagerDetail rPager)
        {
            // The view is paged by QuestionSheetID and all its columns are returned.
            string sTable = "vw_QuestionSheets";
            string sPK = "QuestionSheetID";
            string sFields = "*";
            // The dates are written as yyyy-MM-dd in the invariant culture, so the date text given
            // to SQL does not change with the thread culture.
            string sFilter = " ProjectID in(" + sSafeIdList(sProjectID) + ")  and datediff(day,DateCreated,'" + dtStartDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "') <= 0 and (datediff(day,'1900-1-1','" + dtEndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "') = 0 or datediff(day,DateCreated,'" + dtEndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "') >= 0) and (" + nQuestionSheetStatus.ToString() + "=-1 or Status=" + nQuestionSheetStatus.ToString() + ") and (" + nQuestionSheetType.ToString() + "=-1 or QuestionSheetType=" + nQuestionSheetType.ToString() + ")";
            string sSort = "OrderNo asc";
            string sGroup = "";
            return this.dtGetPaging(sTable, sPK, sFields, sFilter, sSort, sGroup, ref rPager);
        }

        /// <summary>
        /// Rebuilds an id list from its integer parts only. For example, "3, x,12" gives "3,12".
        /// Null or empty input gives "-1", and so does an input with no valid part, so that the IN
        /// clause stays valid and matches no project.
        /// </summary>
        private static string sSafeIdList(string sIdList)
        {
            if (string.IsNullOrEmpty(sIdList))
            {
                return "-1";
            }
            List<string> ids = new List<string>();
            foreach (string sPart in sIdList.Split(','))
            {
                int nID;
                // Each part is trimmed before parsing, so spaces around commas are accepted.
                // Writing nID.ToString() back normalises the value, so " 007" comes out as "7".
                if (int.TryParse(sPart.Trim(), out nID))
                {
                    ids.Add(nID.ToString());
                }
            }
            return ids.Count == 0 ? "-1" : string.Join(",", ids.ToArray());
        }

        /// <summary>
        /// Deletes by id through sp_QuestionSheets_Delete and returns the int result of that
        /// RunProc overload.
        /// </summary>
        public int nDeleteDetail(int nQuestionSheetID)
        {
            SqlParameter[] parameterValues = new SqlParameter[] { new SqlParameter("@QuestionSheetID", SqlDbType.Int) };
            parameterValues[0].Value = nQuestionSheetID;
            return base.RunProc("sp_QuestionSheets_Delete", parameterValues);
        }

        /// <summary>
        /// Insert and update hand the whole detail object and a procedure name to DbBase, so this
        /// class builds no parameters for them.
        /// </summary>
        public int nInsertDetail(QuestionSheetsDetail rDetail)
        {
            return base.InsertDetail(rDetail, "sp_QuestionSheets_Insert");
        }

        public int nUpdateDetail(QuestionSheetsDetail rDetail)
        {
            return base.UpdateDetail(rDetail, "sp_QuestionSheets_Update");
        }

        /// <summary>
        /// Reads one sheet by id from vw_QuestionSheets through sp_Objects_GetAll and casts
        /// GetDetail's result to QuestionSheetsDetail.
        /// </summary>
        public QuestionSheetsDetail rGetQuestionSheet(int nQuestionSheetID)
        {
            SqlParameter[] values = new SqlParameter[] { new SqlParameter("@ObjectName", SqlDbType.VarChar), new SqlParameter("@SelectFields", SqlDbType.VarChar), new SqlParameter("@Condition", SqlDbType.VarChar), new SqlParameter("@OrderBy", SqlDbType.VarChar), new SqlParameter("@Distinct", SqlDbType.Int), new SqlParameter("@RsCount", SqlDbType.Int) };
            values[0].Value = "vw_QuestionSheets";
            values[1].Value = "*";
            values[2].Value = " QuestionSheetID=" + nQuestionSheetID.ToString();
            values[3].Value = "";
            values[4].Value = 0;
            values[5].Value = -1;
            return (QuestionSheetsDetail) base.GetDetail(typeof(QuestionSheetsDetail), values, "sp_Objects_GetAll");
        }
    }
}
