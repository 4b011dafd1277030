// Stand-in for Microsoft.Owin.Hosting (see AppBuilder.cs): starts an HttpListener on the url and
// hands each request to the pipeline that the startup class's Configuration method builds.
using System;
using System.Net;
using System.Threading.Tasks;
using Owin;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            var app = new AppBuilder();
            var startup = Activator.CreateInstance<TStartup>();
            typeof(TStartup).GetMethod("Configuration", new[] { typeof(IAppBuilder) }).Invoke(startup, new object[] { app });

            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(() => Listen(listener, app));
            return listener;
        }

        private static async Task Listen(HttpListener listener, AppBuilder app)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }
                var _ = Task.Run(() => Serve(context, app));
            }
        }

        private static async Task Serve(HttpListenerContext context, AppBuilder app)
        {
            try
            {
                await app.Invoke(context);
            }
            catch (Exception)
            {
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
            }
            finally
            {
                context.Response.Close();
            }
        }
    }
}
