/*
 * Builds, in a fresh temp folder, the files that describe a CT-API card terminal and the card in
 * it, and points the process-wide CTAPI_TERMINAL variable at that folder. A test creates one in a
 * using block, inserts a KVK or an eGK as raw files, then sets up a reader on the same port;
 * Dispose clears the variable and deletes the folder with any card still in it. A second Terminal
 * created meanwhile would redirect the variable to its own folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace CardReader.Tests
{
    /// <summary>
    /// A folder that describes the CT-API stand-in's terminal (stubs/ctapi) and the card in it,
    /// named by CTAPI_TERMINAL for the service running in this process.
    /// </summary>
    public sealed class Terminal : IDisposable
    {
        private static readonly Encoding Iso885915 = Encoding.GetEncoding("ISO-8859-15");
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "terminal." + Guid.NewGuid().ToString("N"));

        public Terminal(ushort port, bool mobile = false)
        {
            Directory.CreateDirectory(Folder);
            // The port number is written as decimal text, for example "3".
            File.WriteAllText(Path.Combine(Folder, "port"), port.ToString());
            if (mobile)
            {
                // An empty marker file; its presence alone marks the terminal as mobile.
                File.WriteAllText(Path.Combine(Folder, "mobile"), "");
            }
            Environment.SetEnvironmentVariable("CTAPI_TERMINAL", Folder);
        }

        /// <summary>
        /// The KVK file or any EF.* file counts as a card; the port and mobile files do not.
        /// </summary>
        public bool HasCard => Directory.GetFiles(Folder, "*").Any(f => Path.GetFileName(f) == "KVK" || Path.GetFileName(f).StartsWith("EF."));

        /// <summary>
        /// A KVK's memory: the 0x60 template holding each field as tag, length and value.
        /// </summary>
        public void InsertKvk(params (byte Tag, string Value)[] fields)
        {
            // Each field becomes its tag, one length byte and its ASCII bytes, so (0x85, "Anna")
            // gives 85 04 41 6E 6E 61; a value over 255 characters would wrap its length byte.
            var body = fields.SelectMany(f => new[] { f.Tag, (byte)f.Value.Length }.Concat(Encoding.ASCII.GetBytes(f.Value))).ToArray();
            // The template length is a single byte too, so all fields together must stay under 256
            // bytes; the bytes 8E 01 00 follow the template.
            Write("KVK", new byte[] { 0x60, (byte)body.Length }.Concat(body).Concat(new byte[] { 0x8E, 0x01, 0x00 }));
        }

        /// <summary>
        /// An eGK holding the three sections of a sample document, gzipped as the card stores them.
        /// </summary>
        public void InsertEgk(XDocument document, byte[] version, byte[] status)
        {
            var sections = document.Root.Elements().ToDictionary(e => e.Name.LocalName, Zip);
            var pd = sections["UC_PersoenlicheVersichertendatenXML"];
            var vd = sections["UC_AllgemeineVersicherungsdatenXML"];
            var gvd = sections["UC_GeschuetzteVersichertendatenXML"];

            // EF.PD begins with a two-byte big-endian length that counts itself plus the zipped
            // data, so 100 zipped bytes give 00 66, followed by 300 zero bytes of padding.
            Write("EF.PD", BigEndian(pd.Length + 2).Concat(pd).Concat(new byte[300]));
            // EF.VD begins with four two-byte offsets: start and end of the VD section, then start
            // and end of the GVD section. The header takes 8 bytes, so VD starts at 8; with a
            // 50-byte VD, GVD runs from 58 to 58 plus its own length.
            var vdStart = 8;
            var gvdStart = vdStart + vd.Length;
            Write("EF.VD", BigEndian(vdStart).Concat(BigEndian(gvdStart)).Concat(BigEndian(gvdStart)).Concat(BigEndian(gvdStart + gvd.Length))
                .Concat(vd).Concat(gvd).Concat(new byte[300]));
            Write("EF.Version", version);
            Write("EF.StatusVD", status);
        }

        private static byte[] Zip(XElement element)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    // Text is encoded as ISO-8859-15 before zipping, so umlauts in the sample end
                    // up as single bytes on the card.
                    var bytes = Iso885915.GetBytes(element.ToString());
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return output.ToArray();
            }
        }

        /// <summary>
        /// Only the low 16 bits are kept, high byte first: 300 gives 01 2C.
        /// </summary>
        private static IEnumerable<byte> BigEndian(int value) => new[] { (byte)(value >> 8), (byte)value };

        private void Write(string name, IEnumerable<byte> bytes) => File.WriteAllBytes(Path.Combine(Folder, name), bytes.ToArray());

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("CTAPI_TERMINAL", null);
            Directory.Delete(Folder, true);
        }
    }
}
