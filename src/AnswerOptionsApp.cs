/*
 * Exposes public entry points for reading answer-option rows. Each method builds a new
 * AnswerOptionsDB, forwards its argument unchanged and returns that object's DataTable, so nothing
 * is kept between calls.
 */
using System.Data;
using System.Common;

namespace CALDETEC.QuestionAPI
{
	//**************************************************************************
	///公共类名	:CALDETEC.QuestionAPI.AnswerOptionsApp
	///内容摘要	:外部业务用调用类AnswerOptionsApp的方法定义
	//**************************************************************************
	public class AnswerOptionsApp
	{
		public AnswerOptionsApp()
		{
		}
		//根据id取得一个选项记录集（AnswerOPtions,AnswerSheets,AnswerSelets）
		public DataTable dtGetAnswerOptions(int nQuestionSheetID)
		{
			AnswerOptionsDB rDB = new AnswerOptionsDB();
			return rDB.dtGetAnswerOptions(nQuestionSheetID);
		}
		/// <summary>
		/// Takes a comma-separated list of sheet IDs. The DB layer checks the list and uses -1
		/// instead when it is blank or malformed.
		/// </summary>
		public DataTable dtGetAnswerOptions(string sQuestionSheetID)
		{
			AnswerOptionsDB rDB = new AnswerOptionsDB();
			return rDB.dtGetAnswerOptions(sQuestionSheetID);
		}
		public DataTable dtGetAnswerOptionsByQuestionID(int nQuestionID)
		{
			AnswerOptionsDB rDB = new AnswerOptionsDB();
			return rDB.dtGetAnswerOptionsByQuestionID(nQuestionID);
		}
	}
}
