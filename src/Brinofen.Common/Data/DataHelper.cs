using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;

namespace Brinofen.Common.Data
{
    /// <summary>Connections, commands and parameters for the repositories that run their own SQL.</summary>
    public static class DataHelper
    {
        /// <summary>The provider that creates connections, commands and parameters.</summary>
        public static DbProviderFactory ProviderFactory { get; set; } = SqlClientFactory.Instance;

        public static string ConnectionString { get; set; }

        public static IDbConnection CreateDbConnection()
        {
            DbConnection connection = ProviderFactory.CreateConnection();
            connection.ConnectionString = ConnectionString;
            return connection;
        }

        public static IDbCommand CreateCommand(string sql, IDbConnection connection, CommandType type, IDbTransaction transaction)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            command.CommandType = type;
            command.Transaction = transaction;
            return command;
        }

        public static IDbDataParameter CreateParameter(string name, SqlDbType type, object value)
        {
            DbParameter parameter = ProviderFactory.CreateParameter();
            parameter.ParameterName = name;
            SqlParameter sqlParameter = parameter as SqlParameter;
            if (sqlParameter != null)
                sqlParameter.SqlDbType = type;
            parameter.Value = value;
            return parameter;
        }

        public static IDbDataParameter CreateParameter(string name, SqlDbType type, int size, object value)
        {
            IDbDataParameter parameter = CreateParameter(name, type, value);
            parameter.Size = size;
            return parameter;
        }

        /// <summary>With output true, a parameter that receives a value from the command, such as a new identity.</summary>
        public static IDbDataParameter CreateParameter(string name, SqlDbType type, int size, object value, bool output)
        {
            IDbDataParameter parameter = CreateParameter(name, type, size, value);
            if (output)
                parameter.Direction = ParameterDirection.Output;
            return parameter;
        }

        /// <summary>A table-valued parameter of the named table type.</summary>
        public static IDbDataParameter CreateParameter(string name, SqlDbType type, object value, string typeName)
        {
            IDbDataParameter parameter = CreateParameter(name, type, value);
            SqlParameter sqlParameter = parameter as SqlParameter;
            if (sqlParameter != null)
                sqlParameter.TypeName = typeName;
            return parameter;
        }

        public static object ParameterDbValue(object value)
        {
            return value ?? DBNull.Value;
        }

        /// <summary>Reports the error; true tells the caller to rethrow it.</summary>
        public static bool HandleException(Exception ex)
        {
            Trace.TraceError(ex.ToString());
            return true;
        }

        /// <summary>Closes and disposes the connection; null is ignored.</summary>
        public static void CloseConnection(IDbConnection connection)
        {
            if (connection == null)
                return;
            connection.Close();
            connection.Dispose();
        }

        /// <summary>Runs the command and loads its first result into the data set as the named table.</summary>
        public static void FillDataset(ref DataSet dataSet, IDbCommand command, string tableName)
        {
            if (dataSet == null)
                dataSet = new DataSet();
            using (IDataReader reader = command.ExecuteReader())
                dataSet.Load(reader, LoadOption.OverwriteChanges, tableName);
        }

        /// <summary>T-SQL to append after an INSERT: sets the named output parameter to the new identity.</summary>
        public static string GetIdentity(string parameterName)
        {
            return Environment.NewLine + "SET " + parameterName + " = SCOPE_IDENTITY()";
        }

        /// <summary>The value of the named (output) parameter of the command converted to T, or default when it is NULL.</summary>
        public static T GetIdentityValue<T>(IDbCommand command, string parameterName)
        {
            string name = parameterName.TrimStart('@');
            foreach (IDataParameter parameter in command.Parameters)
            {
                if (!string.Equals(parameter.ParameterName.TrimStart('@'), name, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (parameter.Value == null || parameter.Value == DBNull.Value)
                    return default(T);
                Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                return (T)Convert.ChangeType(parameter.Value, type, CultureInfo.InvariantCulture);
            }
            throw new ArgumentException("No parameter " + parameterName + " in the command.", "parameterName");
        }

        /// <summary>A table of one column named Value holding the items, for a table-valued parameter.</summary>
        public static DataTable CreateDataTable<T>(List<T> items)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Value", Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
            if (items != null)
            {
                foreach (T item in items)
                    table.Rows.Add((object)item ?? DBNull.Value);
            }
            return table;
        }

        /// <summary>The column's value converted to T, or defaultValue when the column is absent or NULL.</summary>
        public static T TryGetValueFromReader<T>(IDataReader reader, string column, T defaultValue = default(T))
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (!string.Equals(reader.GetName(i), column, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (reader.IsDBNull(i))
                    return defaultValue;
                Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                return (T)Convert.ChangeType(reader.GetValue(i), type, CultureInfo.InvariantCulture);
            }
            return defaultValue;
        }
    }
}
