using System;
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
