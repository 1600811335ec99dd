/*
 * Holds one answer option as public fields with fixed defaults, plus a static table that pairs
 * each field name with a column name and a type tag. The constructor resets every field through
 * vSetDefault, and sGetDataBaseField reads that table to turn a field name into its column name.
 */
namespace CALDETEC.QuestionAPI
{
    public class AnswerOptionsDetail
    {
        /// <summary>
        /// Each row is {field name, column name, type tag}, and only the first row's tag carries
        /// the pk| prefix. sGetDataBaseField matches on column 0 and returns column 1, so a row's
        /// first entry must spell its field name exactly.
        /// </summary>
        public static string[,] sReflectField = new string[,] { { "nOptionID", "OptionID", "pk|int" }, { "nQuestionID", "QuestionID", "int" }, { "sOptionText", "OptionText", "nvarchar" }, { "nChecked", "Checked", "int" }, { "nRelationIndex", "RelationIndex", "int" }, { "sRelationValue", "RelationValue", "nvarchar" }, { "sOptionAbbrText", "OptionAbbrText", "nvarchar" }, { "nStatus", "Status", "int" }, { "dlRelationPoint", "RelationPoint", "decimal" }, { "nOrderNo", "OrderNo", "int" }, { "dlRangeMin", "RangeMin", "decimal" }, { "dlRangeMax", "RangeMax", "decimal" } };
        public decimal dlRangeMax = 0M;
        public decimal dlRangeMin = 0M;
        public decimal dlRelationPoint = 0M;
        public int nChecked = 0;
        public int nOptionID = 0;
        public int nOrderNo = 0;
        public int nQuestionID = 0;
        public int nRelationIndex = 0;
        public int nStatus = 0;
        public string sOptionAbbrText = "";
        public string sOptionText = "";
        public string sRelationValue = "";

        public AnswerOptionsDetail()
        {
            this.vSetDefault();
        }

        /// <summary>
        /// Scans the rows in order and returns the column name of the first exact, case-sensitive
        /// match. For example "nOptionID" gives "OptionID", while "noptionid", null or an unknown
        /// name gives an empty string.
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
            this.nOptionID = 0;
            this.nQuestionID = 0;
            this.sOptionText = "";
            this.nChecked = 0;
            this.nRelationIndex = 0;
            this.sRelationValue = "";
            this.sOptionAbbrText = "";
            this.nStatus = 0;
            this.dlRelationPoint = 0M;
            this.nOrderNo = 0;
            this.dlRangeMin = 0M;
            this.dlRangeMax = 0M;
        }
    }
}
