/*
 * Exposes one customer-questionnaire analysis call. It creates a new ReportDB, forwards the
 * project, type, sheet and date-range arguments in order, and returns its DataTable unchanged.
 */
using System;
using System.Data;

namespace CALDETEC.QuestionAPI
{
	//*********************************************************************************
	///公共类名	:CALDETEC.QuestionAPI.ReportApp
	///内容摘要	:外部业务用调用类ReportApp的方法定义
	//**********************************************************************************
	public class ReportApp
	{
		public ReportApp()
		{
		}
		//得到客户问卷分析
		public DataTable dtCustomerQuestionnaireAnalyze(int nProjectID,int nDevelopeTypeID,int nQuesionSheetID,
			DateTime dtStartDate,DateTime dtEndDate)
		{
			ReportDB rDB = new ReportDB();
			return rDB.dtCustomerQuestionnaireAnalyze(nProjectID,nDevelopeTypeID,nQuesionSheetID,dtStartDate,dtEndDate);
		}
	}
}
