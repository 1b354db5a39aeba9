/*
 * Collects validation errors: starts valid with no messages, and each WithErrors call appends a
 * message and marks the result failed for good.
 */
using System;

namespace ProxyElbetix.Entities
{
    public class ValidationResult
    {
        private bool _isOk = true;
        private string _messages = string.Empty;

        public bool IsOk
        {
            get { return _isOk; }
        }

        public string Messages
        {
            get { return _messages; }
        }

        public void WithErrors(string messages)
        {
            if (string.IsNullOrEmpty(messages))
            {
                throw new ArgumentNullException("messages");
            }

            // A newline precedes each message, so Messages begins with a line break.
            _messages += Environment.NewLine + messages;
            _isOk = false;
        }
    }
}
