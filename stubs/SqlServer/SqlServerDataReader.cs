// Stand-in for SQL Server: a reader over the result sets a command's statements yielded, with the CLR types SQL Server would report.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    /// <summary>One result set, read whole so that the batch's later statements can run.</summary>
    internal class Result
    {
        public string[] Names;
        public Type[] Types;
        public List<object[]> Rows = new List<object[]>();

        /// <summary>The rows of reader; a column's type is the inferred one, else its declared one, else its values' one.</summary>
        public Result(SqliteDataReader reader, Type[] inferred)
        {
            Names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
            Types = new Type[reader.FieldCount];
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                if (Rows.Count == 0)
                {
                    for (int i = 0; i < row.Length; i++)
                        Types[i] = inferred[i] ?? SqlServerDataReader.Clr(reader.GetDataTypeName(i));
                }
                Rows.Add(row);
            }
            for (int i = 0; i < Types.Length; i++)
            {
                Types[i] = Types[i] ?? inferred[i] ?? (Rows.Count == 0 ? SqlServerDataReader.Clr(reader.GetDataTypeName(i)) : null) ?? Rows.Select(r => r[i]).FirstOrDefault(v => !(v is DBNull))?.GetType() ?? typeof(string);
                foreach (object[] row in Rows)
                    row[i] = SqlServerDataReader.To(row[i], Types[i]);
            }
        }
    }

    public class SqlServerDataReader : DbDataReader
    {
        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "bigint", typeof(long) }, { "integer", typeof(long) }, { "int", typeof(int) }, { "smallint", typeof(short) },
            { "tinyint", typeof(byte) }, { "bit", typeof(bool) }, { "money", typeof(decimal) }, { "smallmoney", typeof(decimal) },
            { "decimal", typeof(decimal) }, { "numeric", typeof(decimal) }, { "float", typeof(double) }, { "real", typeof(double) },
            { "datetime", typeof(DateTime) }, { "smalldatetime", typeof(DateTime) }, { "date", typeof(DateTime) }, { "datetime2", typeof(DateTime) },
            { "varchar", typeof(string) }, { "nvarchar", typeof(string) }, { "char", typeof(string) }, { "nchar", typeof(string) },
            { "text", typeof(string) }, { "ntext", typeof(string) }
        };

        private readonly List<Result> results;
        private readonly DbConnection closeConnection;
        private int result, row = -1;
        private bool closed;

        internal SqlServerDataReader(List<Result> results, int recordsAffected, DbConnection closeConnection)
        {
            this.results = results;
            this.closeConnection = closeConnection;
            RecordsAffected = recordsAffected;
        }

        /// <summary>The CLR type of a T-SQL type name such as "varchar(10)", or null.</summary>
        internal static Type Clr(string typeName)
        {
            Type type;
            return Types.TryGetValue((typeName ?? "").Split('(', ' ')[0], out type) ? type : null;
        }

        /// <summary>The T-SQL type name of a CLR type, for the columns of temp tables made from values.</summary>
        internal static string TSqlName(Type type)
        {
            return type == typeof(string) ? "varchar" : type == typeof(decimal) ? "decimal" : type == typeof(double) ? "float"
                : Types.Where(t => t.Value == type && t.Key != "integer").Select(t => t.Key).FirstOrDefault() ?? "";
        }

        internal static object To(object value, Type type)
        {
            if (value is DBNull || value == null || value.GetType() == type)
                return value ?? DBNull.Value;
            if (type == typeof(DateTime) && value is string)
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            if (type == typeof(bool) && value is string)
                return value.Equals("1") || bool.Parse((string)value);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private Result Current { get { return result < results.Count ? results[result] : null; } }

        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return Current?.Names.Length ?? 0; } }
        public override bool HasRows { get { return Current?.Rows.Count > 0; } }
        public override bool IsClosed { get { return closed; } }
        public override int RecordsAffected { get; }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

        public override bool Read() { return Current != null && ++row < Current.Rows.Count; }
        public override string GetName(int ordinal) { return Current.Names[ordinal]; }
        public override string GetDataTypeName(int ordinal) { return TSqlName(GetFieldType(ordinal)); }
        public override Type GetFieldType(int ordinal) { return Current.Types[ordinal]; }
        public override object GetValue(int ordinal) { return Current.Rows[row][ordinal]; }
        public override bool IsDBNull(int ordinal) { return GetValue(ordinal) is DBNull; }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        public override bool NextResult()
        {
            row = -1;
            return ++result < results.Count;
        }

        public override void Close()
        {
            closed = true;
            closeConnection?.Close();
        }

        public override int GetOrdinal(string name)
        {
            for (int i = 0; i < FieldCount; i++)
            {
                if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            throw new IndexOutOfRangeException(name);
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override Guid GetGuid(int ordinal) { return (Guid)GetValue(ordinal); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
    }
}
