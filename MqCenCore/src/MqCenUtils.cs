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
    }
}
