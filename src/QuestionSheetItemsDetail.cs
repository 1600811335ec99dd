/*
 * Holds one link between a question sheet and a question, with its order and flags, as integer
 * fields that all default to zero. sGetDataBaseField maps a field name to its column through the
 * static sReflectField table.
 */
namespace CALDETEC.QuestionAPI
{
    public class QuestionSheetItemsDetail
    {
        /// <summary>
        /// Rows are {field, column, type}. Every field here is an int, and the first row, nID, is
        /// tagged pk|.
        /// </summary>
        public static string[,] sReflectField = new string[,] { { "nID", "ID", "pk|int" }, { "nQuestionSheetID", "QuestionSheetID", "int" }, { "nQuestionID", "QuestionID", "int" }, { "nOrderNo", "OrderNo", "int" }, { "nStatus", "Status", "int" }, { "nIsNullFlag", "IsNullFlag", "int" }, { "nIsReferenced", "IsReferenced", "int" } };
        public int nID = 0;
        public int nIsNullFlag = 0;
        public int nIsReferenced = 0;
        public int nOrderNo = 0;
        public int nQuestionID = 0;
        public int nQuestionSheetID = 0;
        public int nStatus = 0;

        public QuestionSheetItemsDetail()
        {
            this.vSetDefault();
        }

        /// <summary>
        /// Stops at the first exact match and returns its column name, for example "nIsNullFlag"
        /// gives "IsNullFlag"; no match gives an empty string.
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

        private void vSetDefault()
        {
            this.nID = 0;
            this.nQuestionSheetID = 0;
            this.nQuestionID = 0;
            this.nOrderNo = 0;
            this.nStatus = 0;
            this.nIsNullFlag = 0;
            this.nIsReferenced = 0;
        }
    }
}
