/*
 * Holds the payer and insurance-coverage data of one insured person and fills it from one of three
 * card sources: a KVK record, or the three eGK v5.1 or v5.2 data sets. Each constructor maps its
 * source straight into the backing fields, mostly without going through the setters. The public
 * setters raise PropertyChanged only when the value changes, except KtabId, which raises on every
 * assignment. Versicherter builds this object first and afterwards sets Einlesedatum,
 * Zulassungsnummer and Kartentyp through the setters. ErmittleEinlesedatum turns a read-date
 * string into a DateTime and falls back to the current time.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using CardReader.ObjectModel.Extensions;
using eGK.V5_1.ObjectModel;
using eGK.V5_2.ObjectModel;

namespace CardReader.ObjectModel
{
    public class Kostentraeger : INotifyPropertyChanged, Interfaces.IKostentraeger
    {
        # region Interface

        public const string PrivaterKostentraeger = "000000000";

        /// <summary>
        /// All fields stay null, which gives the empty payer used by the parameterless Versicherter
        /// constructor.
        /// </summary>
        public Kostentraeger()
        {
        }

        /// <summary>
        /// Ctor: KVK
        /// </summary>
        /// <param name="kvk"></param>
        public Kostentraeger(KVK kvk)
        {
            // Status: Zusatzschlüssel -> Besondere Personengruppe
            switch (kvk.Statusergaenzung)
            {
                // Only the digit suffixes 4, 6, 7 and 8 become a group number. Any other value,
                // including null, leaves the group null.
                case "4":
                    besonderePersonengruppe = 4;
                    break;
                case "6":
                    besonderePersonengruppe = 6;
                    break;
                case "7":
                    besonderePersonengruppe = 7;
                    break;
                case "8":
                    besonderePersonengruppe = 8;
                    break;
                default:
                    besonderePersonengruppe = null;
                    break;
            }

            // Status: Zusatzschlüssel -> DMP-Kennzeichnung
            switch (kvk.Statusergaenzung)
            {
                // The same Statusergaenzung is evaluated a second time, with letter pairs mapped
                // to 1 through 6. Because the digit and letter sets do not overlap, at most one of
                // the two fields is set; for example "K" gives DMP 3 and group null.
                case "M":
                case "X":
                    dmpKennzeichnung = 1;
                    break;
                case "A":
                case "C":
                    dmpKennzeichnung = 2;
                    break;
                case "K":
                case "L":
                    dmpKennzeichnung = 3;
                    break;
                case "E":
                case "N":
                    dmpKennzeichnung = 4;
                    break;
                case "D":
                case "F":
                    dmpKennzeichnung = 5;
                    break;
                case "S":
                case "P":
                    dmpKennzeichnung = 6;
                    break;
                default:
                    dmpKennzeichnung = null;
                    break;
            }

            // KVK data always starts with card type 0 and KTAB 0. The KVK constructor of
            // Versicherter then overwrites the card type with null.
            kartentyp = 0;
            ktabId = 0;

            // Kostenträgerkennung (10 + IK-Nummer)
            switch (kvk.Ik)
            {
                // Four specific IK values map to fixed nine-digit identifiers. Every other IK gets
                // the prefix "10", so "1234567" becomes "101234567".
                case "0516822":
                    kostentraegerkennung = "590516822";
                    break;
                case "2513583":
                    kostentraegerkennung = "332513583";
                    break;
                case "1470023":
                    kostentraegerkennung = "961470023";
                    break;
                case "1460748":
                    kostentraegerkennung = "331460748";
                    break;
                default:
                    kostentraegerkennung = $"10{kvk.Ik}";
                    break;
            }

            kostentraegername = kvk.Kostentraegername;
            versichertennummer = kvk.Versichertennummer;
            // Versichertenart:
            // 1 = Mitglied
            // 3 = Familienversicherter
            // 5 = Rentner, Künstler, Empfänger Arbeitslosengeld, Student
            // 6 = Student
            // 9 = Sonstiger
            versichertenartId = string.IsNullOrEmpty(kvk.Status) ? new short?() : short.Parse(kvk.Status.Substring(0, 1));
            vknr = kvk.Vknr;
            // A VKNR of exactly three zeros followed by two digits holds a WOP tariff rather than
            // a real VKNR. For example, "00012" gives Wop 12 and an empty Vknr.
            if (vknrWopRegex.IsMatch(vknr))
            {
                // WOP-Kennzeichnung
                Wop = short.Parse(vknr.Substring(3));
                vknr = string.Empty;
            }

            // Gueltigkeitsdatum is MMyy. For example, "0226" gives month 2 and year 2000 + 26, and
            // DaysInMonth returns 28.
            if (!String.IsNullOrEmpty(kvk.Gueltigkeitsdatum) && kvk.Gueltigkeitsdatum.Length == 4)
            {
                int month = Int32.Parse(kvk.Gueltigkeitsdatum.Substring(0, 2));
                int year = 2000 + Int32.Parse(kvk.Gueltigkeitsdatum.Substring(2, 2));
                // The end time is the last second of the final day, so coverage includes the whole
                // expiry month.
                versicherungsschutzEnde = new DateTime(year, month, DateTime.DaysInMonth(year, month), 23, 59, 59);
            }
        }

        /// <summary>
        /// The eGK v5.1 fields come through GetShort, so non-numeric text yields null instead of
        /// throwing.
        /// </summary>
        public Kostentraeger(eGK.V5_1.ObjectModel.UC_AllgemeineVersicherungsdatenXML avd, eGK.V5_1.ObjectModel.UC_GeschuetzteVersichertendatenXML gvd, eGK.V5_1.ObjectModel.UC_PersoenlicheVersichertendatenXML pvd)
        {
            besonderePersonengruppe = gvd.Besondere_Personengruppe.GetShort();
            cdmVersion = gvd.CDM_VERSION;
            dmpKennzeichnung = gvd.DMP_Kennzeichnung.GetShort();
            // The billing payer (AbrechnenderKostentraeger) takes precedence when its identifier
            // is non-empty. The name below is chosen by its own test, so identifier and name can
            // come from different payers.
            kostentraegerkennung = string.IsNullOrEmpty(avd.Versicherter.Versicherungsschutz.Kostentraeger.AbrechnenderKostentraeger.Kostentraegerkennung)
                ? avd.Versicherter.Versicherungsschutz.Kostentraeger.Kostentraegerkennung
                : avd.Versicherter.Versicherungsschutz.Kostentraeger.AbrechnenderKostentraeger.Kostentraegerkennung;
            kostentraegername = string.IsNullOrEmpty(avd.Versicherter.Versicherungsschutz.Kostentraeger.AbrechnenderKostentraeger.Name)
                ? avd.Versicherter.Versicherungsschutz.Kostentraeger.Name
                : avd.Versicherter.Versicherungsschutz.Kostentraeger.AbrechnenderKostentraeger.Name;
            // Zusatzinfos.Item can hold other types. Only the GKV variant supplies Versichertenart
            // and WOP; otherwise both stay null.
            if (avd.Versicherter.Zusatzinfos.Item is eGK.V5_1.ObjectModel.UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKV item)
            {
                // Versichertenart:
                // 1 = Mitglied
                // 3 = Familienversicherter
                // 5 = Rentner, Künstler, Empfänger Arbeitslosengeld, Student
                // 6 = Student
                // 9 = Sonstiger
                versichertenartId = item.Versichertenart.GetShort();
                wop = item.Zusatzinfos_Abrechnung_GKV.WOP.GetShort();
            }
            // The eGK insured ID goes into VersichertennummerEgk, and Versichertennummer stays
            // null on this path.
            versichertennummerEgk = pvd.Versicherter.Versicherten_ID;
            // Both dates use GetDate (yyyyMMdd), so the end here is midnight at the start of the
            // day, unlike the end of day the KVK path produces.
            versicherungsschutzBeginn = avd.Versicherter.Versicherungsschutz.Beginn.GetDate();
            versicherungsschutzEnde = avd.Versicherter.Versicherungsschutz.Ende.GetDate();
        }

        /// <summary>
        /// Same mapping as the v5.1 constructor. The differences are that the group field is named
        /// BesonderePersonengruppe and that ZusatzinfosGKV is read directly, without a type test.
        /// </summary>
        public Kostentraeger(eGK.V5_2.ObjectModel.UC_AllgemeineVersicherungsdatenXML avd, eGK.V5_2.ObjectModel.UC_GeschuetzteVersichertendatenXML gvd, eGK.V5_2.ObjectModel.UC_PersoenlicheVersichertendatenXML pvd)
        {
            besonderePersonengruppe = gvd.BesonderePersonengruppe.GetShort();
            cdmVersion = gvd.CDM_VERSION;
            dmpKennzeichnung = gvd.DMP_Kennzeichnung.GetShort();
            kostentraegerkennung = string.IsNullOrEmpty(avd.Versicherter.Versicherungsschutz.Kostentraeger.AbrechnenderKostentraeger.Kostentraegerkennung)
                ? avd.Versicherter.Versicherungsschutz.Kostentraeger.Kostentraegerkennung
                : avd.Versicherter.Versicherungsschutz.Kostentraeger.AbrechnenderKostentraeger.Kostentraegerkennung;
            kostentraegername = string.IsNullOrEmpty(avd.Versicherter.Versicherungsschutz.Kostentraeger.AbrechnenderKostentraeger.Name)
                ? avd.Versicherter.Versicherungsschutz.Kostentraeger.Name
                : avd.Versicherter.Versicherungsschutz.Kostentraeger.AbrechnenderKostentraeger.Name;
            // Versichertenart:
            // 1 = Mitglied
            // 3 = Familienversicherter
            // 5 = Rentner, Künstler, Empfänger Arbeitslosengeld, Student
            // 6 = Student
            // 9 = Sonstiger
            VersichertenartId = avd.Versicherter.Zusatzinfos.ZusatzinfosGKV.Versichertenart.GetShort();
            versichertennummerEgk = pvd.Versicherter.Versicherten_ID;
            versicherungsschutzBeginn = avd.Versicherter.Versicherungsschutz.Beginn.GetDate();
            versicherungsschutzEnde = avd.Versicherter.Versicherungsschutz.Ende.GetDate();
            wop = avd.Versicherter.Zusatzinfos.ZusatzinfosGKV.Zusatzinfos_Abrechnung_GKV.WOP.GetShort();
        }

        /// <summary>
        /// Versichertennnummer
        /// </summary>
        public string Versichertennummer
        {
            get => versichertennummer;
            set
            {
                // The equality check suppresses the event for unchanged values. The other setters
                // below follow the same pattern.
                if (versichertennummer == value) return;
                versichertennummer = value;
                OnPropertyChanged(nameof(Versichertennummer));
            }
        }

        /// <summary>
        /// Versichertennnummer eGK
        /// </summary>
        public string VersichertennummerEgk
        {
            get => versichertennummerEgk;
            set
            {
                if (versichertennummerEgk == value) return;
                versichertennummerEgk = value;
                OnPropertyChanged(nameof(VersichertennummerEgk));
            }
        }

        /// <summary>
        /// Wahltarif WOP (zweistellige Zahl: 01 - 99)
        /// </summary>
        public short? Wop
        {
            get => wop;
            set
            {
                if (wop == value) return;
                wop = value;
                OnPropertyChanged(nameof(Wop));
            }
        }

        /// <summary>
        /// VKNR
        /// </summary>
        public string Vknr
        {
            get => vknr;
            set
            {
                if (vknr == value) return;
                vknr = value;
                OnPropertyChanged(nameof(Vknr));
            }
        }

        /// <summary>
        /// Beginn des Versicherungsschutz
        /// </summary>
        public DateTime? VersicherungsschutzBeginn
        {
            get => versicherungsschutzBeginn;
            set
            {
                if (versicherungsschutzBeginn == value) return;
                versicherungsschutzBeginn = value;
                OnPropertyChanged(nameof(VersicherungsschutzBeginn));
            }
        }

        /// <summary>
        /// Ende des Versicherungsschutz
        /// </summary>
        public DateTime? VersicherungsschutzEnde
        {
            get => versicherungsschutzEnde;
            set
            {
                if (versicherungsschutzEnde == value) return;
                versicherungsschutzEnde = value;
                OnPropertyChanged(nameof(VersicherungsschutzEnde));
            }
        }

        /// <summary>
        /// Name des Kostenträgers
        /// </summary>
        public string Kostentraegername
        {
            get => kostentraegername;
            set
            {
                // This compares against the property getter, which returns the same backing field,
                // so the behaviour matches the other setters.
                if (Kostentraegername == value) return;
                kostentraegername = value;
                OnPropertyChanged(nameof(Kostentraegername));
            }
        }

        /// <summary>
        /// Kostenträgerkennung (10 + IK-Nummer)
        /// </summary>
        public string Kostentraegerkennung
        {
            get => kostentraegerkennung;
            set
            {
                if (kostentraegerkennung == value) return;
                kostentraegerkennung = value;
                OnPropertyChanged(nameof(Kostentraegerkennung));
            }
        }

        public short? BesonderePersonengruppe
        {
            get => besonderePersonengruppe;
            set
            {
                if (besonderePersonengruppe == value) return;
                besonderePersonengruppe = value;
                OnPropertyChanged(nameof(BesonderePersonengruppe));
            }
        }

        public short? DmpKennzeichnung
        {
            get => dmpKennzeichnung;
            set
            {
                if (dmpKennzeichnung == value) return;
                dmpKennzeichnung = value;
                OnPropertyChanged(nameof(DmpKennzeichnung));
            }
        }

        public DateTime? Einlesedatum
        {
            get => einlesedatum;
            set
            {
                if (einlesedatum == value) return;
                einlesedatum = value;
                OnPropertyChanged(nameof(Einlesedatum));
                // A second notification is raised under the name "Ersatzverfahren", so listeners
                // bound to that name re-evaluate whenever the read date changes.
                OnPropertyChanged("Ersatzverfahren");
            }
        }

        /// <summary>
        /// <para>Versichertenart:</para>
        /// <para>1 = Mitglied</para>
        /// <para>3 = Familienversicherter</para>
        /// <para>5 = Rentner, Künstler, Empfänger Arbeitslosengeld, Student</para>
        /// <para>6 = Student</para>
        /// <para>9 = Sonstiger</para>
        /// </summary>
        public short? VersichertenartId
        {
            get => versichertenartId;
            set
            {
                if (versichertenartId == value) return;
                versichertenartId = value;
                OnPropertyChanged(nameof(VersichertenartId));
            }
        }

        public short? KtabId
        {
            get => ktabId;
            set
            {
                // There is no equality check here, so every assignment raises PropertyChanged,
                // even when the value is the same.
                ktabId = value;
                OnPropertyChanged(nameof(KtabId));
            }
        }

        public short? Kartentyp
        {
            get => kartentyp;
            set
            {
                if (kartentyp == value) return;
                kartentyp = value;
                OnPropertyChanged(nameof(Kartentyp));
            }
        }

        /// <summary>
        /// Schemaversion (CDM_VERSION)
        /// </summary>
        public string CdmVersion
        {
            get => cdmVersion;
            set
            {
                if (cdmVersion == value) return;
                cdmVersion = value;
                OnPropertyChanged(nameof(CdmVersion));
            }
        }

        public string Zulassungsnummer
        {
            get => zulassungsnummer;
            set
            {
                if (zulassungsnummer == value) return;
                zulassungsnummer = value;
                OnPropertyChanged(nameof(Zulassungsnummer));
            }
        }

        # endregion Interface

        # region Private Felder

        /// <summary>
        /// The pattern matches exactly five characters: "000" followed by two digits. The KVK
        /// constructor uses it to detect a WOP value stored in the VKNR.
        /// </summary>
        private static readonly Regex vknrWopRegex = new Regex(@"^000[0-9][0-9]$");
        private DateTime? einlesedatum;
        private short? wop;
        private string versichertennummer;
        private string versichertennummerEgk;
        private string kostentraegername;
        private string kostentraegerkennung;
        private short? versichertenartId;
        private short? besonderePersonengruppe;
        private short? dmpKennzeichnung;
        private short? ktabId;
        private string vknr;
        private DateTime? versicherungsschutzBeginn;
        private DateTime? versicherungsschutzEnde;
        private string cdmVersion;
        private short? kartentyp;
        private string zulassungsnummer;

        # endregion Private Felder

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The delegate is copied into a local before the null-conditional invoke, so a handler
        /// removed at the same time cannot cause a null call. The method is virtual, so subclasses
        /// can intercept notifications.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal static DateTime ErmittleEinlesedatum(string datum)
        {
            // Null, empty or unparsable input all end up returning the current time.
            var erg = DateTime.Now;
            if (!string.IsNullOrEmpty(datum))
            {
                // Exactly eight digits are read as ddMMyyyy. An impossible combination, such as
                // month 13, makes the DateTime constructor throw instead of falling back to now.
                var regex = new Regex("^[0-9]{8}$");
                if (regex.IsMatch(datum))
                {
                    // ddMMyyyy
                    var tag = int.Parse(datum.Substring(0, 2));
                    var monat = int.Parse(datum.Substring(2, 2));
                    var jahr = int.Parse(datum.Substring(4, 4));
                    erg = new DateTime(jahr, monat, tag);
                }
                else
                {
                    DateTime datumlichkeit;
                    // Any other format is parsed with the current culture, and a failed parse
                    // keeps the current time.
                    if (DateTime.TryParse(datum, out datumlichkeit))
                        erg = datumlichkeit;
                }
            }
            return erg;
        }
    }
}
