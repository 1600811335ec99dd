/*
 * Declares an internal DbBase subclass whose only member is a constructor that passes 5 to the
 * base.
 */
using System.Data.SqlClient;
using System.Common;

namespace CALDETEC.QuestionAPI {
	/// <summary>
	///QuestionSheetItems数据访问
	/// </summary>
	internal class QuestionSheetItemsDB : DbBase {
		public QuestionSheetItemsDB():base(5) {
		}

		#region 成员方法
		#endregion
	}
}
