/*
 * Connects Web API tracing to subscribers. The single TraceManager is installed as trace writer.
 * Each Trace call builds a record, lets the framework fill it, and then raises TraceOutput.
 */
using System;
using System.Net.Http;
using System.Web.Http.Tracing;

namespace CardReader.Server
{
    public interface ITraceManager : ITraceWriter
    {
        event Action<TraceRecord> TraceOutput;
    }

    internal class TraceManager : ITraceManager
    {
        private static TraceManager traceManager;

        public static TraceManager Instance
        {
            // The instance is created lazily on first access, and there is no locking.
            get { return traceManager ?? (traceManager = new TraceManager()); }
        }

        private TraceManager()
        {
        }

        #region ITraceWriter Members

        /// <summary>
        /// <see cref="ITraceWriter.Trace"/>
        /// </summary>
        public void Trace(HttpRequestMessage request, string category, TraceLevel level, Action<TraceRecord> traceAction)
        {
            var traceRecord = new TraceRecord(request, category, level);
            // The framework's callback fills in message and details, so it must run before
            // subscribers are notified.
            traceAction(traceRecord);
            OnTraceOutput(traceRecord);
        }

        public event Action<TraceRecord> TraceOutput;

        private void OnTraceOutput(TraceRecord record)
        {
            // With no subscribers, each record is discarded.
            if (TraceOutput != null)
            {
                TraceOutput(record);
            }
        }

        #endregion
    }
}
