/*
 * Holds one question sheet row as public fields: its project, subject, type, order, total points,
 * status and edit history. The static sReflectField table pairs each field with a column name and
 * a type tag, and sGetDataBaseField returns the column for a field name. The constructor calls
 * vSetDefault, which sets the dates to 1900-01-01 and the other fields to zero or empty.
 */
namespace CALDETEC.QuestionAPI
{
    using System;

    public class QuestionSheetsDetail
    {
        /// <summary>
        /// The first row is tagged pk|. The last three rows, for the project, status and type
        /// names, are tagged other|nvarchar instead of plain nvarchar.
        /// </summary>
        public static string[,] sReflectField = new string[,] { { "nQuestionSheetID", "QuestionSheetID", "pk|int" }, { "nProjectID", "ProjectID", "int" }, { "sSheetSubject", "SheetSubject", "nvarchar" }, { "sDescription", "Description", "nvarchar" }, { "nDefaultUsing", "DefaultUsing", "int" }, { "dtDateCreated", "DateCreated", "datetime" }, { "nQuestionSheetType", "QuestionSheetType", "int" }, { "nSheetType", "SheetType", "int" }, { "nOrderNo", "OrderNo", "int" }, { "dlTotalPoint", "TotalPoint", "decimal" }, { "nStatus", "Status", "int" }, { "nSystemOperateID", "SystemOperateID", "int" }, { "sCreater", "Creater", "nvarchar" }, { "sLastEditor", "LastEditor", "nvarchar" }, { "dtLastEditTime", "LastEditTime", "datetime" }, { "sProjectName", "ProjectName", "other|nvarchar" }, { "sStatusName", "StatusName", "other|nvarchar" }, { "sQuestionSheetTypeName", "QuestionSheetTypeName", "other|nvarchar" } };
        public int nDefaultUsing = 0;
        public int nOrderNo = 0;
        public int nProjectID = 0;
        public int nQuestionSheetID = 0;
        public int nQuestionSheetType = 0;
        public int nSheetType = 0;
        public int nStatus = 0;
        public int nSystemOperateID = 0;
        public decimal dlTotalPoint = 0M;
        public DateTime dtDateCreated = DateTime.Parse("1900-1-1");
        public DateTime dtLastEditTime = DateTime.Parse("1900-1-1");
        public string sCreater = "";
        public string sDescription = "";
        public string sLastEditor = "";
        public string sProjectName = "";
        public string sQuestionSheetTypeName = "";
        public string sSheetSubject = "";
        public string sStatusName = "";

        public QuestionSheetsDetail()
        {
            this.vSetDefault();
        }

        /// <summary>
        /// Does a linear, case-sensitive search of column 0 that stops at the first match.
        /// "dtDateCreated" gives "DateCreated", and an unlisted name gives an empty string.
        /// </summary>
        public string sGetDataBaseField(string sClassField)
        {
            int index = -1;
            for (int i = 0; i < sReflectField.GetLength(0); i++)
            {
                if (sClassField == sReflectField[i, 0])
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0)
            {
                return sReflectField[index, 1];
            }
            return "";
        }

        /// <summary>
        /// Resets all eighteen fields, the three name fields included, to the same values as their
        /// initializers.
        /// </summary>
        private void vSetDefault()
        {
            this.nQuestionSheetID = 0;
            this.nProjectID = 0;
            this.sSheetSubject = "";
            this.sDescription = "";
            this.nDefaultUsing = 0;
            this.dtDateCreated = DateTime.Parse("1900-1-1");
            this.nQuestionSheetType = 0;
            this.nSheetType = 0;
            this.nOrderNo = 0;
            this.dlTotalPoint = 0M;
            this.nStatus = 0;
            this.nSystemOperateID = 0;
            this.sCreater = "";
            this.sLastEditor = "";
            this.dtLastEditTime = DateTime.Parse("1900-1-1");
            this.sProjectName = "";
            this.sStatusName = "";
            this.sQuestionSheetTypeName = "";
        }
    }
}
