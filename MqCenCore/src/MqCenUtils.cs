using System;

namespace MqCenCore
{
    public static class MqCenUtils
    {
        /// <summary>
        /// "" for null or DBNull, else the value's text.
        /// </summary>
        public static string IfNull(object value)
        {
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }

        /// <summary>
        /// True for "true" in any case or "1"; false for anything else, null included.
        /// </summary>
        public static bool IfNullBoolean(object value)
        {
            string text = IfNull(value);
            return text.Equals("true", StringComparison.OrdinalIgnoreCase) || text == "1";
        }
    }
}
