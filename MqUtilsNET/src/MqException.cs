using System;

namespace MqUtilsNET
{
    /// <summary>
    /// The utility library's exception; Wrap keeps the original as InnerException.
    /// </summary>
    public class MqException : Exception
    {
        private MqException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public static MqException Wrap(Exception exception)
        {
            return new MqException(exception.Message, exception);
        }
    }
}
