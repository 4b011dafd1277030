/*
 * Pairs a sequence of XML elements with metadata (version, read date, Zulassungsnummer, Bsnr,
 * Lanr) and converts the whole to and from one XML text. Serialize writes the metadata as
 * attributes of an eGK root, with the elements as its children. Deserialize reads the same
 * attribute names back, so the output of one is valid input for the other.
 */
namespace CardReader.ObjectModel
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Extensions;

    public class EGK
    {
        /// <summary>
        /// Stored as passed and not copied; a lazy sequence is enumerated again on each Serialize
        /// call.
        /// </summary>
        private readonly IEnumerable<XElement> xElements;

        public EGK(System.Version version, System.DateTime? einlesedatum, string zulassungsnummer, IEnumerable<XElement> xElements, string bsnr = null, string lanr = null)
        {
            Version = version;
            Einlesedatum = einlesedatum;
            Zulassungsnummer = zulassungsnummer;
            this.xElements = xElements;
            Bsnr = bsnr;
            Lanr = lanr;
        }

        public System.DateTime? Einlesedatum { get; set; }
        public string Zulassungsnummer { get; set; }
        public System.Version Version { get; set; }

        public string Bsnr { get; set; }
        public string Lanr { get; set; }
     
        public string Serialize()
        {
            // Each metadata value goes through the GetAttribute extension under its attribute
            // name. The stored elements follow as children in their given order.
            XDocument xDocument = new XDocument(new XElement("eGK", 
                                                    Version.GetAttribute("Version"),
                                                    Einlesedatum.GetAttribute("Einlesedatum"),
                                                    Zulassungsnummer.GetAttribute("Zulassungsnummer"),
                                                    Bsnr.GetAttribute("Bsnr"),
                                                    Lanr.GetAttribute("Lanr"),
                                                    xElements));
            return xDocument.ToString();
        }

        public static EGK Deserialize(string xml)
        {
            // XDocument.Parse throws on empty or malformed text, so the null return only covers a
            // missing Root.
            var root = XDocument.Parse(xml).Root;
            // ToList fixes the children at read time. Those elements still belong to the parsed
            // document, so LINQ to XML adds copies of them when Serialize places them under a new
            // root.
            if(root != null)
                return new EGK(root.GetAttributeVersion("Version"),
                               root.GetAttributeDate("Einlesedatum"),
                               root.GetAttributeString("Zulassungsnummer"),
                               root.Elements().ToList(),
                               root.GetAttributeString("Bsnr"),
                               root.GetAttributeString("Lanr"));
            return null;
        }
    }
}
