/*
 * Holds one fixed set of card data as a static LINQ to XML document, built once when the class is
 * first used and kept as a single instance for all code that reads the field. The root element has
 * no namespace and wraps three sections in this order: personal data, general insurance data and
 * protected data. Each section has its own namespace constant, which it declares as its default
 * namespace through an xmlns attribute. Each section also carries a CDM_VERSION attribute, and its
 * child elements reuse the same namespace, so that queries by namespaced name find them. All
 * values are stored as plain strings.
 */
using System.Xml.Linq;

namespace CardReader.Dummy
{
    /// <summary>
    /// Has no instance state; only the static document matters, and callers read it through the
    /// type name, as the array in Versichertendaten does.
    /// </summary>
    public class Testmeier
    {
        /// <summary>
        /// Namespace of the personal section. It is used both for that section's xmlns attribute
        /// and for every element name inside it, so changing it here moves the whole section at
        /// once. Callers must combine it with a local name such as Vorname to find that element.
        /// </summary>
        private const string http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51 = "http://ws.gematik.de/fa/vsds/UC_PersoenlicheVersichertendatenXML/v5.1";
        /// <summary>
        /// Namespace of the general insurance section, used for its xmlns attribute and every
        /// element inside it. A lookup with this namespace finds the insurance elements. The local
        /// name Versicherter also appears in the personal section, but there it forms a different
        /// XName and will not match such a lookup.
        /// </summary>
        private const string http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51 = "http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1";
        /// <summary>
        /// Namespace of the protected section, used for its xmlns attribute and every element
        /// inside it. This section holds only the Zuzahlungsstatus block with its two children.
        /// </summary>
        private const string http_ws_gematik_de_fa_vsds_UC_GeschuetzteVersichertendatenXML_v51 = "http://ws.gematik.de/fa/vsds/UC_GeschuetzteVersichertendatenXML/v5.1";

        /// <summary>
        /// Built by one nested constructor expression in the static initializer, so the tree exists
        /// before the field is first read. The field is public and not readonly, and XDocument is
        /// mutable, so reassigning it or editing its nodes changes the data for every later caller
        /// in the process. An xmlns attribute whose value equals the element's own namespace makes
        /// that namespace the default on output, so the children serialize without prefixes. If the
        /// two ever differ, writing fails because the default namespace would be redefined.
        /// Numeric-looking values stay strings; for example, the house number is "1", not an
        /// integer.
        /// </summary>
        public static XDocument Versichertendaten = new XDocument(
            new XDeclaration("1.0", "utf-8", null),
            // The "patient own data"
            new XElement(XName.Get("eGK"),
                new XElement(XName.Get("UC_PersoenlicheVersichertendatenXML", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51),
                    new XAttribute(XName.Get("xmlns"), http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51),
                    new XAttribute(XName.Get("CDM_VERSION"), "5.1.0"),
                    new XElement(XName.Get("Versicherter", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51),
                        new XElement(XName.Get("Versicherten_ID", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), "T685235554"),
                        new XElement(XName.Get("Person", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51),
                            new XElement(XName.Get("Geburtsdatum", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), "19800521"),
                            new XElement(XName.Get("Vorname", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), "Testmichael"),
                            new XElement(XName.Get("Nachname", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), "Testmeier"),
                            new XElement(XName.Get("Geschlecht", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), "M"),
                            new XElement(XName.Get("Vorsatzwort", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), "von und zu der"),
                            new XElement(XName.Get("Titel", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), "Prof. Dr. Dr."),
                            new XElement(XName.Get("StrassenAdresse", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51),
                                new XElement(XName.Get("Postleitzahl", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), "20354"),
                                new XElement(XName.Get("Ort", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), "Hamburg"),
                                new XElement(XName.Get("Land", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), new XElement(XName.Get("Wohnsitzlaendercode", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), "D")),
                                new XElement(XName.Get("Strasse", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), "Teststraße"),
                                new XElement(XName.Get("Hausnummer", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), "1"),
                                new XElement(XName.Get("Anschriftenzusatz", http_ws_gematik_de_fa_vsds_UC_PersoenlicheVersichertendatenXML_v51), "eGK-Test")
                            )
                        )
                    )
                ),
                // Versicherten-Daten
                new XElement(XName.Get("UC_AllgemeineVersicherungsdatenXML", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51),
                    new XAttribute(XName.Get("xmlns"), http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51),
                    new XAttribute(XName.Get("CDM_VERSION"), "5.1.0"),
                    new XElement(XName.Get("Versicherter", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51),
                        new XElement(XName.Get("Versicherungsschutz", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), // VersicherungsSchutz
                            new XElement(XName.Get("Beginn", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), "20110705"), // BeginnDatum
                            new XElement(XName.Get("Kostentraeger", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), // AktuelleKrankenkasse
                                new XElement(XName.Get("Kostentraegerkennung", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), "102171012"), // Kassen-IK
                                new XElement(XName.Get("Kostentraegerlaendercode", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), "D"),
                                new XElement(XName.Get("Name", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), "KKH-Allianz"),
                                new XElement(XName.Get("AbrechnenderKostentraeger", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), // AbrechnendeKrankenkasse
                                    new XElement(XName.Get("Kostentraegerkennung", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), "101575508"),
                                    new XElement(XName.Get("Name", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), "KKH-Allianz")
                                )
                            )
                        ),
                        new XElement(XName.Get("Zusatzinfos", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51),
                            new XElement(XName.Get("ZusatzinfosGKV", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51),
                                new XElement(XName.Get("Rechtskreis", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), "1"),
                                new XElement(XName.Get("Versichertenart", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), "1"),
                                new XElement(XName.Get("Versichertenstatus_RSA", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), "0"),
                                new XElement(XName.Get("Zusatzinfos_Abrechnung_GKV", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51),
                                    new XElement(XName.Get("Kostenerstattung_ambulant", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), "0"),
                                    new XElement(XName.Get("Kostenerstattung_stationaer", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), "0"),
                                    new XElement(XName.Get("WOP", http_ws_gematik_de_fa_vsds_UC_AllgemeineVersicherungsdatenXML_v51), "02")
                                )
                            )
                        )
                    )
                ),
                // Protected insurance data
                new XElement(XName.Get("UC_GeschuetzteVersichertendatenXML", http_ws_gematik_de_fa_vsds_UC_GeschuetzteVersichertendatenXML_v51),
                    new XAttribute(XName.Get("xmlns"), http_ws_gematik_de_fa_vsds_UC_GeschuetzteVersichertendatenXML_v51),
                    new XAttribute(XName.Get("CDM_VERSION"), "5.1.0"),
                    new XElement(XName.Get("Zuzahlungsstatus", http_ws_gematik_de_fa_vsds_UC_GeschuetzteVersichertendatenXML_v51), // Zuzahlung
                        new XElement(XName.Get("Status", http_ws_gematik_de_fa_vsds_UC_GeschuetzteVersichertendatenXML_v51), "1"),
                        new XElement(XName.Get("Gueltig_bis", http_ws_gematik_de_fa_vsds_UC_GeschuetzteVersichertendatenXML_v51), "20121231")
                    )
                )
            )
        );
    }

}
