/*
 * Builds the OWIN pipeline. It places a welcome page at the root, then Web API, which uses the
 * custom assembly resolver and the shared TraceManager as trace writer, with three routes.
 */
using System;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using Owin;

namespace CardReader.Server
{
    public class Startup
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            // This is registered before Web API, so the welcome page answers requests to the root
            // path.
            appBuilder.UseWelcomePage("/");

            var configuration = new HttpConfiguration();

            configuration.Services.Replace(typeof(IAssembliesResolver), new CardReaderAssemblyResolver());
            var traceManager = TraceManager.Instance;
            configuration.Services.Replace(typeof(System.Web.Http.Tracing.ITraceWriter), traceManager);


            // The fixed routes for the two policy file names are mapped before the general API
            // route, and each one sends its file name to a fixed controller.
            configuration.Routes.MapHttpRoute(
                "clientaccesspolicy",
                "clientaccesspolicy.xml",
                new {controller = "ClientAccessPolicy"});

            configuration.Routes.MapHttpRoute(
                name: "CrossDomain",
                routeTemplate: "crossdomain.xml",
                defaults: new { controller = "CrossDomain" }
               );

            // Both controller and action come from the URL. For example, api/Test/Get reaches
            // TestController.Get with no id.
            configuration.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{action}/{id}",
                defaults: new {id = RouteParameter.Optional}
                );

            appBuilder.UseWebApi(configuration);
        }
    }
}
