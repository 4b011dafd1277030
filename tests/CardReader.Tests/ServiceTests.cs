/*
 * Checks the hosted service through plain HTTP calls of the shared fixture, parsing JSON or XML
 * answers where needed. The current reader is service-wide state that every test in the collection
 * may change, so each test that reads data first posts its own Setup; the collection runs one test
 * at a time, which keeps these setups from overlapping. Status codes are part of what is checked:
 * 202 for a setup, 204 when the offline folder holds no card.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web.Http.Tracing;
using CardReader.Core.Service;
using CardReader.Core.Model;
using Newtonsoft.Json;
using Xunit;

namespace CardReader.Tests
{
    [Collection("Service")]
    public class ServiceTests
    {
        /// <summary>
        /// Surnames of the sample patients; tests accept a read that contains any one of them.
        /// </summary>
        private static readonly string[] SamplePatients = { "Musterfrau", "Sigmuntowsk", "Sinutkin", "Testmeier" };
        private readonly ServiceFixture service;

        public ServiceTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void WelcomePageAndTestControllerAnswer()
        {
            var welcome = service.Get("/");
            Assert.Equal(HttpStatusCode.OK, welcome.StatusCode);
            Assert.Contains("<html", welcome.Content.ReadAsStringAsync().Result);
            // Web API serialises the string result as JSON, hence the quotes around it.
            Assert.Equal("\"Hello from TestController\"", service.GetString("api/Test/Get"));
        }

        [Fact]
        public void CrossDomainPoliciesAllowEveryDomain()
        {
            Assert.Contains("<domain uri=\"*\" />", service.GetString("clientaccesspolicy.xml"));
            Assert.Contains("<allow-access-from domain=\"*\" />", service.GetString("crossdomain.xml"));
        }

        [Fact]
        public void GetDevicesListsTheElevenReaders()
        {
            var devices = JsonConvert.DeserializeObject<List<DeviceData>>(service.GetString("api/cardreader/GetDevices"));
            Assert.Equal(new[] { "Test", "Offline", "CardStar COM", "CardStar USB", "Cherry G801502", "Cherry ST2000", "GT90", "HyperCom", "Omnikey", "ORGA", "ZEMO VML-GK2" },
                devices.Select(d => d.UniqueName));
        }

        [Fact]
        public void SetupKeepsTheReaderForTheNextStart()
        {
            Assert.Equal(HttpStatusCode.Accepted, service.Setup("Test"));
            Assert.Equal("Test", service.GetString("api/cardreader/GetCurrentReader"));
            // A restarted service builds its reader from CardReader.json.
            Assert.Equal("Test", new CardReaderService().GetCurrentReader());
        }

        [Fact]
        public void TestReaderGivesASamplePatient()
        {
            service.Setup("Test");
            var response = service.Get("api/cardreader/GetData");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var data = response.Content.ReadAsStringAsync().Result;
            Assert.StartsWith("<eGK ", data);
            // Contains with a predicate passes when at least one sample surname occurs in the XML.
            Assert.Contains(SamplePatients, data.Contains);
        }

        [Fact]
        public void SavedCardIsReadOnceByTheOfflineReader()
        {
            var offlinePath = service.GetString("api/cardreader/GetOfflinePath");
            // The offline folder is emptied first so that the single .card file found below is the
            // one this test saves.
            if (Directory.Exists(offlinePath))
            {
                Directory.Delete(offlinePath, true);
            }
            service.Setup("Test");
            // save=True makes the service write the card it reads into the offline folder as a
            // .card file while still answering with the data.
            var saved = service.GetString("api/cardreader/GetData?save=True&bsnr=1&lanr=2");
            var card = Assert.Single(Directory.GetFiles(offlinePath, "*.card"));

            service.Setup("Offline");
            // The offline reader gives the saved card but with this request's bsnr and lanr, 7 and
            // 8, not the 1 and 2 sent when saving.
            var read = service.GetString("api/cardreader/GetData?bsnr=7&lanr=8");
            Assert.Contains("Bsnr=\"7\"", read);
            Assert.Contains("Lanr=\"8\"", read);
            // First(saved.Contains) picks the surname that was actually saved, so the offline read
            // must carry the same patient.
            Assert.Contains(SamplePatients.First(saved.Contains), read);
            // Reading consumes the file, so a further read finds no card and answers 204 No
            // Content.
            Assert.False(File.Exists(card));
            Assert.Equal(HttpStatusCode.NoContent, service.Get("api/cardreader/GetData").StatusCode);
        }

        [Fact]
        public void ClientDescriptorDescribesThisWorkstation()
        {
            var descriptor = JsonConvert.DeserializeObject<ClientDescriptor>(service.GetString("api/cardreader/GetClientDescriptor"));
            Assert.Equal(System.Environment.MachineName, descriptor.MaschineName);
        }

        [Fact]
        public void UnknownReaderAnswersAnErrorAndTheServiceGoesOn()
        {
            // Setup's answer is not checked; what matters is that GetData then fails and the test
            // controller still answers afterwards.
            service.Setup("No such reader");
            Assert.False(service.Get("api/cardreader/GetData").IsSuccessStatusCode);
            Assert.Equal(HttpStatusCode.OK, service.Get("api/Test/Get").StatusCode);
        }

        [Fact]
        public void TraceRecordsReachTheHostsSubscribers()
        {
            var records = new List<TraceRecord>();
            // The handler is removed again so later requests of other tests do not keep filling
            // this list.
            service.Host.TraceManager.TraceOutput += records.Add;
            service.Get("api/Test/Get");
            service.Host.TraceManager.TraceOutput -= records.Add;
            // The assertion relies on the records having reached the subscriber by the time Get
            // has returned.
            Assert.Contains(records, r => r.Request.RequestUri.AbsolutePath == "/api/Test/Get");
        }
    }
}
