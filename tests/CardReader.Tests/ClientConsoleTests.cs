/*
 * Runs the CardReader.ClientConsole entry point inside this process, with a scripted standard
 * input and captured standard output, and checks the transcript of one session. The console
 * streams are put back in the finally block even if the program throws, so later tests write to
 * the real console again.
 */
using System;
using System.IO;
using Xunit;

namespace CardReader.Tests
{
    [Collection("Service")]
    public class ClientConsoleTests
    {
        private static string RunConsole(string input)
        {
            var output = new StringWriter();
            var (oldIn, oldOut) = (Console.In, Console.Out);
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            try
            {
                // The assembly is loaded by name, so it must be resolvable from the test's output;
                // Invoke(null, null) passes no arguments to the entry point.
                System.Reflection.Assembly.Load("CardReader.ClientConsole").EntryPoint.Invoke(null, null);
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            return output.ToString();
        }

        [Fact]
        public void ConsoleRunsASessionWithTheTestReader()
        {
            var output = RunConsole("word\n99\n0\n\nexit\n");

            Assert.Contains("Offline Path:", output);
            Assert.Contains("- 10 : ZEMO VML-GK2", output);
            // Splitting on the message gives one more piece than it has occurrences, so 3 pieces
            // means the retry message appears exactly twice.
            Assert.Equal(3, output.Split(new[] { "Device not found, please retry!" }, StringSplitOptions.None).Length);
            Assert.Contains("Card reader successfully initialized.", output);
            Assert.Contains("<eGK ", output);
        }
    }
}
