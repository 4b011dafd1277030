/*
 * Creates a host, writes each trace record it reports to the console, and keeps running until a
 * key is pressed, when leaving the using block disposes the host.
 */
using System;
using System.Web.Http.Tracing;
using CardReader.Server;

namespace CardReader.ServerConsole
{
    class Program
    {
        static void Main()
        {
            using (var host = new Host())
            {
                host.TraceManager.TraceOutput += record =>
                {
                    Console.WriteLine("{0} : {1} - {2}", record.Timestamp, record.Status, GetMessage(record));
                };

                Console.WriteLine(@"CardReader OWIN test host is running. Press any key to stop...");
                // Blocks here so the host stays alive and tracing continues until a key arrives.
                Console.ReadKey();
            }
        }

        private static string GetMessage(TraceRecord record)
        {
            // When the record carries an exception, its message is shown instead of the record's
            // own message.
            if (record.Exception != null)
            {
                return record.Exception.Message;
            }
            return record.Message;
        }
    }
}
