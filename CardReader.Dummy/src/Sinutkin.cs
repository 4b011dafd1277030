/*
 * Builds one fixed XML document of insured-person card data, once per process, and exposes it as a
 * single shared static field. Under a root element with no namespace, three sections hold personal
 * data, general insurance data, and protected data. The protected section holds a co-payment
 * status and a block of selective-contract entries. All three sections use one namespace and carry
 * CDM_VERSION 5.2.0.
 */
using System.Xml.Linq;

namespace CardReader.Dummy
{
    public class Sinutkin
    {
        /// <summary>
        /// Public, static and not read-only, so all readers share this instance. Any caller may
        /// replace it or edit its nodes for everyone else.
        /// </summary>
        public static XDocument Versichertendaten;

        /// <summary>
        /// Runs once, before the first access to the type, so readers never see the field unset.
        /// </summary>
        static Sinutkin()
        {
            // This single namespace serves every element. Any lookup in this tree has to pair it
            // with the local name, because a bare name such as Versicherter finds nothing.
            XNamespace vsd = "http://ws.gematik.de/fa/vsdm/vsd/v5.2";

            // Each section declares the default namespace with the same value as vsd, so its
            // elements are written unprefixed while the root stays in no namespace. Values are
            // plain strings, dates and codes included, and children are written in the order
            // listed.
            Versichertendaten = new XDocument(
                new XDeclaration("1.0", "utf-8", null),
                new XElement("eGK",
                    new XElement(vsd + "UC_PersoenlicheVersichertendatenXML",
                        new XAttribute("xmlns", "http://ws.gematik.de/fa/vsdm/vsd/v5.2"),
                        new XAttribute("CDM_VERSION", "5.2.0"),
                        new XElement(vsd + "Versicherter",
                            new XElement(vsd + "Versicherten_ID", "Y999999999"),
                            new XElement(vsd + "Person",
                                new XElement(vsd + "Geburtsdatum", "19630729"),
                                new XElement(vsd + "Vorname", "Veronika"),
                                new XElement(vsd + "Nachname", "Sinutkin"),
                                new XElement(vsd + "Geschlecht", "W"),
                                new XElement(vsd + "StrassenAdresse",
                                    new XElement(vsd + "Postleitzahl", "03172"),
                                    new XElement(vsd + "Ort", "Großstadt"),
                                    new XElement(vsd + "Land",
                                        new XElement(vsd + "Wohnsitzlaendercode", "D")),
                                    new XElement(vsd + "Strasse", "Kleinweg"),
                                    new XElement(vsd + "Hausnummer", "21"))))),
                    new XElement(vsd + "UC_AllgemeineVersicherungsdatenXML",
                        new XAttribute("xmlns", "http://ws.gematik.de/fa/vsdm/vsd/v5.2"),
                        new XAttribute("CDM_VERSION", "5.2.0"),
                        new XElement(vsd + "Versicherter",
                            new XElement(vsd + "Versicherungsschutz",
                                new XElement(vsd + "Beginn", "20100501"),
                                new XElement(vsd + "Kostentraeger",
                                    new XElement(vsd + "Kostentraegerkennung", "108534160"),
                                    new XElement(vsd + "Kostentraegerlaendercode", "D"),
                                    new XElement(vsd + "Name", "Audi BKK"),
                                    new XElement(vsd + "AbrechnenderKostentraeger",
                                        new XElement(vsd + "Kostentraegerkennung", "108534160"),
                                        new XElement(vsd + "Kostentraegerlaendercode", "D"),
                                        new XElement(vsd + "Name", "Audi BKK")))),
                            new XElement(vsd + "Zusatzinfos",
                                new XElement(vsd + "ZusatzinfosGKV",
                                    new XElement(vsd + "Versichertenart", "1"),
                                    new XElement(vsd + "Zusatzinfos_Abrechnung_GKV",
                                        new XElement(vsd + "WOP", "52")))))),
                    new XElement(vsd + "UC_GeschuetzteVersichertendatenXML",
                        new XAttribute("xmlns", "http://ws.gematik.de/fa/vsdm/vsd/v5.2"),
                        new XAttribute("CDM_VERSION", "5.2.0"),
                        new XElement(vsd + "Zuzahlungsstatus",
                            new XElement(vsd + "Status", "0")),
                        new XElement(vsd + "Selektivvertraege",
                            new XElement(vsd + "Aerztlich", "9"),
                            new XElement(vsd + "Zahnaerztlich", "9")))));
        }
    }
}
