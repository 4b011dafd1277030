/*
 * Flat record of the values read from a KVK plus read metadata, converted to and from XML by
 * XmlSerializer with root element KVK and one child element per public property.
 */
namespace CardReader.ObjectModel
{
    using System.IO;

    using System.Xml.Serialization;

    [XmlRoot(ElementName = "KVK")]
    public class KVK
    {
        public string Kostentraegername { get; set; }

        public string Ik { get; set; }

        public string Vknr { get; set; }

        public string Versichertennummer { get; set; }

        public string Titel { get; set; }

        public string Vorname { get; set; }

        public string Nachname { get; set; }

        public string Strasse { get; set; }

        public string PLZ { get; set; }

        public string Ort { get; set; }

        public string Namenszusatz { get; set; }

        public string Status { get; set; }

        public string Statusergaenzung { get; set; }

        /// <summary>
        /// Geburtsdatum and Gueltigkeitsdatum stay text exactly as given; nothing here parses them
        /// as dates.
        /// </summary>
        public string Geburtsdatum { get; set; }

        public string Gueltigkeitsdatum { get; set; }

        public System.DateTime? Einlesedatum { get; set; }

        public string Zulassungsnummer { get; set; }

        public string Bsnr { get; set; }

        public string Lanr { get; set; }


        public string Serialize()
        {
            // XmlSerializer caches generated code for this constructor form, so a new instance per
            // call stays cheap. Writing into a StringWriter makes the XML declaration name UTF-16.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(KVK));
            using (StringWriter stringWriter = new StringWriter())
            {
                xmlSerializer.Serialize(stringWriter, this);
                return stringWriter.ToString();
            }
        }

        public static KVK Deserialize(string xml)
        {
            // Null, empty or blank input returns null instead of failing; malformed XML still
            // makes Deserialize throw InvalidOperationException.
            if (string.IsNullOrWhiteSpace(xml))
            {
                return null;
            }
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(KVK));
            using (StringReader stringReader = new StringReader(xml))
            {
                return xmlSerializer.Deserialize(stringReader) as KVK;
            }
        }
    }
}
