/*
 * Runs CardReader.Silverlight's WebApi client against the shared service, blocking on each
 * returned task. Availability is checked both against the live service and against an address
 * where nothing listens, and the remaining tests cover the reader list, setup, port search and the
 * test reader's sample data.
 */
using System;
using System.Linq;
using CardReader.Silverlight;
using Xunit;

namespace CardReader.Tests
{
    /// <summary>
    /// The Silverlight control library's WebApi against the running service.
    /// </summary>
    [Collection("Service")]
    public class WebApiTests
    {
        private readonly WebApi webApi;

        public WebApiTests(ServiceFixture service)
        {
            webApi = new WebApi(service.Host.Uri);
        }

        [Fact]
        public void ServiceAvailableFollowsTheService()
        {
            // More checks than the connection limit of two: each must give its connection back.
            for (var i = 0; i < 3; i++)
            {
                var available = webApi.ServiceAvailable();
                // Waiting with a timeout turns a request that never finishes into a failed
                // assertion instead of a test that hangs.
                Assert.True(available.Wait(TimeSpan.FromSeconds(10)) && available.Result);
            }

            // Nothing is expected to listen on port 1 of localhost, so availability must come back
            // false.
            var absent = new WebApi(new Uri("http://localhost:1/"));
            Assert.False(absent.ServiceAvailable().Result);
            // After a failure, Message must describe it instead of keeping the success text.
            Assert.NotEqual("Service Available()", absent.Message);
        }

        [Fact]
        public void GetDevices()
        {
            Assert.Contains("ZEMO VML-GK2", webApi.GetDevices().Result.Select(d => d.UniqueName));
        }

        [Fact]
        public void SetupThenGetCurrentReader()
        {
            Assert.True(webApi.Setup("Test", 1, 1).Result);
            Assert.Equal("Test", webApi.GetCurrentReader().Result);
        }

        [Fact]
        public void FindPortAutomaticallyOfTheTestReader()
        {
            Assert.Equal(0, webApi.FindPortAutomatically("Test").Result);
        }

        [Fact]
        public void GetDataGivesTheSamplePatient()
        {
            // Wait makes the setup finish before GetData reads from the service's current reader.
            webApi.Setup("Test").Wait();
            var versicherter = webApi.GetData().Result;
            Assert.False(string.IsNullOrEmpty(versicherter.Patient.Nachname));
            Assert.False(string.IsNullOrEmpty(versicherter.Kostentraeger.Kostentraegerkennung));
        }
    }
}
