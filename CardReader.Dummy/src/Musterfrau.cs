/*
 * Builds a fixed sample XML document of insured-person data once and exposes it through a public
 * static field. The root element holds three sections: personal data, general insurance data and
 * protected data. Each section lives in its own XML namespace and carries a tns prefix declaration
 * and a CDM_VERSION attribute.
 */
using System.Xml.Linq;

namespace CardReader.Dummy
{
    /// <summary>
    /// Holds no instance state, so all use goes through the static Versichertendaten field.
    /// </summary>
    public class Musterfrau
    {
        /// <summary>
        /// Public and not readonly, so every caller shares this one instance, and a change or
        /// reassignment by one caller is seen by all others.
        /// </summary>
        public static XDocument Versichertendaten;
        /// <summary>
        /// The runtime runs this static constructor once, before the first access to
        /// Versichertendaten, so reads get the built document unless someone has reassigned the
        /// field.
        /// </summary>
        static Musterfrau()
        {
            // Elements in each section are qualified with that section's namespace, so a lookup
            // must use the same combination, such as pv + "Vorname". A bare "Vorname" does not
            // match.
            XNamespace pv = "http://ws.gematik.de/fa/vsds/UC_PersoenlicheVersichertendatenXML/v5.1";
            XNamespace av = "http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1";
            XNamespace gv = "http://ws.gematik.de/fa/vsds/UC_GeschuetzteVersichertendatenXML/v5.1";
            // The root "eGK" has no namespace. Each section's xmlns:tns attribute makes the writer
            // emit its children with the tns prefix, bound to a different URI per section. Dates
            // such as "19550912" are stored as yyyyMMdd text, not as typed values.
            Versichertendaten = new XDocument(
                new XDeclaration("1.0", "utf-8", null),
                new XElement("eGK",
                  new XElement(pv + "UC_PersoenlicheVersichertendatenXML",
                    new XAttribute(XNamespace.Xmlns + "tns", pv.NamespaceName),
                    new XAttribute("CDM_VERSION", "5.1.0"), new XElement(pv + "Versicherter",
                      new XElement(pv + "Versicherten_ID", "B123456782"),
                      new XElement(pv + "Person",
                        new XElement(pv + "Geburtsdatum", "19550912"),
                        new XElement(pv + "Vorname", "Sylvia"),
                        new XElement(pv + "Nachname", "Musterfrau"),
                        new XElement(pv + "Geschlecht", "W"),
                        new XElement(pv + "Titel", "Dr."),
                        new XElement(pv + "StrassenAdresse",
                          new XElement(pv + "Postleitzahl", "10117"),
                          new XElement(pv + "Ort", "Berlin"),
                          new XElement(pv + "Land",
                            new XElement(pv + "Wohnsitzlaendercode", "D")),
                          new XElement(pv + "Strasse", "Friedrichstraße"),
                          new XElement(pv + "Hausnummer", "136"),
                          new XElement(pv + "Anschriftenzusatz", "zweite Etage"))))),
                  new XElement(av + "UC_AllgemeineVersicherungsdatenXML",
                    new XAttribute(XNamespace.Xmlns + "tns", av.NamespaceName),
                    new XAttribute("CDM_VERSION", "5.1.0"), new XElement(av + "Versicherter",
                      new XElement(av + "Versicherungsschutz",
                        new XElement(av + "Beginn", "20070101"),
                        new XElement(av + "Kostentraeger",
                          new XElement(av + "Kostentraegerkennung", "101575519"),
                          new XElement(av + "Kostentraegerlaendercode", "D"),
                          new XElement(av + "Name", "Techniker-Krankenkasse"),
                          new XElement(av + "AbrechnenderKostentraeger",
                            new XElement(av + "Kostentraegerkennung", "105077504"),
                            new XElement(av + "Name", "Techniker-Krankenkasse Thüringen")))),
                      new XElement(av + "Zusatzinfos",
                        new XElement(av + "ZusatzinfosGKV",
                          new XElement(av + "Rechtskreis", "9"),
                          new XElement(av + "Versichertenart", "3"),
                          new XElement(av + "Versichertenstatus_RSA", "0"),
                          new XElement(av + "Zusatzinfos_Abrechnung_GKV",
                            new XElement(av + "Kostenerstattung_ambulant", "1"),
                            new XElement(av + "Kostenerstattung_stationaer", "1"),
                            new XElement(av + "WOP", "72")))))),
                  new XElement(gv + "UC_GeschuetzteVersichertendatenXML",
                    new XAttribute(XNamespace.Xmlns + "tns", gv.NamespaceName),
                    new XAttribute("CDM_VERSION", "5.1.0"), new XElement(gv + "Zuzahlungsstatus",
                      new XElement(gv + "Status", "0")),
                    new XElement(gv + "DMP_Kennzeichnung", "1")))
            );
        }
    }
}
