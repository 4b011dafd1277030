/*
 * Answers GET and POST with the crossdomain resource text as the body, and Startup maps
 * crossdomain.xml here.
 */
using System.IO;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using CardReader.Server.Properties;

namespace CardReader.Server
{
    public class CrossDomainController : ApiController
    {
        [HttpGet]
        [HttpPost]
        public HttpResponseMessage Get()
        {
            var policyContent = Encoding.ASCII.GetBytes(Resources.crossdomain);

            // The stream wraps the byte array for the response body, and StreamContent disposes it
            // with the response.
            var memoryStream = new MemoryStream(policyContent, 0, policyContent.Length);

            var responseMessage = new HttpResponseMessage
            {
                Content = new StreamContent(memoryStream)
            };

            return responseMessage;
        }
    }
}
