/*
 * Answers GET and POST with the clientaccesspolicy resource text as the body, and Startup maps
 * clientaccesspolicy.xml here.
 */
using System.IO;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using CardReader.Server.Properties;

namespace CardReader.Server
{
    public class ClientAccessPolicyController : ApiController
    {
        [HttpGet]
        [HttpPost]
        public HttpResponseMessage Get()
        {
            // Encoding.ASCII turns any non-ASCII character into '?', so the resource should stay
            // plain ASCII.
            var policyContent = Encoding.ASCII.GetBytes(Resources.clientaccesspolicy);

            var memoryStream = new MemoryStream(policyContent, 0, policyContent.Length);

            var responseMessage = new HttpResponseMessage
            {
                Content = new StreamContent(memoryStream)
            };

            return responseMessage;
        }
    }
}
