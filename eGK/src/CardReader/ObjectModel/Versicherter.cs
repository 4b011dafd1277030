/*
 * Bundles the patient, address and payer of one insured person behind interfaces and builds them
 * from card XML. Deserialize checks the root element: a KVK root takes the KVK path and returns at
 * once. Otherwise the same document is tried as eGK v5.1 and then as v5.2, and for either eGK
 * version the root attributes supply the read date, the Zulassungsnummer and a card type derived
 * from the Version attribute.
 */
using System;
using System.Xml.Linq;
using CardReader.Interfaces;
using CardReader.ObjectModel.Extensions;
using eGK.V5_1.ObjectModel;
using eGK.V5_2.ObjectModel;

namespace CardReader.ObjectModel
{
    public class Versicherter : Interfaces.IVersicherter
    {
        # region Interface

        public Versicherter()
        {
            // The default constructor creates empty parts so the three properties are never null
            // on a fresh instance.
            Patient = new Patient();
            Kostentraeger = new Kostentraeger();
            Adresse = new Adresse();
        }

        /// <summary>
        /// Ctor: KVK
        /// </summary>
        /// <param name="kvk"></param>
        public Versicherter(KVK kvk)
        {
            Adresse = new Adresse(kvk);
            Kostentraeger = new Kostentraeger(kvk);
            Patient = new Patient(kvk);
            // These setters run after the Kostentraeger constructor. Kartentyp null here replaces
            // the 0 that the constructor assigned.
            Kostentraeger.Einlesedatum = kvk.Einlesedatum;
            Kostentraeger.Zulassungsnummer = kvk.Zulassungsnummer;
            Kostentraeger.Kartentyp = null;
        }

        public Versicherter(eGK.V5_1.ObjectModel.UC_AllgemeineVersicherungsdatenXML avd, eGK.V5_1.ObjectModel.UC_GeschuetzteVersichertendatenXML gvd, eGK.V5_1.ObjectModel.UC_PersoenlicheVersichertendatenXML pvd) // eGK v5.1.x
        {
            Adresse = new Adresse(pvd);
            Kostentraeger = new Kostentraeger(avd, gvd, pvd);
            Patient = new Patient(avd, gvd, pvd);
        }

        public Versicherter(eGK.V5_2.ObjectModel.UC_AllgemeineVersicherungsdatenXML avd, eGK.V5_2.ObjectModel.UC_GeschuetzteVersichertendatenXML gvd, eGK.V5_2.ObjectModel.UC_PersoenlicheVersichertendatenXML pvd) // eGK v5.2.x
        {
            Adresse = new Adresse(pvd);
            Kostentraeger = new Kostentraeger(avd, gvd, pvd);
            Patient = new Patient(avd, gvd, pvd);
        }

        public Interfaces.IPatient Patient { get; set; }

        public Interfaces.IAdresse Adresse { get; set; }

        public Interfaces.IKostentraeger Kostentraeger { get; set; }

        # endregion Interface

        # region Deserialize

        public static Versicherter Deserialize(string xml)
        {
            Versicherter versicherter = null;

            var doc = XDocument.Parse(xml);
            if (doc.Root != null && doc.Root.Name == "KVK")
            {
                // KVK
                var kvk = KVK.Deserialize(xml);
                // This path returns early, so the root attributes below are never read for KVK and
                // Kartentyp stays null.
                return new Versicherter(kvk);
            }
            else
            {
                // v5.1 is tried first, and the v5.2 deserializers run only if the v5.1 personal
                // data comes back null.
                var pvd51 = eGK.V5_1.ObjectModel.UC_PersoenlicheVersichertendatenXML.Deserialize(doc);
                if (pvd51 != null)
                {
                    // eGK v5.1
                    var gvd51 = eGK.V5_1.ObjectModel.UC_GeschuetzteVersichertendatenXML.Deserialize(doc);
                    var avd51 = eGK.V5_1.ObjectModel.UC_AllgemeineVersicherungsdatenXML.Deserialize(doc);
                    versicherter = new Versicherter(avd51, gvd51, pvd51);
                    // The values 1 and 3 are provisional, because Kartentyp is reassigned from the
                    // Version attribute below.
                    versicherter.Kostentraeger.Kartentyp = 1;
                }
                else
                {
                    // eGK v5.2
                    var pvd52 = eGK.V5_2.ObjectModel.UC_PersoenlicheVersichertendatenXML.Deserialize(doc);
                    if (pvd52 != null)
                    {
                        var gvd52 = eGK.V5_2.ObjectModel.UC_GeschuetzteVersichertendatenXML.Deserialize(doc);
                        var avd52 = eGK.V5_2.ObjectModel.UC_AllgemeineVersicherungsdatenXML.Deserialize(doc);
                        versicherter = new Versicherter(avd52, gvd52, pvd52);
                        versicherter.Kostentraeger.Kartentyp = 3;
                    }
                }
            }

            // The result is null when neither eGK version could be read.
            if (versicherter == null) return null;

            // A missing attribute gives null, but a present one must parse with the current
            // culture or DateTime.Parse throws.
            versicherter.Kostentraeger.Einlesedatum = doc.Root.Attribute("Einlesedatum") != null ? DateTime.Parse(doc.Root.Attribute("Einlesedatum").Value) : new DateTime?();
            versicherter.Kostentraeger.Zulassungsnummer = doc.Root.Attribute("Zulassungsnummer")?.Value;
            var version = doc.Root.Attribute("Version") != null ? Version.Parse(doc.Root.Attribute("Version").Value) : null;
            try
            {
                // If deriving the card type from the version throws, Kartentyp falls back to 1,
                // which also replaces the provisional 3 for v5.2 cards.
                versicherter.Kostentraeger.Kartentyp = version.GetCardGeneration();
            }
            catch (Exception)
            {
                versicherter.Kostentraeger.Kartentyp = 1;
            }
            return versicherter;
        }

        # endregion Deserialize
    }
}
