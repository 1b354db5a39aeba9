using System;

namespace MqUtilsNET
{
    /// <summary>
    /// The event log: each entry is one line on standard error with the time, ERROR or INFO, and
    /// the text.
    /// </summary>
    public static class MqEventLog
    {
        public enum EventLogLevel
        {
            NEWLINE_BEFORE_AFTER, Verbose
        }

        public static void LogError(string message)
        {
            Write("ERROR", message);
        }

        /// <summary>
        /// A null exception, such as a missing InnerException, writes nothing.
        /// </summary>
        public static void LogError(Exception exception)
        {
            if (exception != null)
            {
                Write("ERROR", exception.ToString());
            }
        }

        public static void LogInformation(string message)
        {
            Write("INFO", message);
        }

        /// <summary>
        /// NEWLINE_BEFORE_AFTER sets the entry off with a blank line before and after it.
        /// </summary>
        public static void LogInformation(string message, EventLogLevel level)
        {
            if (level == EventLogLevel.NEWLINE_BEFORE_AFTER)
            {
                Console.Error.WriteLine();
                Write("INFO", message);
                Console.Error.WriteLine();
            }
            else
            {
                Write("INFO", message);
            }
        }

        private static void Write(string kind, string message)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + kind + " " + message);
        }
    }
}
