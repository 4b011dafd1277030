/*
 * Builds the display text of a trace record from its message and exception.
 */
using System;
using System.Web.Http.Tracing;

namespace CardReader.Host
{
    public static class Extensions
    {
        public static string GetMessage(this TraceRecord record)
        {
            // For example, message "Timeout" plus an exception gives "Timeout", a blank line, then
            // the exception's ToString. A blank message is dropped and only the exception is
            // shown.
            if (record.Exception != null && !string.IsNullOrWhiteSpace(record.Message))
                return string.Format("{0}{1}{1}{2}", record.Message, Environment.NewLine, record.Exception);

            if (record.Exception != null)
                return record.Exception.ToString();

            return record.Message;
        }
    }
}
