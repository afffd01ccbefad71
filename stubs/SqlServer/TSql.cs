// Stand-in for SQL Server: rewrites T-SQL text into SQLite's dialect, one small rule per construct the library uses.
using System.Text.RegularExpressions;

namespace SqlServer
{
    public static class TSql
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase;

        private static readonly (Regex Pattern, string Replacement)[] Rules =
        {
            // table hints
            (new Regex(@"\bWITH\s*\(\s*NOLOCK\s*\)", Options), ""),
            // schema prefix
            (new Regex(@"\[?\bdbo\]?\.", Options), ""),
            // identity key column
            (new Regex(@"\b(\w+)\s+\w+\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+(NOT\s+NULL\s+)?PRIMARY\s+KEY", Options), "$1 INTEGER PRIMARY KEY AUTOINCREMENT"),
        };

        public static string ToSqlite(string sql)
        {
            foreach ((Regex pattern, string replacement) in Rules)
                sql = pattern.Replace(sql, replacement);
            // parameters and variables bind by name without regard to case
            return Regex.Replace(sql, @"(?<!@)@\w+", m => m.Value.ToLowerInvariant());
        }
    }
}
