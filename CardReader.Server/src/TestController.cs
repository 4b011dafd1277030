/*
 * Answers GET with a fixed greeting, which shows that routing through the API route works.
 */
using System.Linq;
using System.Net.Http;
using System.Web.Http;

namespace CardReader.Server
{
    public class TestController : ApiController
    {
        [HttpGet]
        public string Get()
        {
            return "Hello from TestController";
        }
    }
}
