namespace System.Common
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Reflection;

    /// <summary>
    /// Base of the data-access classes: runs stored procedures on the connection whose string is
    /// in the environment variable ConnectionString&lt;n&gt;, and maps records through the Detail
    /// classes' sReflectField rows (class field, column, type tag).
    /// </summary>
    public class DbBase
    {
        private string sConnectionString;

        public DbBase(int nConnection)
        {
            this.sConnectionString = Environment.GetEnvironmentVariable("ConnectionString" + nConnection.ToString());
        }

        /// <summary>
        /// Runs the procedure and returns its return status.
        /// </summary>
        protected int RunProc(string sProcName, SqlParameter[] parameterValues)
        {
            using (SqlConnection connection = new SqlConnection(this.sConnectionString))
            using (SqlCommand command = this.CreateCommand(connection, sProcName, parameterValues))
            {
                connection.Open();
                command.ExecuteNonQuery();
                return (int) command.Parameters["@ReturnValue"].Value;
            }
        }

        /// <summary>
        /// Runs the procedure and returns its first result set as a table named sTableName.
        /// </summary>
        protected DataTable RunProc(string sProcName, SqlParameter[] parameterValues, string sTableName)
        {
            DataSet ds = (DataSet) this.RunProc(sProcName, parameterValues, sTableName, 1);
            return ds.Tables[sTableName];
        }

        /// <summary>
        /// Runs the procedure and returns a DataSet holding its result sets (nTableCount of them for
        /// the callers here), the first named sTableName and the next ones sTableName1,
        /// sTableName2 and so on.
        /// </summary>
        protected object RunProc(string sProcName, SqlParameter[] parameterValues, string sTableName, int nTableCount)
        {
            using (SqlConnection connection = new SqlConnection(this.sConnectionString))
            using (SqlCommand command = this.CreateCommand(connection, sProcName, parameterValues))
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                DataSet ds = new DataSet();
                adapter.Fill(ds, sTableName);
                return ds;
            }
        }

        /// <summary>
        /// Maps the first row of the procedure's result into a new instance of rType through its
        /// sReflectField rows. Returns null when no row comes back.
        /// </summary>
        protected object GetDetail(Type rType, SqlParameter[] parameterValues, string sProcName)
        {
            DataTable table = this.RunProc(sProcName, parameterValues, rType.Name);
            if ((table == null) || (table.Rows.Count == 0))
            {
                return null;
            }
            DataRow row = table.Rows[0];
            object rDetail = Activator.CreateInstance(rType);
            string[,] sReflectField = sGetReflectField(rType);
            for (int i = 0; i < sReflectField.GetLength(0); i++)
            {
                string sColumn = sReflectField[i, 1];
                if (table.Columns.Contains(sColumn) && (row[sColumn] != DBNull.Value))
                {
                    FieldInfo field = rType.GetField(sReflectField[i, 0]);
                    field.SetValue(rDetail, Convert.ChangeType(row[sColumn], field.FieldType));
                }
            }
            return rDetail;
        }

        /// <summary>
        /// Sends every mapped column but the key and the "other|" display names; returns the
        /// procedure's return status.
        /// </summary>
        protected int InsertDetail(object rDetail, string sProcName)
        {
            return this.RunProc(sProcName, this.DetailParameters(rDetail, false));
        }

        /// <summary>
        /// Sends every mapped column but the "other|" display names; returns the procedure's
        /// return status.
        /// </summary>
        protected int UpdateDetail(object rDetail, string sProcName)
        {
            return this.RunProc(sProcName, this.DetailParameters(rDetail, true));
        }

        private SqlParameter[] DetailParameters(object rDetail, bool bWithKey)
        {
            Type rType = rDetail.GetType();
            string[,] sReflectField = sGetReflectField(rType);
            List<SqlParameter> parameters = new List<SqlParameter>();
            for (int i = 0; i < sReflectField.GetLength(0); i++)
            {
                string sTag = sReflectField[i, 2];
                if (sTag.StartsWith("other|") || (sTag.StartsWith("pk|") && !bWithKey))
                {
                    continue;
                }
                SqlParameter parameter = new SqlParameter("@" + sReflectField[i, 1], GetSqlDbType(sTag.Substring(sTag.IndexOf('|') + 1)));
                parameter.Value = rType.GetField(sReflectField[i, 0]).GetValue(rDetail);
                parameters.Add(parameter);
            }
            return parameters.ToArray();
        }

        private static string[,] sGetReflectField(Type rType)
        {
            return (string[,]) rType.GetField("sReflectField").GetValue(null);
        }

        private static SqlDbType GetSqlDbType(string sType)
        {
            switch (sType)
            {
                case "int":
                    return SqlDbType.Int;
                case "decimal":
                    return SqlDbType.Decimal;
                case "datetime":
                    return SqlDbType.DateTime;
                default:
                    return SqlDbType.NVarChar;
            }
        }

        private SqlCommand CreateCommand(SqlConnection connection, string sProcName, SqlParameter[] parameterValues)
        {
            SqlCommand command = new SqlCommand(sProcName, connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddRange(parameterValues);
            command.Parameters.Add(new SqlParameter("@ReturnValue", SqlDbType.Int)).Direction = ParameterDirection.ReturnValue;
            return command;
        }
    }
}
