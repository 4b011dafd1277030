/*
 * Builds one fixed XML document of insured-person card data, once per process, and exposes it
 * through a single static field. The static constructor fills that field before the type is first
 * used. Under a root element with no namespace, the document holds three sections: personal data,
 * general insurance data and a protected co-payment status. Each section has its own namespace and
 * the same CDM_VERSION attribute.
 */
using System.Xml.Linq;

namespace CardReader.Dummy
{
    public class Sigmuntowski
    {
        /// <summary>
        /// Public, static and not read-only, so every caller shares this one tree. Any caller can
        /// replace it or edit its nodes, and later readers see the change.
        /// </summary>
        public static XDocument Versichertendaten;

        /// <summary>
        /// Runs once, before the first use of the type. If it threw, the type would stay unusable
        /// for the rest of the process.
        /// </summary>
        static Sigmuntowski()
        {
            // Each XNamespace is combined with a local name through the + operator to form
            // qualified element names. Queries must use the same namespace plus local name,
            // because a bare local name matches none of these elements.
            XNamespace persoenlich = "http://ws.gematik.de/fa/vsds/UC_PersoenlicheVersichertendatenXML/v5.1";
            XNamespace allgemein = "http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1";
            // Each section also carries an explicit xmlns attribute equal to its own XNamespace,
            // so it is written as the default namespace without prefixes. The two must stay equal,
            // since a different value clashes with the element names when the document is written.
            XNamespace geschuetzt = "http://ws.gematik.de/fa/vsds/UC_GeschuetzteVersichertendatenXML/v5.1";

            // Save and XmlWriter output include this declaration, while ToString on an XDocument
            // leaves it out. All values, dates and codes included, are plain strings that readers
            // parse themselves.
            Versichertendaten = new XDocument(
                new XDeclaration("1.0", "utf-8", null),
                new XElement("eGK",
                    new XElement(persoenlich + "UC_PersoenlicheVersichertendatenXML",
                        new XAttribute("xmlns", "http://ws.gematik.de/fa/vsds/UC_PersoenlicheVersichertendatenXML/v5.1"),
                        new XAttribute("CDM_VERSION", "5.1.0"),
                        new XElement(persoenlich + "Versicherter",
                            new XElement(persoenlich + "Versicherten_ID", "X110083868"),
                            new XElement(persoenlich + "Person",
                                new XElement(persoenlich + "Geburtsdatum", "19540702"),
                                new XElement(persoenlich + "Vorname", "Jörg-Dietrich"),
                                new XElement(persoenlich + "Nachname", "Sigmuntowskí"),
                                new XElement(persoenlich + "Geschlecht", "M"),
                                new XElement(persoenlich + "Titel", "Dr."),
                                new XElement(persoenlich + "StrassenAdresse",
                                    new XElement(persoenlich + "Postleitzahl", "22453"),
                                    new XElement(persoenlich + "Ort", "Hamburg"),
                                    new XElement(persoenlich + "Land",
                                        new XElement(persoenlich + "Wohnsitzlaendercode", "D")),
                                    new XElement(persoenlich + "Strasse", "Heselstücken"),
                                    new XElement(persoenlich + "Hausnummer", "9"))))),
                    new XElement(allgemein + "UC_AllgemeineVersicherungsdatenXML",
                        new XAttribute("xmlns", "http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1"),
                        new XAttribute("CDM_VERSION", "5.1.0"),
                        new XElement(allgemein + "Versicherter",
                            new XElement(allgemein + "Versicherungsschutz",
                                new XElement(allgemein + "Beginn", "20100301"),
                                new XElement(allgemein + "Ende", "20131231"),
                                new XElement(allgemein + "Kostentraeger",
                                    new XElement(allgemein + "Kostentraegerkennung", "999567890"),
                                    new XElement(allgemein + "Kostentraegerlaendercode", "D"),
                                    new XElement(allgemein + "Name", "gematik Musterkasse1GKV"),
                                    new XElement(allgemein + "AbrechnenderKostentraeger",
                                        new XElement(allgemein + "Kostentraegerkennung", "991534564"),
                                        new XElement(allgemein + "Name", "gematik Musterkasse1GKV")))),
                            new XElement(allgemein + "Zusatzinfos",
                                new XElement(allgemein + "ZusatzinfosGKV",
                                    new XElement(allgemein + "Rechtskreis", "1"),
                                    new XElement(allgemein + "Versichertenart", "3"),
                                    new XElement(allgemein + "Versichertenstatus_RSA", "1"),
                                    new XElement(allgemein + "Zusatzinfos_Abrechnung_GKV",
                                        new XElement(allgemein + "Kostenerstattung_ambulant", "0"),
                                        new XElement(allgemein + "Kostenerstattung_stationaer", "0"),
                                        new XElement(allgemein + "WOP", "02")))))),
                    new XElement(geschuetzt + "UC_GeschuetzteVersichertendatenXML",
                        new XAttribute("xmlns", "http://ws.gematik.de/fa/vsds/UC_GeschuetzteVersichertendatenXML/v5.1"),
                        new XAttribute("CDM_VERSION", "5.1.0"),
                        new XElement(geschuetzt + "Zuzahlungsstatus",
                            new XElement(geschuetzt + "Status", "0")))));
        }
    }
}
