/*
 * Times a block of code, typically inside a using statement. Construction starts a stopwatch and
 * records the caller's member name, file path and line number. Dispose passes the elapsed time and
 * those caller values to a callback. The parameterless constructor uses a private static method
 * with an empty body as that callback.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace CardReader.Common{
    public class ActionStopwatch : IDisposable{
        private readonly Action<TimeSpan, string, string, int> action;
        private readonly Stopwatch watch;
        private readonly string callerMemberName;
        private readonly string sourceFilePath;
        private readonly int sourceLineNumber;

        /// <summary>
        /// The compiler fills in the three caller parameters at the call site when they are left
        /// out. They identify where the timed scope was opened.
        /// </summary>
        public ActionStopwatch(Action<TimeSpan, string, string, int> action, [CallerMemberName] string callerMemberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0){
            watch = Stopwatch.StartNew();
            this.action = action;
            this.callerMemberName = callerMemberName;
            this.sourceFilePath = sourceFilePath;
            this.sourceLineNumber = sourceLineNumber;
        }

        public ActionStopwatch([CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0){
            watch = Stopwatch.StartNew();
            // A method group converts to the delegate, so this constructor never needs a callback
            // argument.
            action = Action;
            callerMemberName = memberName;
            this.sourceFilePath = sourceFilePath;
            this.sourceLineNumber = sourceLineNumber;
        }

        private static void Action(TimeSpan span, string callerMemberName, string sourceFilePath = null, int sourceLineNumber = 0){
        }

        /// <summary>
        /// The stopwatch is never stopped, so each extra Dispose call invokes the callback again
        /// with a larger elapsed time.
        /// </summary>
        public void Dispose(){
            action.Invoke(watch.Elapsed, callerMemberName, sourceFilePath, sourceLineNumber);
        }
    }
}
