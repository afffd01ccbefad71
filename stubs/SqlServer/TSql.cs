// Stand-in for SQL Server: rewrites T-SQL text into SQLite's dialect, one small rule per construct the library uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SqlServer
{
    public static class TSql
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase;

        /// <summary>Rules for a whole batch, before it is split into statements.</summary>
        private static readonly (Regex Pattern, string Replacement)[] Hints =
        {
            // table hints, with or without WITH
            (new Regex(@"(\bWITH\s*)?\(\s*NOLOCK\s*\)", Options), " "),
            // schema prefix of a table, or of any function call
            (new Regex(@"\[?\bdbo\]?\.|\[?\b\w+\]?\.(?=\[?\w+\]?\s*\()", Options), ""),
        };

        private static readonly (Regex Pattern, MatchEvaluator Replacement)[] Rules =
        {
            // identity key column
            (new Regex(@"\b(\w+)\s+\w+\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+(NOT\s+NULL\s+)?PRIMARY\s+KEY", Options), m => m.Result("$1 INTEGER PRIMARY KEY AUTOINCREMENT")),
            // text columns compare without regard to case, as with SQL Server's default collation
            (new Regex(@"(?<=^\s*CREATE\s+TABLE\b.*[\w\]""]\s+)n?(varchar|char|text)\b(\s*\(\s*(\d+|max)\s*\))?", Options | RegexOptions.Singleline), m => m.Value + " COLLATE NOCASE"),
            // #temp tables and table variables are SQLite temp tables
            (new Regex(@"\bCREATE\s+TABLE\s+(?=[#@])", Options), m => "CREATE TEMP TABLE "),
            (new Regex(@"\b(FROM|JOIN|INTO|UPDATE|TABLE)\s+@(\w+)", Options), m => m.Result("$1 \"@$2\"")),
            (new Regex(@"(?<![\w""'])#(\w+)", Options), m => m.Result("\"#$1\"")),
            // ISNULL is IFNULL
            (new Regex(@"\bISNULL\s*\(", Options), m => "IFNULL("),
            // dateparts and CONVERT's type go as strings to the functions TSqlFunctions registers
            (new Regex(@"\b(DATEADD|DATEDIFF)\s*\(\s*(\w+)\s*,", Options), m => m.Result("$1('$2',")),
            (new Regex(@"\bCONVERT\s*\(\s*(\w+(\s*\([\d\s,]*\))?)\s*,", Options), m => m.Result("CONVERT('$1',")),
            // identity and row count are variables the batch keeps
            (new Regex(@"@@IDENTITY\b|\bSCOPE_IDENTITY\s*\(\s*\)", Options), m => "@__identity"),
            (new Regex(@"@@ROWCOUNT\b", Options), m => "@__rowcount"),
            // + next to a string literal concatenates
            (new Regex(@"'\s*\+", Options), m => "' ||"),
            (new Regex(@"\+\s*'", Options), m => "|| '"),
            // parenthesised source of INSERT INTO t (columns) ( SELECT … )
            (new Regex(@"^(\s*INSERT\s+INTO\s+[^(]+\([^()]*\))\s*\(\s*(SELECT\b.*)\)\s*$", Options | RegexOptions.Singleline), m => m.Result("$1 $2")),
            // date literals in the form bound DateTime parameters have, so that equality holds
            (new Regex(@"'(\d{4}-\d\d?-\d\d?|\d\d?/\d\d?/\d{4})([ T]\d\d?:\d\d(:\d\d(\.\d+)?)?(\s*[AP]M)?)?'", Options), m => DateTime.TryParse(m.Value.Trim('\''), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? "'" + Date(date) + "'" : m.Value),
            // parameters and variables bind by name without regard to case
            (new Regex(@"(?<!@)@\w+"), m => m.Value.ToLowerInvariant()),
        };

        /// <summary>A date as Microsoft.Data.Sqlite stores a DateTime.</summary>
        public static string Date(DateTime date)
        {
            return date.ToString(@"yyyy\-MM\-dd HH\:mm\:ss.FFFFFFF", CultureInfo.InvariantCulture);
        }

        public static string WithoutHints(string sql)
        {
            // comments go, so that statements can be split and joined to other text
            sql = Regex.Replace(sql, @"'([^']|'')*'|--[^\n]*|/\*.*?\*/", m => m.Value.StartsWith("'") ? m.Value : " ", RegexOptions.Singleline);
            foreach ((Regex pattern, string replacement) in Hints)
                sql = pattern.Replace(sql, replacement);
            return sql;
        }

        public static string ToSqlite(string sql, IDictionary<string, (string[] Parameters, string Body)> functions = null)
        {
            sql = Top(AliasAssignments(UpdateFrom(Inline(WithoutHints(sql), functions))));
            foreach ((Regex pattern, MatchEvaluator replacement) in Rules)
                sql = pattern.Replace(sql, replacement);
            return sql;
        }

        /// <summary>The text with literals, bracketed names and comments blanked, and with what is inside parentheses too when nested is false; same length.</summary>
        public static string Blank(string sql, bool nested = false)
        {
            char[] text = sql.ToCharArray();
            int depth = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                char close = c == '[' ? ']' : c == '\'' || c == '"' ? c : c == '-' && i + 1 < text.Length && text[i + 1] == '-' ? '\n' : '\0';
                if (close != '\0')
                {
                    int j = i + 1;
                    while (j < text.Length && text[j] != close)
                        text[j++] = ' ';
                    if (close == '\n')
                        text[i] = text[i + 1] = ' ';
                    i = j;
                }
                else if (c == '(')
                    text[i] = depth++ > 0 && !nested ? ' ' : c;
                else if (c == ')')
                    text[i] = --depth > 0 && !nested ? ' ' : c;
                else if (depth > 0 && !nested)
                    text[i] = ' ';
            }
            return new string(text);
        }

        /// <summary>The parts of sql between commas outside parentheses.</summary>
        public static List<string> Items(string sql)
        {
            List<string> items = new List<string>();
            int start = 0;
            foreach (Match comma in Regex.Matches(Blank(sql) + ",", ","))
            {
                items.Add(sql.Substring(start, comma.Index - start));
                start = comma.Index + 1;
            }
            return items;
        }

        /// <summary>Where the list of the statement's first outer SELECT starts and ends.</summary>
        public static (int Start, int End) SelectList(string sql)
        {
            string top = Blank(sql);
            Match select = Regex.Match(top, @"\bSELECT\s+(ALL\s+|DISTINCT\s+)?(TOP\s*(\(\s*[\w@]+\s*\)|\d+)\s+)?", Options);
            if (!select.Success)
                return (0, -1);
            Match end = new Regex(@"\b(INTO|FROM|WHERE|GROUP|HAVING|ORDER|UNION)\b|$", Options).Match(top, select.Index + select.Length);
            return (select.Index + select.Length, end.Index);
        }

        /// <summary>The statements of a batch: T-SQL needs no separator, so each starts at a statement keyword outside parentheses.</summary>
        public static List<string> Statements(string batch)
        {
            string top = Blank(batch);
            List<int> starts = new List<int> { 0 };
            string kind = null, previous = "";
            bool source = false, set = false;
            int cases = 0;
            foreach (Match token in Regex.Matches(top, @"[@#]*\w+|;|\("))
            {
                string word = token.Value.ToUpperInvariant();
                bool split = false;
                if (word == ";")
                {
                    starts.Add(token.Index + 1);
                    kind = null;
                    continue;
                }
                if (word == "(")
                    source |= kind == "INSERT" && Regex.IsMatch(batch.Substring(token.Index + 1), @"^\s*SELECT\b", Options);
                else if (kind == null)
                    kind = word;
                else if (word == "CASE")
                    cases++;
                else if (word == "END" && cases > 0)
                    cases--;
                else if (word == "ELSE" || word == "END")
                    split = cases == 0;
                else if (word == "VALUES")
                    source = true;
                else if (word == "SET")
                    split = kind != "UPDATE" || set || batch.Substring(token.Index + 3).TrimStart().StartsWith("@");
                else if (word == "SELECT" || word == "INSERT" || word == "UPDATE" || word == "DELETE")
                {
                    bool main = kind == "WITH" || kind == "INSERT" && !source && word == "SELECT" || previous == "UNION" || previous == "ALL" || previous == "EXCEPT" || previous == "INTERSECT";
                    if (kind == "WITH")
                        kind = word;
                    source |= main && word == "SELECT";
                    split = !main;
                }
                else
                    split = !(word == "IF" && Regex.IsMatch(previous, "^(TABLE|VIEW|INDEX|TRIGGER|PROCEDURE|FUNCTION|TYPE)$")) && Regex.IsMatch(word, @"^(DECLARE|IF|BEGIN|COMMIT|ROLLBACK|DROP|CREATE|EXEC|EXECUTE|WITH|WHILE|OPEN|CLOSE|FETCH|DEALLOCATE|TRUNCATE|PRINT)$");
                set |= word == "SET";
                if (split)
                {
                    starts.Add(token.Index);
                    kind = word;
                    source = set = false;
                    cases = word == "CASE" ? 1 : 0;
                }
                previous = word;
            }
            starts.Add(batch.Length);
            return starts.Zip(starts.Skip(1), (start, end) => batch.Substring(start, end - start).Trim().TrimEnd(';'))
                .Where(s => s.Trim().Length > 0).ToList();
        }

        /// <summary>Functions kept from CREATE FUNCTION, inlined where called: a table-valued one as its subquery, a scalar one as its expression.</summary>
        private static string Inline(string sql, IDictionary<string, (string[] Parameters, string Body)> functions)
        {
            for (int pass = 0; pass < 10 && functions != null; pass++)
            {
                Match call = null;
                (string[] Parameters, string Body) function = default;
                foreach (var f in functions)
                {
                    call = Regex.Match(Blank(sql, true), @"(?<![\w.\]])\[?" + Regex.Escape(f.Key) + @"\]?\s*\(", Options);
                    function = f.Value;
                    if (call.Success)
                        break;
                }
                if (call == null || !call.Success)
                    break;
                int open = call.Index + call.Length - 1, close = open, depth = 0;
                string masked = Blank(sql, true);
                for (; close < masked.Length; close++)
                {
                    if (masked[close] == '(')
                        depth++;
                    else if (masked[close] == ')' && --depth == 0)
                        break;
                }
                List<string> arguments = Items(sql.Substring(open + 1, close - open - 1));
                string body = function.Body;
                for (int i = 0; i < function.Parameters.Length && i < arguments.Count; i++)
                    body = Regex.Replace(body, "@" + function.Parameters[i] + @"\b", "(" + arguments[i].Trim() + ")", Options);
                sql = sql.Substring(0, call.Index) + body + sql.Substring(close + 1);
            }
            return sql;
        }

        /// <summary>TOP n (or TOP (@p)) becomes LIMIT n at the end of its own query or subquery.</summary>
        private static string Top(string sql)
        {
            Match top;
            while ((top = Regex.Matches(Blank(sql, true), @"\bSELECT\s+(DISTINCT\s+)?(?<top>TOP\s*(\(\s*(?<n>[\w@]+)\s*\)|(?<n>\d+)))", Options).Cast<Match>().LastOrDefault()) != null)
            {
                string masked = Blank(sql, true);
                int end = top.Index, depth = 0;
                for (; end < masked.Length; end++)
                {
                    if (masked[end] == '(')
                        depth++;
                    else if (masked[end] == ')' && depth-- == 0)
                        break;
                }
                sql = sql.Substring(0, end) + "\nLIMIT " + top.Groups["n"].Value + "\n" + sql.Substring(end);
                sql = sql.Remove(top.Groups["top"].Index, top.Groups["top"].Length);
            }
            return sql;
        }

        /// <summary>[alias] = expr in a SELECT list is expr AS [alias].</summary>
        private static string AliasAssignments(string sql)
        {
            (int start, int end) = SelectList(sql);
            if (end < 0)
                return sql;
            string list = string.Join(",", Items(sql.Substring(start, end - start))
                .Select(item => Regex.Replace(item, @"^(\s*)(\[[^\]]+\]|[a-z_]\w*)\s*=(?!=)(.*?)(\s*)$", "$1$3 AS $2$4", Options | RegexOptions.Singleline)));
            return sql.Substring(0, start) + list + sql.Substring(end);
        }

        /// <summary>UPDATE target SET … FROM … [WHERE …] becomes an UPDATE … FROM of the rows the T-SQL FROM selects, matched by rowid.</summary>
        private static string UpdateFrom(string sql)
        {
            Match m = Regex.Match(Blank(sql), @"^\s*UPDATE\s+(?<target>\S+)\s+SET\s+(?<set>.*?)\s+FROM\s+(?<from>.*?)(\s+WHERE\s+(?<where>.*))?$", Options | RegexOptions.Singleline);
            if (!m.Success)
                return sql;
            Func<string, string> part = name => m.Groups[name].Success ? sql.Substring(m.Groups[name].Index, m.Groups[name].Length) : null;
            string target = part("target").Trim('[', ']'), from = part("from"), table = target, alias = target;
            Func<string, bool> keyword = word => Regex.IsMatch(word, @"^(JOIN|INNER|LEFT|RIGHT|OUTER|FULL|CROSS|ON|WHERE|AS)$", Options);
            Match aliased = Regex.Match(from, @"(?<table>[\w\[\]""#@]+)\s+(AS\s+)?\[?" + Regex.Escape(target) + @"\]?(?!\w)", Options);
            Match named = Regex.Match(from, @"(?<![\w.])\[?" + Regex.Escape(target) + @"\]?\s+(AS\s+)?(?<alias>\w+)", Options);
            if (aliased.Success && !keyword(aliased.Groups["table"].Value))
                table = aliased.Groups["table"].Value;
            else if (named.Success && !keyword(named.Groups["alias"].Value))
                alias = named.Groups["alias"].Value;
            List<string> sets = Items(part("set")), targets = new List<string>(), values = new List<string>();
            for (int i = 0; i < sets.Count; i++)
            {
                Match assignment = Regex.Match(sets[i], @"^\s*([\w\[\]]+\.)?(?<column>[\w\[\]]+)\s*=(?<value>.*)$", RegexOptions.Singleline);
                targets.Add(assignment.Groups["column"].Value + " = __from.__value" + i);
                values.Add("(" + assignment.Groups["value"].Value + ") AS __value" + i);
            }
            return "UPDATE " + table + " SET " + string.Join(", ", targets) + " FROM (SELECT " + alias + ".rowid AS __rowid, " + string.Join(", ", values)
                + " FROM " + from + (part("where") != null ? " WHERE " + part("where") : "") + ") AS __from WHERE " + table + ".rowid = __from.__rowid";
        }
    }
}
