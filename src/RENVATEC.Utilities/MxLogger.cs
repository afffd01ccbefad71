/*
 * Applies string.Format only when arguments are given, so plain text needs no brace escaping, then
 * prefixes the category and sends the message to Trace.TraceWarning.
 */
using System.Diagnostics;

namespace RENVATEC.Utilities
{
    /// <summary>Writes log messages by category.</summary>
    public static class MxLogger
    {
        public enum LogCategory
        {
            General
        }

        public static void LogWarning(LogCategory category, string format, params object[] args)
        {
            Trace.TraceWarning(category + ": " + (args == null || args.Length == 0 ? format : string.Format(format, args)));
        }
    }
}
