// Stand-in for SQL Server: the stored procedures that the library calls, each doing its work in
// SQL on an in-memory SQLite database built from schema.sql, with values bound as parameters.
namespace SqlServerStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using Microsoft.Data.Sqlite;

    /// <summary>One procedure call: its parameters by name ("@" included) and the result sets it returns.</summary>
    public class Call
    {
        public Dictionary<string, object> P = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public List<ResultSet> Sets = new List<ResultSet>();

        public int Int(string sName)
        {
            return Convert.ToInt32(P[sName], CultureInfo.InvariantCulture);
        }

        public string Text(string sName)
        {
            return Convert.ToString(P[sName], CultureInfo.InvariantCulture) ?? "";
        }
    }

    /// <summary>Column names, column kinds (i int, d decimal, t datetime, s text) and rows.</summary>
    public class ResultSet
    {
        public List<string> Names = new List<string>();
        public List<char> Types = new List<char>();
        public List<object[]> Rows = new List<object[]>();
    }

    public class Procedures
    {
        private static readonly Dictionary<string, object> NoValues = new Dictionary<string, object>();
        /// <summary>
        /// The database lives only in memory and is rebuilt from schema.sql on each start, so
        /// nothing outlasts the process, unlike SQL Server, which keeps its data on disk.
        /// </summary>
        private readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        private readonly Dictionary<string, Dictionary<string, string>> tableColumns = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public Procedures()
        {
            db.Open();
            db.CreateFunction("datediff", (string sPart, object a, object b) => DateDiff(sPart, a, b));
            Exec(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")), NoValues);
        }

        /// <summary>Runs the named procedure in a transaction and returns its return status.</summary>
        public int Run(string sProcName, Call call)
        {
            MethodInfo proc = GetType().GetMethod(sProcName.Replace("dbo.", ""), BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (proc == null || !proc.Name.StartsWith("sp_"))
                throw new InvalidOperationException("Could not find stored procedure '" + sProcName + "'.");
            lock (db)
            {
                Exec("begin", NoValues);
                try
                {
                    int nStatus = (int) proc.Invoke(this, new object[] { call });
                    Exec("commit", NoValues);
                    return nStatus;
                }
                catch
                {
                    Exec("rollback", NoValues);
                    throw;
                }
            }
        }

        /// <summary>Dates as SQL Server reads them with its default language: ISO, or month/day/year.</summary>
        public static DateTime ParseDate(object value)
        {
            return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only the day part is handled and any other part throws, while SQL Server's DATEDIFF also
        /// takes parts such as year, month and hour.
        /// </summary>
        private static object DateDiff(string sPart, object a, object b)
        {
            if (!sPart.Equals("day", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("datediff(" + sPart + ")");
            if (a == null || b == null)
                return null;
            return (long) (ParseDate(b).Date - ParseDate(a).Date).TotalDays;
        }

        /// <summary>
        /// T-SQL that the callers send: datediff's date part is a keyword there, a string here; an
        /// empty IN list is a syntax error there, and is refused here too.
        /// </summary>
        private static string TSql(string sSql)
        {
            if (Regex.IsMatch(sSql, @"\bin\s*\(\s*\)", RegexOptions.IgnoreCase))
                throw new InvalidOperationException("Incorrect syntax near ')'.");
            return Regex.Replace(sSql, @"datediff\s*\(\s*(\w+)\s*,", "datediff('$1',", RegexOptions.IgnoreCase);
        }

        private SqliteCommand Command(string sSql, IDictionary<string, object> p)
        {
            SqliteCommand command = db.CreateCommand();
            command.CommandText = sSql;
            foreach (KeyValuePair<string, object> pair in p)
                command.Parameters.AddWithValue(pair.Key, pair.Value ?? DBNull.Value);
            return command;
        }

        private int Exec(string sSql, IDictionary<string, object> p)
        {
            using (SqliteCommand command = Command(sSql, p))
                return command.ExecuteNonQuery();
        }

        private long Scalar(string sSql, IDictionary<string, object> p)
        {
            using (SqliteCommand command = Command(sSql, p))
                return Convert.ToInt64(command.ExecuteScalar() ?? 0L);
        }

        private ResultSet Query(string sSql, IDictionary<string, object> p)
        {
            ResultSet set = new ResultSet();
            using (SqliteCommand command = Command(sSql, p))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                bool bRow = reader.Read();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    string sType = reader.GetDataTypeName(i).ToLowerInvariant();
                    set.Names.Add(reader.GetName(i));
                    // Column kinds come from SQLite's type names mapped to four letters, so any
                    // other type, such as float or bit, is sent back as text, where SQL Server
                    // sends each column with its own type.
                    set.Types.Add(sType.Contains("int") ? 'i' : sType.Contains("date") ? 't' : (sType.Contains("dec") || sType.Contains("num") || sType.Contains("real")) ? 'd' : 's');
                }
                for (; bRow; bRow = reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    set.Rows.Add(row);
                }
            }
            return set;
        }

        /// <summary>Declared types of a table's columns, by column name, read once a table.</summary>
        private Dictionary<string, string> Columns(string sTable)
        {
            Dictionary<string, string> columns;
            if (!tableColumns.TryGetValue(sTable, out columns))
            {
                ResultSet info = Query("select name, type from pragma_table_info(@Table)", new Dictionary<string, object> { { "@Table", sTable } });
                tableColumns[sTable] = columns = info.Rows.ToDictionary(row => (string) row[0], row => ((string) row[1]).ToLowerInvariant(), StringComparer.OrdinalIgnoreCase);
            }
            return columns;
        }

        /// <summary>The element's attributes that name columns of the table, as parameter values.</summary>
        private Dictionary<string, object> Values(string sTable, XElement element)
        {
            Dictionary<string, string> columns = Columns(sTable);
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (XAttribute attribute in element.Attributes())
            {
                string sType;
                if (columns.TryGetValue(attribute.Name.LocalName, out sType))
                    values[attribute.Name.LocalName] = sType.Contains("date") ? (object) ParseDate(attribute.Value) : attribute.Value;
            }
            return values;
        }

        private long Insert(string sTable, Dictionary<string, object> values)
        {
            Exec("insert into " + sTable + "(" + string.Join(",", values.Keys) + ") values (" + string.Join(",", values.Keys.Select(k => "@" + k)) + ")", values);
            return Scalar("select last_insert_rowid()", values);
        }

        private int Update(string sTable, string sKey, Dictionary<string, object> values)
        {
            string sSet = string.Join(",", values.Keys.Where(k => !k.Equals(sKey, StringComparison.OrdinalIgnoreCase)).Select(k => k + "=@" + k));
            return sSet == "" ? 0 : Exec("update " + sTable + " set " + sSet + " where " + sKey + "=@" + sKey, values);
        }

        /// <summary>Result 1: PageNum (brought into range) and TotalNum; result 2: that page of sRows.</summary>
        private void Page(Call call, string sCount, string sRows)
        {
            int nSize = Math.Max(1, call.Int("@PageSize"));
            long nTotal = Scalar(sCount, call.P);
            long nPage = Math.Max(1, Math.Min(call.Int("@PageNumber"), (nTotal + nSize - 1) / nSize));
            call.P["@PageOffset"] = (nPage - 1) * nSize;
            call.Sets.Add(Query("select @PageNum as PageNum, @TotalNum as TotalNum", new Dictionary<string, object> { { "@PageNum", nPage }, { "@TotalNum", nTotal } }));
            call.Sets.Add(Query(sRows + " limit @PageSize offset @PageOffset", call.P));
        }

        private int sp_Objects_GetAll(Call call)
        {
            string sCondition = call.Text("@Condition").Trim(), sOrder = call.Text("@OrderBy").Trim();
            string sSql = "select " + (call.Int("@Distinct") == 1 ? "distinct " : "") + call.Text("@SelectFields") + " from " + call.Text("@ObjectName")
                + (sCondition == "" ? "" : " where " + TSql(sCondition)) + (sOrder == "" ? "" : " order by " + sOrder)
                + (call.Int("@RsCount") > 0 ? " limit @RsCount" : "");
            call.Sets.Add(Query(sSql, call.P));
            return 0;
        }

        private int sp_Paging_Cursor(Call call)
        {
            string sFilter = call.Text("@Filter").Trim(), sGroup = call.Text("@Group").Trim(), sSort = call.Text("@Sort").Trim();
            string sFrom = " from " + call.Text("@Tables") + (sFilter == "" ? "" : " where " + TSql(sFilter)) + (sGroup == "" ? "" : " group by " + sGroup);
            Page(call, "select count(*) from (select " + call.Text("@Fields") + sFrom + ")", "select " + call.Text("@Fields") + sFrom + (sSort == "" ? "" : " order by " + sSort));
            return 0;
        }

        private int sp_QuestionSheets_Insert(Call call)
        {
            Exec("insert into QuestionSheets(ProjectID,SheetSubject,Description,DefaultUsing,DateCreated,QuestionSheetType,SheetType,OrderNo,TotalPoint,Status,SystemOperateID,Creater,LastEditor,LastEditTime)"
                + " values (@ProjectID,@SheetSubject,@Description,@DefaultUsing,@DateCreated,@QuestionSheetType,@SheetType,@OrderNo,@TotalPoint,@Status,@SystemOperateID,@Creater,@LastEditor,@LastEditTime)", call.P);
            return (int) Scalar("select last_insert_rowid()", call.P);
        }

        private int sp_QuestionSheets_Update(Call call)
        {
            return Exec("update QuestionSheets set ProjectID=@ProjectID,SheetSubject=@SheetSubject,Description=@Description,DefaultUsing=@DefaultUsing,DateCreated=@DateCreated,"
                + "QuestionSheetType=@QuestionSheetType,SheetType=@SheetType,OrderNo=@OrderNo,TotalPoint=@TotalPoint,Status=@Status,SystemOperateID=@SystemOperateID,"
                + "Creater=@Creater,LastEditor=@LastEditor,LastEditTime=@LastEditTime where QuestionSheetID=@QuestionSheetID", call.P);
        }

        private int sp_QuestionSheets_Delete(Call call)
        {
            Exec("delete from QuestionSheetItems where QuestionSheetID=@QuestionSheetID", call.P);
            return Exec("delete from QuestionSheets where QuestionSheetID=@QuestionSheetID", call.P);
        }

        /// <summary>The question, its item placed last on the sheet, and its options; returns the new QuestionID.</summary>
        private int sp_Questions_Insert(Call call)
        {
            XElement question = XElement.Parse(call.Text("@ParmeterXML"));
            Dictionary<string, object> item = new Dictionary<string, object> { { "@QuestionSheetID", (string) question.Attribute("QuestionSheetID") } };
            item["@QuestionID"] = Insert("Questions", Values("Questions", question));
            Exec("insert into QuestionSheetItems(QuestionSheetID,QuestionID,OrderNo) select @QuestionSheetID,@QuestionID,"
                + "coalesce(max(OrderNo),0)+1 from QuestionSheetItems where QuestionSheetID=@QuestionSheetID", item);
            InsertOptions(question, item["@QuestionID"]);
            return Convert.ToInt32(item["@QuestionID"]);
        }

        private void InsertOptions(XElement question, object nQuestionID)
        {
            foreach (XElement option in question.Elements("AnswerOptions"))
            {
                Dictionary<string, object> values = Values("AnswerOptions", option);
                values["QuestionID"] = nQuestionID;
                Insert("AnswerOptions", values);
            }
        }

        /// <summary>The question's columns from the XML, its options replaced.</summary>
        private int sp_Questions_Update(Call call)
        {
            XElement question = XElement.Parse(call.Text("@ParmeterXML"));
            Dictionary<string, object> values = Values("Questions", question);
            int nChanged = Update("Questions", "QuestionID", values);
            Exec("delete from AnswerOptions where QuestionID=@QuestionID", values);
            InsertOptions(question, values["QuestionID"]);
            return nChanged;
        }

        /// <summary>The question's item on the sheet; the question and its options when no sheet holds it any more.</summary>
        private int sp_Questions_Delete(Call call)
        {
            int nChanged = Exec("delete from QuestionSheetItems where QuestionID=@QuestionID and QuestionSheetID=@QuestionSheetID", call.P);
            Exec("delete from AnswerOptions where QuestionID=@QuestionID and not exists (select 1 from QuestionSheetItems where QuestionID=@QuestionID);"
                + "delete from Questions where QuestionID=@QuestionID and not exists (select 1 from QuestionSheetItems where QuestionID=@QuestionID)", call.P);
            return nChanged;
        }

        /// <summary>The item at @MoveOrderNo goes to @AimOrderNo; the ones between shift by one towards its old place.</summary>
        private int sp_QuestionSheets_MoveOrderNo(Call call)
        {
            return Exec("update QuestionSheetItems set OrderNo = case when OrderNo=@MoveOrderNo then @AimOrderNo when @MoveOrderNo<@AimOrderNo then OrderNo-1 else OrderNo+1 end"
                + " where QuestionSheetID=@QuestionSheetID and OrderNo between min(@MoveOrderNo,@AimOrderNo) and max(@MoveOrderNo,@AimOrderNo)"
                + " and exists (select 1 from QuestionSheetItems where QuestionSheetID=@QuestionSheetID and OrderNo=@MoveOrderNo)", call.P);
        }

        private int sp_CreateSheetQuestionRelation(Call call)
        {
            int nChanged = 0;
            foreach (XElement option in XElement.Parse(call.Text("@ParameterXML")).Elements("AnswerOptions"))
                nChanged += Update("AnswerOptions", "OptionID", Values("AnswerOptions", option));
            return nChanged;
        }

        private int sp_QuestionSheetItems_MaxID(Call call)
        {
            call.Sets.Add(Query("select coalesce(max(ID),0) as MaxID from QuestionSheetItems where QuestionSheetID=@QuestionSheetID", call.P));
            return 0;
        }

        /// <summary>
        /// Inserts or updates the customer's answer sheet for the questionnaire and replaces its
        /// selections for the questions the XML names; returns the AnswerSheetID.
        /// </summary>
        private int sp_AnswerSheets_bulk(Call call)
        {
            XElement sheet = XElement.Parse(call.Text("@ParameterXML"));
            Dictionary<string, object> values = Values("AnswerSheets", sheet);
            long nSheetID = Scalar("select coalesce(max(AnswerSheetID),0) from AnswerSheets where QuestionSheetID=@QuestionSheetID and CustomerID=@CustomerID", values);
            if (nSheetID == 0)
                nSheetID = Insert("AnswerSheets", values);
            else
            {
                values["AnswerSheetID"] = nSheetID;
                Update("AnswerSheets", "AnswerSheetID", values);
            }
            foreach (XElement select in sheet.Elements("AnswerSelects"))
                Exec("delete from AnswerSelects where AnswerSheetID=@AnswerSheetID and AnswerQuestionID=@AnswerQuestionID",
                    new Dictionary<string, object> { { "@AnswerSheetID", nSheetID }, { "@AnswerQuestionID", (string) select.Attribute("AnswerQuestionID") } });
            foreach (XElement select in sheet.Elements("AnswerSelects"))
            {
                values = Values("AnswerSelects", select);
                values["AnswerSheetID"] = nSheetID;
                Insert("AnswerSelects", values);
            }
            return (int) nSheetID;
        }

        private int sp_QuestionSheets_StatInfo(Call call)
        {
            ResultSet set = Query("select (select count(*) from QuestionSheetItems where QuestionSheetID=@QuestionSheetID) as QuestionCount,"
                + " (select count(distinct CustomerID) from AnswerSheets where QuestionSheetID=@QuestionSheetID) as CustomerCount", call.P);
            call.Sets.Add(set);
            call.P["@QuestionCount"] = set.Rows[0][0];
            call.P["@CustomerCount"] = set.Rows[0][1];
            return 0;
        }

        private int sp_QuestionSheetAndOptions_ForCall(Call call)
        {
            const string sSheets = " from vw_QuestionSheets where ProjectID=@ProjectID and QuestionSheetType=@QuestionSheetType";
            call.Sets.Add(Query("select *" + sSheets + " order by OrderNo, QuestionSheetID", call.P));
            call.Sets.Add(Query("select * from vw_AnswerOptions where QuestionSheetID in (select QuestionSheetID" + sSheets + ") order by QuestionSheetID, QuestionID, OrderNo", call.P));
            return 0;
        }

        /// <summary>Paged: the project's questionnaires, with the customer's answer sheet where there is one.</summary>
        private int sp_QuestionSheets_QueryCustomer(Call call)
        {
            Page(call, "select count(*) from QuestionSheets where ProjectID=@ProjectID",
                "select q.*, a.AnswerSheetID, a.AnswerDate from vw_QuestionSheets q left join AnswerSheets a on a.QuestionSheetID=q.QuestionSheetID and a.CustomerID=@CustomerID"
                + " where q.ProjectID=@ProjectID order by q.OrderNo, q.QuestionSheetID");
            return 0;
        }

        /// <summary>
        /// Per option of the questionnaire's questions: how many customers of the project and
        /// develop type chose it on answer sheets dated from @StartDate to @EndDate (whole days).
        /// </summary>
        private int sp_Rpt_CustomerQuestionnaireAnalyze(Call call)
        {
            call.Sets.Add(Query("select q.QuestionID, q.QuestionText, o.OptionID, o.OptionText, (select count(distinct a.CustomerID) from AnswerSelects s"
                + " join AnswerSheets a on a.AnswerSheetID=s.AnswerSheetID join Customers c on c.CustomerID=a.CustomerID"
                + " where s.OptionID=o.OptionID and s.Checked=1 and a.QuestionSheetID=q.QuestionSheetID and c.ProjectID=@ProjectID and c.DevelopTypeID=@DevelopTypeID"
                + " and datediff('day',@StartDate,a.AnswerDate)>=0 and datediff('day',a.AnswerDate,@EndDate)>=0) as CustomerCount"
                + " from vw_Questions q join AnswerOptions o on o.QuestionID=q.QuestionID where q.QuestionSheetID=cast(@QuestionSheetID as int) order by q.OrderNo, o.OrderNo", call.P));
            return 0;
        }

        private int sp_AnswerSelects_clean_Proj(Call call)
        {
            return Exec("delete from AnswerSelects where AnswerSheetID=@AnswerSheetID and AnswerQuestionID=@QuestionID", call.P);
        }

        private int sp_AnswerSelects_getlist(Call call)
        {
            call.Sets.Add(Query("select s.* from AnswerSelects s join AnswerSheets a on a.AnswerSheetID=s.AnswerSheetID"
                + " where a.QuestionSheetID=@QuestionSheetID and a.CustomerID=@CustomerID order by s.SelectsID", call.P));
            return 0;
        }

        /// <summary>
        /// For the questionnaires in @SheetsIDs: when @IsNew is 1 the customer's earlier answer
        /// sheets go first; then the two given statements run as given. Returns how many answer
        /// sheets the customer now has for them.
        /// </summary>
        private int sp_CustomerAnswerSheets_BatchInsert(Call call)
        {
            const string sListed = " CustomerID=@CustomerID and ','||replace(@SheetsIDs,' ','')||',' like '%,'||QuestionSheetID||',%'";
            if (call.Int("@IsNew") == 1)
                Exec("delete from AnswerSelects where AnswerSheetID in (select AnswerSheetID from AnswerSheets where" + sListed + ");"
                    + "delete from AnswerSheets where" + sListed, call.P);
            foreach (string sGiven in new[] { call.Text("@InsertSheetSql"), call.Text("@InsertItemSql") })
                if (sGiven.Trim() != "")
                    Exec(TSql(sGiven), call.P);
            return (int) Scalar("select count(*) from AnswerSheets where" + sListed, call.P);
        }
    }
}
