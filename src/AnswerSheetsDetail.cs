/*
 * Holds one filled-in answer sheet, linking a question sheet, an activity and a customer, as
 * public fields with defaults. A static table maps each field to a column name and a type tag, and
 * sGetDataBaseField looks names up in that table. The constructor runs vSetDefault, so both dates
 * start at 1900-01-01 and the other fields at zero or empty.
 */
namespace CALDETEC.QuestionAPI
{
    using System;

    public class AnswerSheetsDetail
    {
        /// <summary>
        /// Two rows are tagged datetime, and the pk| prefix appears only on the first row, the
        /// sheet id.
        /// </summary>
        public static string[,] sReflectField = new string[,] { { "nAnswerSheetID", "AnswerSheetID", "pk|int" }, { "nQuestionSheetID", "QuestionSheetID", "int" }, { "nActivityID", "ActivityID", "int" }, { "sSheetSubject", "SheetSubject", "nvarchar" }, { "sDescription", "Description", "nvarchar" }, { "dtAnswerDate", "AnswerDate", "datetime" }, { "nCustomerID", "CustomerID", "int" }, { "nCustomerAnswerType", "CustomerAnswerType", "int" }, { "dlTotalPoint", "TotalPoint", "decimal" }, { "sFirstEditor", "FirstEditor", "nvarchar" }, { "sLastEditor", "LastEditor", "nvarchar" }, { "dtLastEditTime", "LastEditTime", "datetime" } };
        public int nActivityID = 0;
        public int nAnswerSheetID = 0;
        public int nCustomerAnswerType = 0;
        public int nCustomerID = 0;
        public int nQuestionSheetID = 0;
        public decimal dlTotalPoint = 0M;
        public DateTime dtAnswerDate = DateTime.Parse("1900-1-1");
        public DateTime dtLastEditTime = DateTime.Parse("1900-1-1");
        public string sDescription = "";
        public string sFirstEditor = "";
        public string sLastEditor = "";
        public string sSheetSubject = "";

        public AnswerSheetsDetail()
        {
            this.vSetDefault();
        }

        /// <summary>
        /// Returns column 1 of the first row whose column 0 equals the argument exactly, for
        /// example "dtAnswerDate" to "AnswerDate"; any other input gives an empty string.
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
        /// Repeats the field initializers, so a change to a default must be made both here and at
        /// the field.
        /// </summary>
        private void vSetDefault()
        {
            this.nAnswerSheetID = 0;
            this.nQuestionSheetID = 0;
            this.nActivityID = 0;
            this.sSheetSubject = "";
            this.sDescription = "";
            this.dtAnswerDate = DateTime.Parse("1900-1-1");
            this.nCustomerID = 0;
            this.nCustomerAnswerType = 0;
            this.dlTotalPoint = 0M;
            this.sFirstEditor = "";
            this.sLastEditor = "";
            this.dtLastEditTime = DateTime.Parse("1900-1-1");
        }
    }
}
