/*
 * Holds one question as public fields: its text and abbreviation, type ids, order, the table and
 * field it relates to, points, status and edit history. A static table pairs each field name with
 * a column name and a type tag. sGetDataBaseField reads that table, and the constructor sets every
 * field through vSetDefault.
 */
namespace CALDETEC.QuestionAPI
{
    using System;

    public class QuestionsDetail
    {
        /// <summary>
        /// Has twenty rows, one for each of the twenty fields. The first is tagged pk|, sIncluded
        /// and sAnswerCount are tagged other|nvarchar, and nIsReferenced after them is a plain int.
        /// </summary>
        public static string[,] sReflectField = new string[,] { { "nQuestionID", "QuestionID", "pk|int" }, { "nBusinessType", "BusinessType", "int" }, { "nQuestionTypeID", "QuestionTypeID", "int" }, { "sQuestionText", "QuestionText", "nvarchar" }, { "nQuestionType", "QuestionType", "int" }, { "nOrderNo", "OrderNo", "int" }, { "dtCreateDate", "CreateDate", "datetime" }, { "sRelationTable", "RelationTable", "nvarchar" }, { "sRelationField", "RelationField", "nvarchar" }, { "nFieldType", "FieldType", "int" }, { "dlRelationPoint", "RelationPoint", "decimal" }, { "nStatus", "Status", "int" }, { "sDescription", "Description", "nvarchar" }, { "sQuestionAbbrText", "QuestionAbbrText", "nvarchar" }, { "sCreater", "Creater", "nvarchar" }, { "sLastEditor", "LastEditor", "nvarchar" }, { "dtLastEditTime", "LastEditTime", "datetime" }, { "sIncluded", "Included", "other|nvarchar" }, { "sAnswerCount", "AnswerCount", "other|nvarchar" }, { "nIsReferenced", "IsReferenced", "int" } };
        /// <summary>
        /// sAnswerCount is held as text, matching the nvarchar tag in its table row, not as a
        /// number.
        /// </summary>
        public string sAnswerCount = "";
        public DateTime dtCreateDate = DateTime.Parse("1900-1-1");
        public DateTime dtLastEditTime = DateTime.Parse("1900-1-1");
        public decimal dlRelationPoint = 0M;
        public int nBusinessType = 0;
        public int nFieldType = 0;
        public int nIsReferenced = 0;
        public int nOrderNo = 0;
        public int nQuestionID = 0;
        public int nQuestionType = 0;
        public int nQuestionTypeID = 0;
        public int nStatus = 0;
        public string sCreater = "";
        public string sDescription = "";
        public string sIncluded = "";
        public string sLastEditor = "";
        public string sQuestionAbbrText = "";
        public string sQuestionText = "";
        public string sRelationField = "";
        public string sRelationTable = "";

        public QuestionsDetail()
        {
            this.vSetDefault();
        }

        /// <summary>
        /// Returns the column name from the first row whose field name equals the argument exactly,
        /// such as "sQuestionAbbrText" to "QuestionAbbrText". Any other input, null included,
        /// returns an empty string.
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
        /// Sets the same defaults as the field initializers, with both dates at 1900-01-01.
        /// </summary>
        private void vSetDefault()
        {
            this.nQuestionID = 0;
            this.nBusinessType = 0;
            this.nQuestionTypeID = 0;
            this.sQuestionText = "";
            this.nQuestionType = 0;
            this.nOrderNo = 0;
            this.dtCreateDate = DateTime.Parse("1900-1-1");
            this.sRelationTable = "";
            this.sRelationField = "";
            this.nFieldType = 0;
            this.dlRelationPoint = 0M;
            this.nStatus = 0;
            this.sDescription = "";
            this.sQuestionAbbrText = "";
            this.sCreater = "";
            this.sLastEditor = "";
            this.dtLastEditTime = DateTime.Parse("1900-1-1");
            this.sIncluded = "";
            this.sAnswerCount = "";
            this.nIsReferenced = 0;
        }
    }
}
