/*
 * Tests the CT-API readers end to end through the service: each test builds a Terminal on a port,
 * posts a Setup naming a reader and that port, and checks what GetData or the port search answers.
 * Both the terminal folder and the service's current reader are process-wide, so every Terminal is
 * disposed inside its test and the collection runs one test at a time. Failures come back as
 * non-standard status codes, 452 for no card and 459 for a port search that finds nothing.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using CardReader.Client;
using CardReader.Dummy;
using CardReader.ObjectModel;
using Xunit;

namespace CardReader.Tests
{
    /// <summary>
    /// The CT-API readers against the terminal stand-in, through the service.
    /// </summary>
    [Collection("Service")]
    public class TerminalTests
    {
        /// <summary>
        /// Written unchanged as EF.Version; with these bytes the service reports version 4.0.1 in
        /// the stationary test below.
        /// </summary>
        private static readonly byte[] Version = { 0x00, 0x30, 0x01, 0x00, 0x03, 0x00, 0x30, 0x01, 0x00, 0x03, 0x00, 0x40, 0x00, 0x00, 0x01 };
        /// <summary>
        /// EF.StatusVD contents for the stationary tests; the mobile test builds a longer status of
        /// its own.
        /// </summary>
        private static readonly byte[] StationaryStatus = { 0x30, 0x00 };
        private readonly ServiceFixture service;

        public TerminalTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void PortSearchFindsTheTerminalsPort()
        {
            using (new Terminal(3))
            {
                // The search answers the terminal's port, 3, as plain text.
                Assert.Equal("3", service.GetString("api/cardreader/FindPortAutomatically?uniqueName=Omnikey&readerNumber=1"));
            }
            // Once the Terminal is disposed and CTAPI_TERMINAL is cleared, the same search fails
            // with status 459.
            Assert.Equal(459, (int)service.Get("api/cardreader/FindPortAutomatically?uniqueName=Omnikey&readerNumber=1").StatusCode);
        }

        [Fact]
        public void KvkIsReadWithUmlautsAndPractice()
        {
            using (var terminal = new Terminal(3))
            {
                // Values are ASCII, so the characters {, ], ~ and | appear in place of the umlauts
                // and ß; the expected values below show that the service turns J{rg into Järg,
                // M]ller into MÜller, Stra~e into Straße and K|ln into Köln.
                terminal.InsertKvk((0x80, "AOK Nordwest"), (0x81, "1234567"), (0x82, "123456789012"), (0x85, "J{rg"), (0x87, "M]ller"), (0x89, "Stra~e 1"), (0x8B, "50667"), (0x8C, "K|ln"));
                Assert.Equal(HttpStatusCode.Accepted, service.Setup("Omnikey", 3));

                // The request's bsnr and lanr come back in the KVK as its last two fields, 11 and
                // 22.
                var kvk = KVK.Deserialize(service.GetString("api/cardreader/GetData?bsnr=11&lanr=22"));

                Assert.Equal(new[] { "AOK Nordwest", "1234567", "123456789012", "Järg", "MÜller", "Straße 1", "50667", "Köln", "11", "22" },
                    new[] { kvk.Kostentraegername, kvk.Ik, kvk.Versichertennummer, kvk.Vorname, kvk.Nachname, kvk.Strasse, kvk.PLZ, kvk.Ort, kvk.Bsnr, kvk.Lanr });
            }
        }

        [Theory]
        [InlineData(0)] // eGK 5.1
        [InlineData(2)] // eGK 5.2
        public void EgkOnAStationaryTerminalIsParsedByTheProxy(int sample)
        {
            using (var terminal = new Terminal(3))
            {
                var document = Versichertendaten.Dokumente[sample];
                terminal.InsertEgk(document, Version, StationaryStatus);
                service.Setup("Cherry ST2000", 3);

                var data = XDocument.Parse(service.GetString("api/cardreader/GetData"));
                // The version attribute comes from EF.Version, so both samples give the same
                // 4.0.1.
                Assert.Equal("4.0.1", data.Root.Attribute("Version").Value);

                // A second client, Proxy, parses the same data into a Versicherter; each field is
                // compared with the last element of that name in the sample, as Find takes it.
                var versicherter = new Proxy(service.Host.Uri).GetVersicherten().Result;
                Assert.Equal(Find(document, "Vorname"), versicherter.Patient.Vorname);
                Assert.Equal(Find(document, "Nachname"), versicherter.Patient.Nachname);
                Assert.Equal(Find(document, "Ort"), versicherter.Adresse.Wohnort);
                Assert.Equal(Find(document, "Kostentraegerkennung"), versicherter.Kostentraeger.Kostentraegerkennung);
                // A stationary terminal still holds the card after the read.
                Assert.True(terminal.HasCard);
            }
        }

        [Fact]
        public void EgkVersion301FromTheSecondRecordIsReportedAs303()
        {
            using (var terminal = new Terminal(3))
            {
                // Keeps the first five-byte record and replaces the second one; the service is
                // expected to report 3.0.3 for it.
                terminal.InsertEgk(Versichertendaten.Dokumente[0], Version.Take(5).Concat(new byte[] { 0x00, 0x30, 0x00, 0x00, 0x01 }).ToArray(), StationaryStatus);
                service.Setup("Cherry ST2000", 3);

                Assert.Equal("3.0.3", XDocument.Parse(service.GetString("api/cardreader/GetData")).Root.Attribute("Version").Value);
            }
        }

        [Fact]
        public void MobileTerminalGivesItsStoredEgkOnce()
        {
            using (var terminal = new Terminal(2, mobile: true))
            {
                // The mobile status: a fixed prefix, then tag 0x91 with eight ASCII digits that
                // the service reads as day, month and year into Einlesedatum, then tag 0x92 with
                // four characters that become Zulassungsnummer.
                var status = new byte[] { 0x00, 0x20, 0x30, 0x00, 0x91, 0x08 }.Concat(System.Text.Encoding.ASCII.GetBytes("01122026"))
                    .Concat(new byte[] { 0x92, 0x04 }).Concat(System.Text.Encoding.ASCII.GetBytes("Z123")).ToArray();
                terminal.InsertEgk(Versichertendaten.Dokumente[1], Version, status);
                service.Setup("GT90", 2);

                var root = XDocument.Parse(service.GetString("api/cardreader/GetData")).Root;

                Assert.Equal("2026-12-01T00:00:00", root.Attribute("Einlesedatum").Value);
                Assert.Equal("Z123", root.Attribute("Zulassungsnummer").Value);
                // A mobile terminal gives its stored card once: the card files are gone after the
                // read, and a second read answers 452 as an empty terminal does.
                Assert.False(terminal.HasCard);
                Assert.Equal(452, (int)service.Get("api/cardreader/GetData").StatusCode);
            }
        }

        [Fact]
        public void NoCardAnswers452()
        {
            using (new Terminal(3))
            {
                service.Setup("ORGA", 3);
                // A terminal without a card file answers 452.
                Assert.Equal(452, (int)service.Get("api/cardreader/GetData").StatusCode);
            }
        }

        [Fact]
        public void SavedKvkIsNamedAfterTheHolderAndReadBackOffline()
        {
            // The offline folder is cleared so that Assert.Single below sees only this test's
            // file.
            var offlinePath = service.GetString("api/cardreader/GetOfflinePath");
            if (Directory.Exists(offlinePath))
            {
                Directory.Delete(offlinePath, true);
            }
            using (var terminal = new Terminal(3))
            {
                terminal.InsertKvk((0x80, "BKK"), (0x85, "Anna"), (0x87, "Schmidt"));
                service.Setup("HyperCom", 3);
                // save=True stores the KVK in the offline folder; the Terminal is disposed before
                // the check, so the saved file outlives the card and its terminal.
                service.Get("api/cardreader/GetData?save=True");
            }

            Assert.EndsWith("_Anna_Schmidt_kvkdata.card", Assert.Single(Directory.GetFiles(offlinePath)));
            service.Setup("Offline");
            // The Offline reader now gives the saved KVK, which deserialises to the same surname.
            Assert.Equal("Schmidt", KVK.Deserialize(service.GetString("api/cardreader/GetData")).Nachname);
        }

        /// <summary>
        /// Takes the last element with that local name anywhere in the document; Last throws if
        /// there is none.
        /// </summary>
        private static string Find(XDocument document, string name) =>
            document.Descendants().Last(e => e.Name.LocalName == name).Value;
    }
}
