/*
 * Routes error, debug and info messages from an API controller to the trace writer registered in
 * its configuration. Each entry is tagged with the current request and, through CallerMemberName,
 * with the calling method's name as its category.
 */
using System;
using System.Runtime.CompilerServices;
using System.Web.Http;
using System.Web.Http.Tracing;

namespace CardReader.Controller
{
    public static class ApiControllerExtensions
    {
        public static void WriteError(this ApiController apiController, Exception exception,
            [CallerMemberName] string callerMemberName = "")
        {
            // The exception object itself is passed on, so the trace writer receives it rather
            // than a formatted message.
            apiController.Configuration.Services.GetTraceWriter().Error(apiController.Request, callerMemberName,
                exception);
        }
        public static void WriteDebug(this ApiController apiController, string message, [CallerMemberName] string callerMemberName = "")
        {
            apiController.Configuration.Services.GetTraceWriter().Debug(apiController.Request, callerMemberName, message);
        }
        public static void WriteInfo(this ApiController apiController, string message, [CallerMemberName] string callerMemberName = "")
        {
            apiController.Configuration.Services.GetTraceWriter().Info(apiController.Request, callerMemberName, message);
        }
    }
}
