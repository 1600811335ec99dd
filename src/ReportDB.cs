/*
 * Runs the customer questionnaire analysis report procedure on the DbBase base class and returns
 * its result table.
 */
namespace CALDETEC.QuestionAPI
{
    using System.Common;
    using System;
    using System.Data;
    using System.Data.SqlClient;

    internal class ReportDB : DbBase
    {
        public ReportDB() : base(5)
        {
        }

        /// <summary>
        /// Sends the project, develop type, sheet id and date range as parameters. The dates go as
        /// DateTime values rather than text, and the method returns the table that RunProc gives
        /// back.
        /// </summary>
        public DataTable dtCustomerQuestionnaireAnalyze(int nProjectID, int nDevelopTypeID, int nQuestionSheetID, DateTime dtStartDate, DateTime dtEndDate)
        {
            SqlParameter[] parameterValues = new SqlParameter[] { new SqlParameter("@ProjectID", SqlDbType.Int), new SqlParameter("@DevelopTypeID", SqlDbType.Int), new SqlParameter("@StartDate", SqlDbType.DateTime), new SqlParameter("@EndDate", SqlDbType.DateTime), new SqlParameter("@QuestionSheetID", SqlDbType.NVarChar) };
            parameterValues[0].Value = nProjectID;
            parameterValues[1].Value = nDevelopTypeID;
            parameterValues[2].Value = dtStartDate;
            parameterValues[3].Value = dtEndDate;
            parameterValues[4].Value = nQuestionSheetID;
            return base.RunProc("sp_Rpt_CustomerQuestionnaireAnalyze", parameterValues, "CustomerAnalyze");
        }
    }
}
