// Stand-in for SQL Server: runs a T-SQL command on SQLite. The text is split into batches at GO lines, as
// SQL Server's tools do; CREATE PROCEDURE keeps the procedure in the database file (table __procedures),
// EXEC runs a kept body with its arguments bound, and any other batch is rewritten by TSql and run.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    public class SqlServerCommand : DbCommand
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private static readonly Regex CreateProcedure = new Regex(@"^(\s|--[^\n]*)*CREATE\s+PROC(EDURE)?\s+(?<name>[\w.\[\]]+)(?<parameters>.*?)\bAS\b(?<body>.*)$", Options);
        private static readonly Regex Exec = new Regex(@"^(\s|--[^\n]*)*EXEC(UTE)?\s+(?<name>[\w.\[\]]+)(?<arguments>.*)$", Options);

        private readonly SqliteCommand holder = new SqliteCommand();

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return holder.Parameters; } }
        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new SqliteParameter(); }

        public override int ExecuteNonQuery()
        {
            int count = 0;
            foreach (SqliteCommand command in Batches())
            {
                using (command)
                    count += command.ExecuteNonQuery();
            }
            return count;
        }

        public override object ExecuteScalar()
        {
            using (DbDataReader reader = ExecuteReader())
                return reader.Read() ? reader.GetValue(0) : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            SqliteCommand last = null;
            foreach (SqliteCommand command in Batches())
            {
                last?.ExecuteNonQuery();
                last = command;
            }
            return new SqlServerDataReader(last.ExecuteReader(behavior));
        }

        private IEnumerable<SqliteCommand> Batches()
        {
            Dictionary<string, object> values = holder.Parameters.Cast<SqliteParameter>()
                .ToDictionary(p => Key(p.ParameterName), p => p.Value ?? DBNull.Value);
            foreach (string batch in Regex.Split(CommandText, @"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline))
            {
                if (batch.Trim().Length == 0)
                    continue;
                Match create = CreateProcedure.Match(batch);
                Match exec = Exec.Match(batch);
                if (create.Success)
                    Keep(create);
                else if (exec.Success)
                    yield return Call(exec, values);
                else
                    yield return Sqlite(batch, values);
            }
        }

        private void Keep(Match create)
        {
            Sqlite("CREATE TABLE IF NOT EXISTS __procedures (Name varchar PRIMARY KEY COLLATE NOCASE, Parameters varchar, Body varchar)", null).ExecuteNonQuery();
            string parameters = string.Join(",", Regex.Matches(create.Groups["parameters"].Value, @"@(\w+)").Select(m => m.Groups[1].Value));
            Sqlite("INSERT OR REPLACE INTO __procedures VALUES (@name, @parameters, @body)", new Dictionary<string, object>
            {
                { "name", ProcedureName(create.Groups["name"].Value) },
                { "parameters", parameters },
                { "body", create.Groups["body"].Value }
            }).ExecuteNonQuery();
        }

        /// <summary>The kept body of the procedure, with its parameters bound to the arguments, named or positional.</summary>
        private SqliteCommand Call(Match exec, Dictionary<string, object> values)
        {
            string name = ProcedureName(exec.Groups["name"].Value);
            string[] formal;
            string body;
            using (SqliteDataReader reader = Sqlite("SELECT Parameters, Body FROM __procedures WHERE Name = @name", new Dictionary<string, object> { { "name", name } }).ExecuteReader())
            {
                if (!reader.Read())
                    throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");
                formal = reader.GetString(0).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                body = reader.GetString(1);
            }
            Dictionary<string, object> arguments = formal.ToDictionary(Key, p => (object)DBNull.Value);
            string[] given = Regex.Split(exec.Groups["arguments"].Value, ",(?=(?:[^']*'[^']*')*[^']*$)");
            for (int i = 0; i < given.Length; i++)
            {
                Match named = Regex.Match(given[i].Trim(), @"^@(\w+)\s*=\s*(.+)$", Options);
                if (named.Success)
                    arguments[Key(named.Groups[1].Value)] = Value(named.Groups[2].Value, values);
                else if (given[i].Trim().Length > 0)
                    arguments[Key(formal[i])] = Value(given[i], values);
            }
            return Sqlite(body, arguments);
        }

        private SqliteCommand Sqlite(string sql, Dictionary<string, object> values)
        {
            SqlServerConnection connection = (SqlServerConnection)Connection;
            SqliteCommand command = connection.Inner.CreateCommand();
            command.Transaction = connection.Transaction;
            command.CommandText = TSql.ToSqlite(sql);
            foreach (KeyValuePair<string, object> value in values ?? new Dictionary<string, object>())
                command.Parameters.AddWithValue("@" + value.Key, value.Value);
            return command;
        }

        /// <summary>An argument of EXEC: a parameter of the command, a string or number literal, or NULL.</summary>
        private static object Value(string text, Dictionary<string, object> values)
        {
            text = text.Trim();
            long number;
            if (text.StartsWith("@"))
                return values[Key(text)];
            if (text.StartsWith("'"))
                return text.Substring(1, text.Length - 2).Replace("''", "'");
            if (text.Equals("NULL", StringComparison.OrdinalIgnoreCase))
                return DBNull.Value;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                return number;
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Parameter names match without regard to case or prefix, as in SQL Server.</summary>
        private static string Key(string name)
        {
            return name.TrimStart('@', ':').ToLowerInvariant();
        }

        private static string ProcedureName(string name)
        {
            return Regex.Replace(name.Replace("[", "").Replace("]", ""), @"^dbo\.", "", RegexOptions.IgnoreCase);
        }
    }
}
