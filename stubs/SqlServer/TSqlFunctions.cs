// Stand-in for SQL Server: T-SQL functions SQLite lacks, registered on each connection when it opens.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    internal static class TSqlFunctions
    {
        private static readonly DateTime Zero = new DateTime(1900, 1, 1);

        public static void Register(SqliteConnection connection)
        {
            connection.CreateFunction("GETDATE", () => TSql.Date(DateTime.Now));
            // Convert.ToInt32 rounds a fractional number (1.6 gives 2), whereas T-SQL's DATEADD
            // truncates it.
            connection.CreateFunction<string, object, object, string>("DATEADD", (part, number, date) => Null(number) || Null(date) ? null : TSql.Date(Add(part, System.Convert.ToInt32(number, CultureInfo.InvariantCulture), Date(date))));
            connection.CreateFunction<string, object, object, object>("DATEDIFF", (part, start, end) => Null(start) || Null(end) ? null : (object)Difference(part, Date(start), Date(end)));
            // POWER of integers is an integer, as T-SQL's POWER keeps its argument's type
            connection.CreateFunction<object, object, object>("POWER", (x, y) => Null(x) || Null(y) ? null : x is long && y is long ? (long)Math.Pow((long)x, (long)y) : (object)Math.Pow(System.Convert.ToDouble(x, CultureInfo.InvariantCulture), System.Convert.ToDouble(y, CultureInfo.InvariantCulture)));
            // T-SQL's optional third argument, the style, is not accepted here.
            connection.CreateFunction<string, object, object>("CONVERT", Convert);
        }

        private static bool Null(object value)
        {
            return value == null || value is DBNull;
        }

        /// <summary>A date argument: text, or a number of days since 1900-01-01 as T-SQL's integer dates are.</summary>
        private static DateTime Date(object value)
        {
            if (value is string text)
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            return Zero.AddDays(System.Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }

        private static string Unit(string part)
        {
            switch (part.ToLowerInvariant())
            {
                case "yy": case "yyyy": case "year": return "year";
                case "m": case "mm": case "month": return "month";
                case "d": case "dd": case "day": return "day";
                case "hh": case "hour": return "hour";
                case "mi": case "n": case "minute": return "minute";
                case "s": case "ss": case "second": return "second";
                // T-SQL also accepts quarter, week, millisecond and other dateparts, which throw
                // here.
                default: throw new NotSupportedException("Datepart " + part + " is not supported by the SQL Server stand-in.");
            }
        }

        private static DateTime Add(string part, int n, DateTime date)
        {
            string unit = Unit(part);
            return unit == "year" ? date.AddYears(n) : unit == "month" ? date.AddMonths(n) : date.AddTicks(n * Ticks(unit));
        }

        private static long Ticks(string unit)
        {
            return unit == "day" ? TimeSpan.TicksPerDay : unit == "hour" ? TimeSpan.TicksPerHour : unit == "minute" ? TimeSpan.TicksPerMinute : TimeSpan.TicksPerSecond;
        }

        /// <summary>The number of datepart boundaries crossed, as T-SQL's DATEDIFF counts.</summary>
        private static long Difference(string part, DateTime start, DateTime end)
        {
            string unit = Unit(part);
            long months = (end.Year - start.Year) * 12 + end.Month - start.Month;
            return unit == "year" ? end.Year - start.Year : unit == "month" ? months : end.Ticks / Ticks(unit) - start.Ticks / Ticks(unit);
        }

        /// <summary>CONVERT(type, x): character types truncate to their length, integer types truncate.</summary>
        private static object Convert(string type, object value)
        {
            Match character = Regex.Match(type, @"^n?(var)?char\s*(\(\s*(?<length>\d+)\s*\))?", RegexOptions.IgnoreCase);
            if (Null(value))
                return null;
            if (character.Success)
            {
                string text = System.Convert.ToString(value, CultureInfo.InvariantCulture);
                int length = character.Groups["length"].Success ? int.Parse(character.Groups["length"].Value) : 30;
                return text.Length > length ? text.Substring(0, length) : text;
            }
            if (Regex.IsMatch(type, @"^(big|small|tiny)?int$", RegexOptions.IgnoreCase))
                return System.Convert.ToInt64(Math.Truncate(System.Convert.ToDouble(value, CultureInfo.InvariantCulture)));
            // Other target types, such as datetime or decimal, return the value unconverted.
            return value;
        }
    }
}
