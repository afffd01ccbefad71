// Stand-in for SQL Server: runs the statements of a T-SQL batch one by one on SQLite, with the batch's scalar
// variables bound as parameters, IF [NOT] EXISTS … ELSE, BEGIN … END, table variables, SELECT … INTO, EXEC of kept
// procedures and inlining of kept functions. Cursors and WHILE loops need a real SQL Server.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    internal class Batch
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private static readonly Regex CreateProcedure = new Regex(@"^(\s|--[^\n]*)*CREATE\s+PROC(EDURE)?\s+(?<name>[\w.\[\]]+)(?<parameters>.*?)\bAS\b(?<body>.*)$", Options);
        private static readonly Regex CreateFunction = new Regex(@"^(\s|--[^\n]*)*CREATE\s+FUNCTION\s+(?<name>[\w.\[\]]+)\s*\((?<parameters>.*?)\)\s*RETURNS\s+\w+.*?\bAS\s+(BEGIN\s+RETURN\b(?<body>.*?)\bEND|RETURN\b(?<body>.*?))\s*;?\s*$", Options);

        private static readonly (Regex Function, Type Type)[] FunctionTypes =
        {
            (new Regex(@"^(COUNT|DATEDIFF|LEN|CHARINDEX)\s*\(", Options), typeof(int)),
            (new Regex(@"^(GETDATE|DATEADD)\s*\(", Options), typeof(DateTime)),
            (new Regex(@"^(LTRIM|RTRIM|UPPER|LOWER|SUBSTRING|LEFT|RIGHT|REPLACE)\s*\(", Options), typeof(string)),
            (new Regex(@"^(SCOPE_IDENTITY)\s*\(", Options), typeof(decimal)),
            (new Regex(@"^(ROW_NUMBER|RANK|DENSE_RANK|COUNT_BIG)\s*\(", Options), typeof(long)),
        };

        public readonly List<Result> Results = new List<Result>();
        public int Affected;
        private readonly SqlServerConnection connection;
        private readonly List<string> tables = new List<string>();
        private Dictionary<string, object> variables = new Dictionary<string, object>();
        private Dictionary<string, (string[] Parameters, string Body)> functions;
        private Dictionary<string, string> columns;

        public Batch(SqlServerConnection connection, IEnumerable<SqliteParameter> parameters)
        {
            this.connection = connection;
            foreach (SqliteParameter parameter in parameters)
            {
                // a table-valued parameter is a temp table named like the parameter, holding the DataTable's rows
                if (parameter.Value is DataTable table)
                    Table("@" + Key(parameter.ParameterName), table.Columns.Cast<DataColumn>().Select(c => (c.ColumnName, c.DataType)).ToArray(), table.Rows.Cast<DataRow>().Select(r => r.ItemArray).ToList());
                else
                    variables[Key(parameter.ParameterName)] = parameter.Value ?? DBNull.Value;
            }
            // At batch start the identity takes SQLite's last inserted rowid on the connection
            // when it is positive, whereas SQL Server's SCOPE_IDENTITY is NULL in a new batch
            // until that batch inserts a row.
            variables["__identity"] = Sqlite("SELECT last_insert_rowid()").ExecuteScalar() is long id && id > 0 ? (object)(decimal)id : DBNull.Value;
            variables["__rowcount"] = 0;
        }

        /// <summary>
        /// An undeclared name gives DBNull here, whereas SQL Server refuses to run a batch that
        /// uses an undeclared variable.
        /// </summary>
        public object this[string name] { get { return variables.TryGetValue(Key(name), out object value) ? value : DBNull.Value; } }

        /// <summary>Parameter and variable names match without regard to case or prefix, as in SQL Server.</summary>
        public static string Key(string name)
        {
            return name.TrimStart('@', ':').ToLowerInvariant();
        }

        /// <summary>Runs one GO batch, or keeps the procedure or function it creates.</summary>
        public void Run(string text)
        {
            Match procedure = CreateProcedure.Match(text), function = CreateFunction.Match(text);
            if (procedure.Success || function.Success)
            {
                Match create = procedure.Success ? procedure : function;
                string body = TSql.WithoutHints(create.Groups["body"].Value).Trim();
                // A procedure or function whose name is already kept is silently replaced here,
                // whereas SQL Server's CREATE fails when an object of that name exists.
                NonQuery("CREATE TABLE IF NOT EXISTS __procedures (Name varchar PRIMARY KEY COLLATE NOCASE, Kind varchar, Parameters varchar, Body varchar)");
                NonQuery("INSERT OR REPLACE INTO __procedures VALUES (@name, @kind, @parameters, @body)", new Dictionary<string, object>
                {
                    { "name", Name(create.Groups["name"].Value) },
                    { "kind", procedure.Success ? "P" : "F" },
                    { "parameters", string.Join(",", Regex.Matches(create.Groups["parameters"].Value, @"@(\w+)").Select(m => m.Groups[1].Value)) },
                    { "body", procedure.Success || body.StartsWith("(") ? body : "(" + body + ")" }
                });
                functions = null;
                return;
            }
            if (Regex.IsMatch(text, @"\bCURSOR\s+FOR\b|^\s*WHILE\b", Options | RegexOptions.Multiline))
                throw new NotSupportedException("Cursors and WHILE loops need a real SQL Server; the SQL Server stand-in does not run them.");
            List<string> statements = TSql.Statements(TSql.WithoutHints(text));
            for (int i = 0; i < statements.Count;)
            {
                try
                {
                    Statement(statements, ref i, true);
                }
                catch (SqliteException e) when (!e.Message.Contains("\nStatement: "))
                {
                    throw new SqliteException(e.Message + "\nStatement: " + statements[i - 1], e.SqliteErrorCode, e.SqliteExtendedErrorCode);
                }
            }
        }

        /// <summary>EXEC name arguments (named or positional), or a CommandType.StoredProcedure call when arguments is null.</summary>
        public void Call(string name, string arguments)
        {
            name = Name(name);
            string[] formal;
            string body;
            using (SqliteDataReader reader = Sqlite("SELECT Parameters, Body FROM __procedures WHERE Name = @name AND Kind = 'P'", new Dictionary<string, object> { { "name", name } }).ExecuteReader())
            {
                if (!reader.Read())
                    throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");
                formal = reader.GetString(0).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                body = reader.GetString(1);
            }
            // Only parameter names are kept, so declared defaults are ignored and any parameter
            // not passed is NULL. SQL Server instead uses the default or raises an error that the
            // parameter was not supplied.
            Dictionary<string, object> outer = variables, inner = formal.ToDictionary(Key, p => arguments == null ? this[p] : DBNull.Value);
            string[] given = Regex.Split(arguments ?? "", ",(?=(?:[^']*'[^']*')*[^']*$)");
            for (int i = 0; i < given.Length && given[i].Trim().Length > 0; i++)
            {
                Match named = Regex.Match(given[i].Trim(), @"^@(\w+)\s*=\s*(.+)$", Options);
                inner[Key(named.Success ? named.Groups[1].Value : formal[i])] = Value(named.Success ? named.Groups[2].Value : given[i]);
            }
            inner["__identity"] = outer["__identity"];
            inner["__rowcount"] = outer["__rowcount"];
            variables = inner;
            try
            {
                Run(body);
            }
            finally
            {
                // The procedure's variables are dropped on return, so OUTPUT parameters hand
                // nothing back to the caller, unlike SQL Server.
                variables = outer;
            }
        }

        /// <summary>Drops the table variables and table-valued parameters of the batch.</summary>
        public void Drop()
        {
            foreach (string table in tables)
                NonQuery("DROP TABLE IF EXISTS temp.\"" + table + "\"");
        }

        /// <summary>Runs (when run is true) the statement at i, with its branches for IF and its block for BEGIN.</summary>
        private void Statement(List<string> statements, ref int i, bool run)
        {
            string sql = statements[i++];
            if (Regex.IsMatch(sql, @"^IF\b", Options))
            {
                bool condition = run && Convert.ToInt64(Scalar("SELECT CASE WHEN " + sql.Substring(2) + " THEN 1 ELSE 0 END")) == 1;
                Statement(statements, ref i, run && condition);
                if (i < statements.Count && Regex.IsMatch(statements[i], @"^ELSE$", Options))
                    {
                    i++;
                    Statement(statements, ref i, run && !condition);
                }
            }
            else if (Regex.IsMatch(sql, @"^BEGIN$", Options))
            {
                while (i < statements.Count && !Regex.IsMatch(statements[i], @"^END$", Options))
                    Statement(statements, ref i, run);
                i++;
            }
            else if (run)
                Simple(sql);
        }

        private void Simple(string sql)
        {
            Match m;
            // session settings, transactions inside the batch (it runs in the caller's transaction) and table types (a TVP is a DataTable)
            if (Regex.IsMatch(sql, @"^(CREATE\s+(TYPE|SCHEMA)\b|SET\s+(NOCOUNT|XACT_ABORT|ANSI_\w+|QUOTED_IDENTIFIER|TRANSACTION)\b|BEGIN\s+TRAN|COMMIT|ROLLBACK|PRINT)", Options))
                return;
            if ((m = Regex.Match(sql, @"^DECLARE\s+@(?<name>\w+)\s+(AS\s+)?TABLE\s*(?<columns>\(.*\))$", Options)).Success)
            {
                tables.Add("@" + Key(m.Groups["name"].Value));
                NonQuery("DROP TABLE IF EXISTS temp.\"@" + Key(m.Groups["name"].Value) + "\"");
                Execute("CREATE TABLE @" + m.Groups["name"].Value + " " + m.Groups["columns"].Value);
            }
            else if ((m = Regex.Match(sql, @"^DECLARE\s+(?<list>.*)$", Options)).Success)
            {
                foreach (string item in TSql.Items(m.Groups["list"].Value))
                {
                    Match v = Regex.Match(item, @"^\s*@(?<name>\w+)\s+(AS\s+)?(?<type>\w+)(\s*\([^)]*\))?\s*(=(?<value>.*))?$", Options);
                    variables[Key(v.Groups["name"].Value)] = SqlServerDataReader.To(v.Groups["value"].Success ? Scalar("SELECT " + v.Groups["value"].Value) : DBNull.Value, SqlServerDataReader.Clr(v.Groups["type"].Value) ?? typeof(string));
                }
            }
            else if ((m = Regex.Match(sql, @"^SET\s+@(?<name>\w+)\s*=(?<value>.*)$", Options)).Success)
            {
                object old = this[m.Groups["name"].Value], value = Scalar("SELECT " + m.Groups["value"].Value);
                // A variable declared without a value holds DBNull, so its first SET keeps the
                // type SQLite returns instead of converting to the declared type as SQL Server
                // does.
                variables[Key(m.Groups["name"].Value)] = old is DBNull || value is DBNull ? value : SqlServerDataReader.To(value, old.GetType());
            }
            else if ((m = Regex.Match(sql, @"^EXEC(UTE)?\s+(?<name>[\w.\[\]]+)(?<arguments>.*)$", Options)).Success)
                Call(m.Groups["name"].Value, m.Groups["arguments"].Value);
            else
                Select(sql);
        }

        /// <summary>A statement that may yield rows: SELECT @v = … assigns them, SELECT … INTO #t keeps them, any other adds them to the results.</summary>
        private void Select(string sql)
        {
            (int start, int end) = TSql.SelectList(sql);
            List<string> items = end < 0 ? new List<string>() : TSql.Items(sql.Substring(start, end - start));
            Match into = Regex.Match(TSql.Blank(sql), @"^SELECT\b.*?\s(?<into>INTO\s+(?<table>[#@]?\w+))", Options);
            // Values assigned by SELECT @v = … are stored as SQLite returns them, not converted to
            // each variable's declared type as SQL Server does.
            if (items.Count > 0 && items.All(item => Regex.IsMatch(item, @"^\s*@\w+\s*=(?!=)")))
            {
                string[] names = items.Select(item => Key(item.Split('=')[0].Trim())).ToArray();
                Result result = Execute(sql.Substring(0, start) + string.Join(",", items.Select(item => item.Substring(item.IndexOf('=') + 1))) + sql.Substring(end));
                foreach (object[] row in result.Rows)
                {
                    for (int i = 0; i < names.Length; i++)
                        variables[names[i]] = row[i];
                }
            }
            else if (into.Success)
            {
                Result result = Execute(sql.Remove(into.Groups["into"].Index, into.Groups["into"].Length));
                Table(into.Groups["table"].Value, result.Names.Zip(result.Types, (n, t) => (n, t)).ToArray(), result.Rows);
                Affected += result.Rows.Count;
            }
            else
            {
                Result result = Execute(sql);
                if (result != null)
                    Results.Add(result);
            }
        }

        /// <summary>Runs one statement; returns its rows, or null when it yields none (its changed rows are then counted).</summary>
        private Result Execute(string sql)
        {
            string top = TSql.Blank(sql);
            using (SqliteCommand command = Sqlite(TSql.ToSqlite(sql, Functions()), variables))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                if (reader.FieldCount > 0)
                {
                    Result result = new Result(reader, Infer(sql, reader.FieldCount));
                    variables["__rowcount"] = result.Rows.Count;
                    return result;
                }
                int changed = Regex.IsMatch(top, @"\b(INSERT|UPDATE|DELETE)\b", Options) ? Math.Max(0, reader.RecordsAffected) : 0;
                variables["__rowcount"] = changed;
                Affected += changed;
            }
            if (Regex.IsMatch(top, @"\bINSERT\b", Options))
                variables["__identity"] = (decimal)(long)Scalar("SELECT last_insert_rowid()");
            if (Regex.IsMatch(top, @"^\s*(CREATE|DROP|ALTER)\b", Options))
                columns = null;
            return null;
        }

        /// <summary>The first value a SELECT yields, as SQLite returns it.</summary>
        private object Scalar(string sql)
        {
            using (SqliteCommand command = Sqlite(TSql.ToSqlite(sql, Functions()), variables))
                return command.ExecuteScalar() ?? DBNull.Value;
        }

        /// <summary>Creates a temp table (a #temp table or a table variable) with the given columns and rows.</summary>
        private void Table(string name, (string Name, Type Type)[] columns, List<object[]> rows)
        {
            if (name.StartsWith("@"))
                tables.Add(name.ToLowerInvariant());
            NonQuery("DROP TABLE IF EXISTS temp.\"" + name.ToLowerInvariant() + "\"");
            Execute("CREATE TABLE " + name + " (" + string.Join(", ", columns.Select(c => "[" + c.Name + "] " + SqlServerDataReader.TSqlName(c.Type))) + ")");
            string insert = "INSERT INTO temp.\"" + name.ToLowerInvariant() + "\" VALUES (" + string.Join(", ", columns.Select((c, i) => "@v" + i)) + ")";
            foreach (object[] row in rows)
                NonQuery(insert, row.Select((v, i) => (v, i)).ToDictionary(p => "v" + p.i, p => p.v));
        }

        /// <summary>The types SQL Server would give the statement's SELECT list, where the expressions tell (else null).</summary>
        private Type[] Infer(string sql, int count)
        {
            (int start, int end) = TSql.SelectList(sql);
            List<string> items = end < 0 ? new List<string>() : TSql.Items(sql.Substring(start, end - start));
            // SELECT * FROM a kept table-valued function: the types of the function's own SELECT list
            Match from = end < 0 ? Match.Empty : Regex.Match(sql.Substring(end), @"^\s*FROM\s+(\[?dbo\]?\.)?\[?(?<name>\w+)\]?\s*\(", Options);
            if (items.Count == 1 && items[0].Trim() == "*" && from.Success && Functions().TryGetValue(from.Groups["name"].Value, out var function))
                return Infer(function.Body.Substring(1, function.Body.Length - 2), count);
            if (items.Count != count || items.Any(item => Regex.IsMatch(item, @"^\s*([\w\[\]]+\.)?\*\s*$")))
                return new Type[count];
            return items.Select(item => TypeOf(Regex.Replace(Regex.Replace(item, @"^\s*(\[[^\]]+\]|[a-z_]\w*)\s*=(?!=)", "", Options),
                @"(?<=[\w\)\]'])\s+(AS\s+)?(\[[^\]]+\]|'[^']*'|(?!END\b)\w+)\s*$", "", Options), false) ?? Derived(sql, item)).ToArray();
        }

        /// <summary>The type of a column read from a derived table `(SELECT …) alias` of the statement: its expression's type there.</summary>
        private Type Derived(string sql, string expr)
        {
            Match column = Regex.Match(expr, @"^\s*(?<alias>\w+)\.\[?(?<name>\w+)\]?(\s+(AS\s+)?\[?\w+\]?)?\s*$", Options);
            Match derived = column.Success ? Regex.Match(TSql.Blank(sql), @"\((?<inner>[^()]*)\)\s*(AS\s+)?" + column.Groups["alias"].Value + @"\b", Options) : Match.Empty;
            if (!derived.Success)
                return null;
            string inner = sql.Substring(derived.Groups["inner"].Index, derived.Groups["inner"].Length);
            (int start, int end) = TSql.SelectList(inner);
            foreach (string item in end < 0 ? new List<string>() : TSql.Items(inner.Substring(start, end - start)))
            {
                Match named = Regex.Match(item, @"^(?<expr>.*?)(?<=[\w\)\]])\s+(AS\s+)?\[?(?<name>\w+)\]?\s*$", Options | RegexOptions.Singleline);
                if (named.Success && named.Groups["name"].Value.Equals(column.Groups["name"].Value, StringComparison.OrdinalIgnoreCase))
                    return TypeOf(named.Groups["expr"].Value, false);
            }
            return null;
        }

        /// <summary>The type of an expression: COUNT → int, SUM/MIN/MAX/ISNULL… → their argument's, CAST/CONVERT → the target, literals, variables;
        /// a column's declared type only inside an expression (a plain column's comes from SQLite).</summary>
        private Type TypeOf(string expr, bool nested)
        {
            expr = expr.Trim();
            string top = TSql.Blank(expr);
            Match m;
            if (Regex.IsMatch(top, @"^\(\s*\)$"))
            {
                string inner = expr.Substring(1, expr.Length - 2);
                (int start, int end) = TSql.SelectList(inner);
                return TypeOf(end < 0 ? inner : Regex.Replace(TSql.Items(inner.Substring(start, end - start))[0], @"\s+(AS\s+)?\[?\w+\]?\s*$", ""), true);
            }
            if (Regex.IsMatch(top, @"^CASE\b", Options))
            {
                // the THEN and ELSE value of highest precedence, as in T-SQL; unknown if any of them is
                List<Type> values = Regex.Matches(top, @"\b(THEN|ELSE)\s+(?<value>.*?)\s*(?=\bWHEN\b|\bELSE\b|\bEND\s*$)", Options)
                    .Select(v => TypeOf(expr.Substring(v.Groups["value"].Index, v.Groups["value"].Length), true)).ToList();
                return values.Contains(null) ? null : new[] { typeof(DateTime), typeof(double), typeof(decimal), typeof(long), typeof(int), typeof(short), typeof(byte), typeof(bool), typeof(string) }.FirstOrDefault(values.Contains);
            }
            List<int> operators = Regex.Matches(top, @"(?<=[\w\)\]'@]\s*)[-+*/%](?!\s*$)").Select(o => o.Index).ToList();
            if (operators.Count > 0)
            {
                Type[] types = operators.Prepend(-1).Zip(operators.Append(expr.Length), (a, b) => TypeOf(expr.Substring(a + 1, b - a - 1), true)).ToArray();
                // A string operand makes the whole expression a string here, whereas SQL Server
                // converts by type precedence, so '1' + 1 is the int 2 there.
                return new[] { typeof(string), typeof(double), typeof(decimal), typeof(long), typeof(int) }.FirstOrDefault(types.Contains);
            }
            if ((m = Regex.Match(expr, @"^CAST\s*\(.*\bAS\s+(?<type>\w+)(\s*\([^)]*\))?\s*\)$|^CONVERT\s*\(\s*'?(?<type>\w+)", Options)).Success)
                return SqlServerDataReader.Clr(m.Groups["type"].Value);
            foreach ((Regex function, Type type) in FunctionTypes)
            {
                if (function.IsMatch(top))
                    return type;
            }
            if ((m = Regex.Match(expr, @"^(SUM|MIN|MAX|AVG|ISNULL|IFNULL|COALESCE|ROUND|ABS|FLOOR|CEILING)\s*\((?<arguments>.*)\)$", Options)).Success)
                return TSql.Items(m.Groups["arguments"].Value).Select(a => TypeOf(a, true)).FirstOrDefault(t => t != null);
            if (Regex.IsMatch(expr, @"^'.*'$", Options))
                return typeof(string);
            // An integer literal beyond the int range is typed long here, whereas SQL Server types
            // it as decimal.
            if (Regex.IsMatch(expr, @"^-?\d+$"))
                return long.Parse(expr) == (int)long.Parse(expr) ? typeof(int) : typeof(long);
            if (Regex.IsMatch(expr, @"^-?\d*\.\d+$"))
                return typeof(decimal);
            if ((m = Regex.Match(expr, @"^(?<at>@@?)(?<name>\w+)$")).Success)
                return variables.TryGetValue(Key((m.Groups["at"].Value == "@@" ? "__" : "") + m.Groups["name"].Value), out object value) && !(value is DBNull) ? value.GetType() : null;
            if (nested && (m = Regex.Match(expr, @"^([\w\[\]]+\.)?\[?(?<column>\w+)\]?$")).Success)
                return SqlServerDataReader.Clr(Columns().TryGetValue(m.Groups["column"].Value, out string type) ? type : null);
            return null;
        }

        /// <summary>The declared type of each column name of the database's tables.</summary>
        private Dictionary<string, string> Columns()
        {
            if (columns != null)
                return columns;
            columns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (SqliteDataReader reader = Sqlite("SELECT p.name, p.type FROM (SELECT name FROM sqlite_master WHERE type = 'table' UNION ALL SELECT name FROM sqlite_temp_master WHERE type = 'table') t, pragma_table_info(t.name) p").ExecuteReader())
            {
                while (reader.Read())
                    columns[reader.GetString(0)] = reader.GetString(1);
            }
            return columns;
        }

        private Dictionary<string, (string[] Parameters, string Body)> Functions()
        {
            if (functions != null)
                return functions;
            functions = new Dictionary<string, (string[] Parameters, string Body)>(StringComparer.OrdinalIgnoreCase);
            if (Convert.ToInt64(Sqlite("SELECT count(*) FROM sqlite_master WHERE name = '__procedures'").ExecuteScalar()) == 0)
                return functions;
            using (SqliteDataReader reader = Sqlite("SELECT Name, Parameters, Body FROM __procedures WHERE Kind = 'F'").ExecuteReader())
            {
                while (reader.Read())
                    functions[reader.GetString(0)] = (reader.GetString(1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), reader.GetString(2));
            }
            return functions;
        }

        /// <summary>An SQLite command on the connection, in its transaction, with values bound (decimal as REAL, as money is stored).</summary>
        private SqliteCommand Sqlite(string sql, Dictionary<string, object> values = null)
        {
            SqliteCommand command = connection.Inner.CreateCommand();
            command.Transaction = connection.Transaction;
            command.CommandText = sql;
            foreach (KeyValuePair<string, object> value in values ?? new Dictionary<string, object>())
                command.Parameters.AddWithValue("@" + value.Key, value.Value is decimal ? Convert.ToDouble(value.Value) : value.Value);
            return command;
        }

        private void NonQuery(string sql, Dictionary<string, object> values = null)
        {
            using (SqliteCommand command = Sqlite(sql, values))
                command.ExecuteNonQuery();
        }

        /// <summary>An argument of EXEC: a variable or parameter, a string or number literal, or NULL.</summary>
        private object Value(string text)
        {
            text = text.Trim();
            if (text.StartsWith("@"))
                return this[text];
            if (text.StartsWith("'"))
                return text.Substring(1, text.Length - 2).Replace("''", "'");
            if (text.Equals("NULL", StringComparison.OrdinalIgnoreCase))
                return DBNull.Value;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long number))
                return number;
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static string Name(string name)
        {
            // Brackets and one leading schema prefix are dropped, so dbo.P and another schema's P
            // are one procedure here, unlike SQL Server, where the schema is part of the name.
            return Regex.Replace(name.Replace("[", "").Replace("]", ""), @"^\w+\.", "");
        }
    }
}
