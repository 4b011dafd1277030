// Stand-in for the extension methods of Microsoft.Owin.Diagnostics and Microsoft.AspNet.WebApi.Owin
// (see AppBuilder.cs).
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Web.Http;

namespace Owin
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Answers a request for exactly the given path with a welcome page.
        /// </summary>
        public static IAppBuilder UseWelcomePage(this IAppBuilder app, string path)
        {
            return app.Use(async (context, next) =>
            {
                if (context.Request.Url.AbsolutePath != path)
                {
                    await next();
                    return;
                }
                // The page here is a short fixed text; the Microsoft.Owin.Diagnostics welcome page
                // renders a fuller, styled page.
                var page = Encoding.UTF8.GetBytes("<!DOCTYPE html><html><head><title>Welcome</title></head><body><h1>Welcome</h1><p>The service is running.</p></body></html>");
                context.Response.ContentType = "text/html; charset=utf-8";
                await context.Response.OutputStream.WriteAsync(page, 0, page.Length);
            });
        }

        /// <summary>
        /// Hands each request to Web API with the given configuration.
        /// </summary>
        public static IAppBuilder UseWebApi(this IAppBuilder app, HttpConfiguration configuration)
        {
            var invoker = new HttpMessageInvoker(new HttpServer(configuration));
            return app.Use(async (context, next) =>
            {
                var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url)
                {
                    Content = new StreamContent(context.Request.InputStream)
                };
                foreach (var name in context.Request.Headers.AllKeys)
                {
                    var values = context.Request.Headers.GetValues(name);
                    if (!request.Headers.TryAddWithoutValidation(name, values))
                    {
                        request.Content.Headers.TryAddWithoutValidation(name, values);
                    }
                }

                // CancellationToken.None means a client that disconnects does not cancel the Web
                // API call in this stub, unlike the OWIN Web API adapter, which passes the
                // request's cancellation token.
                using (var response = await invoker.SendAsync(request, CancellationToken.None))
                {
                    context.Response.StatusCode = (int)response.StatusCode;
                    foreach (var header in response.Headers.Where(h => h.Key != "Transfer-Encoding"))
                    {
                        context.Response.Headers.Add(header.Key, string.Join(",", header.Value));
                    }
                    if (response.Content == null)
                    {
                        return;
                    }
                    var body = await response.Content.ReadAsByteArrayAsync();
                    foreach (var header in response.Content.Headers.Where(h => h.Key != "Content-Length"))
                    {
                        context.Response.Headers.Add(header.Key, string.Join(",", header.Value));
                    }
                    context.Response.ContentLength64 = body.Length;
                    await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
                }
            });
        }
    }
}
