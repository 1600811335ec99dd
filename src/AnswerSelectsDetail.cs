/*
 * Holds one selected answer option for an answer sheet as public fields. A static field-to-column
 * table is searched by sGetDataBaseField, and the constructor zeroes every field through
 * vSetDefault.
 */
namespace CALDETEC.QuestionAPI
{
    public class AnswerSelectsDetail
    {
        public static string[,] sReflectField = new string[,] { { "nSelectsID", "SelectsID", "pk|int" }, { "nAnswerQuestionID", "AnswerQuestionID", "int" }, { "nOptionID", "OptionID", "int" }, { "nChecked", "Checked", "int" }, { "sOptionText", "OptionText", "nvarchar" }, { "nAnswerSheetID", "AnswerSheetID", "int" }, { "dlObtainPoint", "ObtainPoint", "decimal" } };
        public decimal dlObtainPoint = 0M;
        public int nAnswerQuestionID = 0;
        public int nAnswerSheetID = 0;
        public int nChecked = 0;
        public int nOptionID = 0;
        public int nSelectsID = 0;
        public string sOptionText = "";

        public AnswerSelectsDetail()
        {
            this.vSetDefault();
        }

        /// <summary>
        /// Does a linear search over column 0. For example "dlObtainPoint" yields "ObtainPoint",
        /// and a name with no row, null included, yields an empty string rather than an error.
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
        /// Sets the same values as the field initializers, so a new instance reads as zero, empty
        /// text or 0M everywhere.
        /// </summary>
        private void vSetDefault()
        {
            this.nSelectsID = 0;
            this.nAnswerQuestionID = 0;
            this.nOptionID = 0;
            this.nChecked = 0;
            this.sOptionText = "";
            this.nAnswerSheetID = 0;
            this.dlObtainPoint = 0M;
        }
    }
}
