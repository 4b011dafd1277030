/*
 * Starts an OWIN self-hosted web server configured by Startup and keeps its handle until Dispose
 * stops the listener. Uri records the address it started on, and the parameterless constructor
 * picks it by process bitness through Settings.
 */
using System;
using System.Web.Http;
using System.Web.Http.Tracing;
using Gradient.DeviceService.Interfaces;
using Microsoft.Owin.Hosting;

namespace CardReader.Server
{
    public class Host : IDisposable
    {
        public Uri Uri { get; private set; }

        public ITraceManager TraceManager
        {
            // This is the same singleton that Startup installs as the Web API trace writer, so
            // subscribers here receive request traces.
            get { return Server.TraceManager.Instance; }
        }

        public Host()
        {
            Uri = Settings.GetServiceUri(Environment.Is64BitProcess);
            host = WebApp.Start<Startup>(Settings.GetServiceBaseAddress(Environment.Is64BitProcess));
        }

        public Host(string baseAddress)
        {
            Uri = new Uri(baseAddress);
            host = WebApp.Start<Startup>(baseAddress);
        }

        public Host(Uri uri)
        {
            Uri = uri;
            // OriginalString passes the address exactly as the caller wrote it.
            host = WebApp.Start<Startup>(uri.OriginalString);
        }

        private IDisposable host;

        public void Dispose()
        {
            // The null check and reset make repeated Dispose calls harmless.
            if (host != null)
            {
                host.Dispose();
            }

            host = null;
        }
    }
}
