using System;
using System.IO;
using System.Net;
using System.Net.Http;
using CardReader.Server;
using Xunit;

namespace CardReader.Tests
{
    /// <summary>
    /// Starts the service once, from a working directory other than the output folder,
    /// with the user's application data in a folder of its own.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        public Host Host { get; }
        public HttpClient Client { get; }

        public ServiceFixture()
        {
            var appData = Path.Combine(Path.GetTempPath(), "CardReader.Tests." + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            Environment.CurrentDirectory = Path.GetTempPath();

            // The service's own address, where CardReader.ClientConsole finds it.
            Host = new Host();
            Client = new HttpClient { BaseAddress = Host.Uri };
            // Web API finds its controllers in the assemblies loaded at its first request; it runs
            // before the tests load CardReader.Silverlight, whose WPF references Mono lacks.
            Get("api/Test/Get");
        }

        public HttpResponseMessage Get(string path) => Client.GetAsync(path).Result;

        public string GetString(string path) => Get(path).Content.ReadAsStringAsync().Result;

        public HttpStatusCode Setup(string uniqueName, ushort port = 1) =>
            Client.PostAsync($"api/cardreader/Setup?uniqueName={uniqueName}&readerNumber=1&readerPortNumber={port}", new StringContent("")).Result.StatusCode;

        public void Dispose()
        {
            Client.Dispose();
            Host.Dispose();
        }
    }

    [CollectionDefinition("Service", DisableParallelization = true)]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
