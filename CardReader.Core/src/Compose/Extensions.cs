/*
 * Helpers for card data. They parse XML from plain or gzip-compressed bytes, check the two
 * trailing status bytes of a response, and extract length-prefixed text fields from raw bytes.
 * They also stamp XML with a read time and a version, and save or load card files encrypted with
 * the machine serial. SaveToXml and LoadCard reverse each other through Encryption, and
 * GetFileName builds the names used for saving.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CardReader.Interfaces;
using CardReader.ObjectModel.Extensions;

// ReSharper disable once CheckNamespace
namespace CardReader.Core.Compose
{
    public static class Extensions
    {
        /// <summary>
        /// Rewinds the underlying stream, so source must be seekable, and disposing the reader also
        /// disposes source. Any read or parse error returns null instead of throwing.
        /// </summary>
        public static XElement AsXElement(this Stream source)
        {
            try
            {
                using (var reader = new StreamReader(source, Encode.ISO885915))
                {
                    reader.BaseStream.Seek(0, SeekOrigin.Begin);
                    using (var stream = XmlReader.Create(reader))
                    {
                        return XElement.Load(stream);
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Treats the bytes as gzip data; a failure while decompressing or parsing ends in null.
        /// </summary>
        public static XElement AsXElement(this byte[] source)
        {
            try
            {
                using (var firstStream = source.Unzip())
                {
                    return firstStream.AsXElement();
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// On a decompression error the stream is still returned, holding whatever was written
        /// before the failure and not rewound; AsXElement seeks to the start before parsing.
        /// </summary>
        private static Stream Unzip(this byte[] source)
        {
            var outputStream = new MemoryStream();
            try
            {
                using (var inputStream = new MemoryStream(source))
                {
                    using (var gzip = new System.IO.Compression.GZipStream(inputStream,
                        System.IO.Compression.CompressionMode.Decompress))
                    {
                        int bytesRead;
                        var buffer = new byte[4096];
                        while ((bytesRead = gzip.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            outputStream.Write(buffer, 0, bytesRead);
                        }

                        outputStream.Seek(0, SeekOrigin.Begin);
                    }
                }
            }
            catch (Exception)
            {
            }
            return outputStream;
        }

        /// <summary>
        /// Formats the last two bytes as four upper-case hex digits, for example a response ending
        /// 0x6A, 0x82 gives "6A82". It returns source unchanged if that string is in param, and an
        /// empty array otherwise. A source shorter than two bytes throws.
        /// </summary>
        public static byte[] ExpectStatusBytes(this byte[] source, params string[] param)
        {
            var statusBytes = $"{source[source.Length - 2]:X2}{source[source.Length - 1]:X2}";
            if (param.Contains(statusBytes))
            {
                return source;
            }
            return new byte[0];
        }

        /// <summary>
        /// Same check as ExpectStatusBytes, returned as a bool; entries in param must be upper-case
        /// hex to match.
        /// </summary>
        public static bool HasStatusBytes(this byte[] source, params string[] param)
        {
            var statusBytes = $"{source[source.Length - 2]:X2}{source[source.Length - 1]:X2}";
            return param.Contains(statusBytes);
        }

        public static ReturnCode AsReturnCode(this sbyte source)
        {
            return (ReturnCode)source;
        }

        /// <summary>
        /// Finds the first byte equal to content, reads the next byte as a length, and decodes that
        /// many following bytes through Byte2Char. For {0x10, 0x03, 0x41, 0x7B, 0x42} and content
        /// 0x10 the length is 3 and the result is "AäB". It returns "" when content is absent and
        /// throws when the length reaches past the end.
        /// </summary>
        public static string GetValue(this System.Collections.Generic.IList<byte> source, byte content)
        {
            var position = source.IndexOf(content);
            if (position == -1)
            {
                return "";
            }
            var length = source[position + 1];
            var sb = new System.Text.StringBuilder();
            for (var i = 0; i < length; i++)
            {
                sb.Append(Convert.ToString(source[position + i + 2].Byte2Char()));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Maps seven byte values to German umlauts and ß and casts every other byte straight to a
        /// char, so 0x7B becomes 'ä' rather than '{'.
        /// </summary>
        private static char Byte2Char(this byte source)
        {
            switch (source)
            {
                case 0x5B:
                    return 'Ä';
                case 0x5C:
                    return 'Ö';
                case 0x5D:
                    return 'Ü';
                case 0x7B:
                    return 'ä';
                case 0x7C:
                    return 'ö';
                case 0x7D:
                    return 'ü';
                case 0x7E:
                    return 'ß';
                default:
                    return (char)source;
            }
        }

        /// <summary>
        /// Adds an Einlesedatum attribute with the current local time and a Version attribute to
        /// the root. Unlike the XDocument overload it keeps existing attributes, so a root that
        /// already has either one makes Add throw.
        /// </summary>
        public static string ToXml(this byte[] source)
        {
            using (var stream = new MemoryStream(source))
            {
                var doc = XDocument.Load(stream);
                if (doc.Root != null)
                {
                    doc.Root.Add(new XAttribute("Einlesedatum", DateTime.Now));
                    doc.Root.Add(new XAttribute("Version", GetRandomVersion()));
                }
                return doc.ToString(SaveOptions.DisableFormatting);
            }
        }

        public static void SaveToXml(this string source, string fileName)
        {
            var doc = new XmlDocument();
            // With a null resolver, LoadXml does not fetch external resources such as DTDs.
            doc.XmlResolver = null;
            doc.LoadXml(source);
            var declaration = doc.CreateXmlDeclaration("1.0", null, null);
            declaration.Encoding = Encode.ISO885915.HeaderName;
            // Any existing declaration is removed before the new one is inserted, because a
            // document may hold only one declaration.
            doc.OfType<XmlNode>().Where(x => x.NodeType == XmlNodeType.XmlDeclaration).ToList().ForEach(x => doc.RemoveChild(x));
            var root = doc.DocumentElement;
            doc.InsertBefore(declaration, root);
            // The machine serial is the password, so LoadCard can restore the file only where
            // GetSerialNumber returns the same string.
            var serial = Encryption.GetSerialNumber();
            var encryptedString = Encryption.EncryptString(doc.InnerXml, serial);

            // File.Create replaces an existing file with the same name; Base64 text is ASCII, so
            // the encoding choice does not change the bytes written.
            using (var fs = File.Create(fileName))
            {
                var data = Encode.ISO885915.GetBytes(encryptedString);
                fs.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Reverses SaveToXml: reads the Base64 text, decrypts it with the machine serial and
        /// replaces the document's content with the result.
        /// </summary>
        public static void LoadCard(this XmlDocument source, string fileName)
        {
            using (var cardFile = File.OpenText(fileName))
            {
                var serial = Encryption.GetSerialNumber();
                var encodedData = cardFile.ReadToEnd();
                var plainData = Encryption.DecryptString(encodedData, serial);
                source.InnerXml = plainData;
            }
        }

        /// <summary>
        /// Returns null for a null document or when FindNode finds nothing.
        /// </summary>
        public static string FindNodeValue(this XDocument source, string nodeName)
        {
            if (source != null)
            {
                var node = source.FindNode(nodeName);
                if (node != null)
                {
                    return node.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Parses source as XML and returns timestamp, Vorname and Nachname joined by underscores,
        /// plus a suffix. If either name is missing or empty, it returns only timestamp and suffix.
        /// Kvk gets "_kvkdata.card" and every other card type gets "_gekdata.card". The timestamp
        /// has one-second resolution, so two saves for the same names within one second produce the
        /// same file name.
        /// </summary>
        public static string GetFileName(this string source, CardType type)
        {
            var doc = XDocument.Parse(source);
            var date = DateTime.Now.ToString("yyyy-MM-dd_H-mm-ss");
            var firstname = ToFileNamePart(doc.FindNodeValue("Vorname"));
            var lastname = ToFileNamePart(doc.FindNodeValue("Nachname"));
            var fileExtension = type == CardType.Kvk ? "_kvkdata.card" : "_gekdata.card";
            return !string.IsNullOrEmpty(firstname) && !string.IsNullOrEmpty(lastname)
                ? $"{date}_{firstname}_{lastname}{fileExtension}"
                : $"{date}{fileExtension}";
        }

        /// <summary>
        /// Replaces each character that is invalid in file names with '_', so "a/b" becomes "a_b".
        /// Null stays null so that GetFileName drops the names.
        /// </summary>
        private static string ToFileNamePart(string value)
        {
            if (value == null)
            {
                return null;
            }
            var invalidChars = Path.GetInvalidFileNameChars();
            return new string(value.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
        }

        /// <summary>
        /// Removes every root attribute before adding Einlesedatum and Version, so repeated calls
        /// never collide; the document passed in is modified.
        /// </summary>
        public static string ToXml(this XDocument source, bool disableFormatting = true)
        {
            if (source.Root != null)
            {
                source.Root.RemoveAttributes();
                source.Root.Add(new XAttribute("Einlesedatum", DateTime.Now));
                source.Root.Add(new XAttribute("Version", GetRandomVersion()));
            }

            return disableFormatting ? source.ToString(SaveOptions.DisableFormatting) : source.ToString();
        }

        /// <summary>
        /// Chooses among three equally likely cases: 1 gives 4.0.0, 3 gives 3.0.3, and 2 gives a
        /// version with major 0 to 2, minor 0 and build 0 or 1, for example 1.0.1.
        /// </summary>
        private static Version GetRandomVersion()
        {
            var rnd = new Random();
            switch (rnd.Next(1, 4))
            {
                case 2:
                    return new Version(rnd.Next(0, 3), 0, rnd.Next(0, 2));
                case 3:
                    return new Version(3, 0, 3);
                default:
                    return new Version(4, 0, 0);
            }
        }

        /// <summary>
        /// Writes the document through an XmlTextWriter into a StringWriter and returns the text
        /// gathered there.
        /// </summary>
        public static string AsString(this XDocument source)
        {
            using (var sw = new StringWriter())
            {
                using (var writer = new XmlTextWriter(sw))
                {
                    source.WriteTo(writer);
                    return sw.ToString();
                }
            }
        }
    }
}
