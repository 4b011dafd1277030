// Stand-in for the OWIN packages (Owin, Microsoft.Owin.*), which are not served here. It holds only
// the members that CardReader.Server calls: IAppBuilder, WebApp.Start<TStartup>(url) and the
// UseWelcomePage and UseWebApi extensions. Requests arrive through System.Net.HttpListener and pass
// through the registered handlers in order; Web API's HttpServer does the real work.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Owin
{
    /// <summary>
    /// A request handler: it answers the request, or calls the next handler.
    /// </summary>
    public delegate Task Middleware(HttpListenerContext context, Func<Task> next);

    public interface IAppBuilder
    {
        IAppBuilder Use(Middleware middleware);
    }

    internal class AppBuilder : IAppBuilder
    {
        private readonly List<Middleware> handlers = new List<Middleware>();

        public IAppBuilder Use(Middleware middleware)
        {
            handlers.Add(middleware);
            return this;
        }

        public Task Invoke(HttpListenerContext context, int index = 0)
        {
            if (index == handlers.Count)
            {
                context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                return Task.FromResult(0);
            }
            return handlers[index](context, () => Invoke(context, index + 1));
        }
    }
}
