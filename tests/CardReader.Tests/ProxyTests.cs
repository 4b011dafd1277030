/*
 * Drives CardReader.Client's Proxy against the shared service fixture, blocking on each returned
 * task's Result. The reader set up by one test stays current for the next, since the service holds
 * it, so tests that read card data set up the reader themselves first; the collection runs its
 * tests one at a time.
 */
using System.Linq;
using CardReader.Client;
using Xunit;

namespace CardReader.Tests
{
    [Collection("Service")]
    public class ProxyTests
    {
        private readonly ServiceFixture service;
        private readonly Proxy proxy;

        public ProxyTests(ServiceFixture service)
        {
            this.service = service;
            proxy = new Proxy(service.Host.Uri);
        }

        [Fact]
        public void CheckAccessAnswersNullWhenTheServiceAnswers()
        {
            // The same call gives null when the service answers and a non-null value when nothing
            // listens on port 1 of localhost.
            Assert.Null(proxy.CheckAccess().Result);
            Assert.NotNull(new Proxy(new System.Uri("http://localhost:1/")).CheckAccess().Result);
        }

        [Fact]
        public void GetOfflinePath()
        {
            Assert.EndsWith("OfflinePath", proxy.GetOfflinePath().Result);
        }

        [Fact]
        public void SetupThenGetCurrentReader()
        {
            Assert.True(proxy.Setup("Offline", 1, 1).Result);
            Assert.Equal("Offline", proxy.GetCurrentReader().Result);
        }

        [Fact]
        public void GetClientDescriptor()
        {
            Assert.Equal(System.Environment.UserName, proxy.GetClientDescriptor().Result.UserName);
        }

        [Fact]
        public void GetDevices()
        {
            // Eleven matches the reader list that ServiceTests checks by name.
            Assert.Equal(11, proxy.GetDevices().Result.Count());
        }

        [Fact]
        public void FindPortAutomaticallyOfTheTestReader()
        {
            Assert.Equal(0, proxy.FindPortAutomatically("Test").Result);
        }

        [Fact]
        public void GetDataAndGetVersichertenOfTheTestReader()
        {
            // Wait makes the setup finish before GetData reads from the service's current reader.
            proxy.Setup("Test").Wait();
            Assert.StartsWith("<eGK ", proxy.GetData().Result);

            var versicherter = proxy.GetVersicherten().Result;
            Assert.False(string.IsNullOrEmpty(versicherter.Patient.Nachname));
            Assert.False(string.IsNullOrEmpty(versicherter.Adresse.Wohnort));
            Assert.False(string.IsNullOrEmpty(versicherter.Kostentraeger.Kostentraegername));
        }
    }
}
