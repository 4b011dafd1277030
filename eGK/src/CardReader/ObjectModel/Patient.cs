/*
 * Holds the personal data of an insured person, filled from a KVK record or from eGK v5.1 or v5.2
 * personal data. The birth date is stored as dd.MM.yyyy text, with each constructor rearranging
 * the source order to fit, and gender is stored as a code from 0 to 3. Constructors write the
 * fields directly, and the setters raise PropertyChanged only when a value changes.
 */
using System;
using System.ComponentModel;
using CardReader.ObjectModel.Extensions;
using eGK.V5_1.ObjectModel;
using eGK.V5_2.ObjectModel;

namespace CardReader.ObjectModel
{
    public class Patient : INotifyPropertyChanged, Interfaces.IPatient
    {
        private string geburtsdatum;
        private short geschlecht;
        private string namenszusatz;
        private string nachname;
        private string titel;

        private string vorname;
        private string vorsatzwort;
        private DateTime? zuzahlungsbefreiung;

        /// <summary>
        /// The strings stay null, Geschlecht is 0 (no information) and Zuzahlungsbefreiung is null.
        /// </summary>
        public Patient()
        {

        }

        /// <summary>
        /// Ctor: KVK
        /// </summary>
        /// <param name="kvk"></param>
        public Patient(KVK kvk)
        {
            var str = kvk.Geburtsdatum;
            // The KVK birth date is ddMMyyyy, so dots are inserted in place: "AABBCCCC" becomes
            // "AA.BB.CCCC". Any other length leaves the text null, and the digits themselves are
            // not validated.
            if (!string.IsNullOrEmpty(str) && str.Length == 8) // ddMMyyyy
                geburtsdatum = $"{str.Substring(0, 2)}.{str.Substring(2, 2)}.{str.Substring(4, 4)}";

            nachname = kvk.Nachname;
            namenszusatz = kvk.Namenszusatz;
            titel = kvk.Titel;
            vorname = kvk.Vorname;
            // KVK data carries no gender or Vorsatzwort, so gender is fixed at 0 and Vorsatzwort
            // stays null.
            geschlecht = 0;
        }

        public Patient(eGK.V5_1.ObjectModel.UC_AllgemeineVersicherungsdatenXML avd, eGK.V5_1.ObjectModel.UC_GeschuetzteVersichertendatenXML gvd, eGK.V5_1.ObjectModel.UC_PersoenlicheVersichertendatenXML pvd)
        {
            var str = pvd.Versicherter.Person.Geburtsdatum;
            // eGK dates are yyyyMMdd and are rearranged into dd.MM.yyyy: "YYYYMMDD" becomes
            // "DD.MM.YYYY".
            if (!string.IsNullOrEmpty(str) && str.Length == 8) // yyyyMMdd
                geburtsdatum = $"{str.Substring(6, 2)}.{str.Substring(4, 2)}.{str.Substring(0, 4)}";

            // 0: keine Angabe
            // 1: männlich
            // 2: weiblich
            // 3: divers
            switch (pvd.Versicherter.Person.Geschlecht)
            {
                case "m":
                case "M":
                    geschlecht = 1;
                    break;
                case "w":
                case "W":
                    geschlecht = 2;
                    break;
                case "x":
                case "X":
                    geschlecht = 3;
                    break;
                default:
                    geschlecht = 0;
                    break;
            }
            nachname = pvd.Versicherter.Person.Nachname;
            namenszusatz = pvd.Versicherter.Person.Namenszusatz;
            titel = pvd.Versicherter.Person.Titel;
            vorname = pvd.Versicherter.Person.Vorname;
            vorsatzwort = pvd.Versicherter.Person.Vorsatzwort;
        }

        /// <summary>
        /// This constructor repeats the v5.1 logic against the v5.2 types, so changes to either one
        /// need to be mirrored in the other.
        /// </summary>
        public Patient(eGK.V5_2.ObjectModel.UC_AllgemeineVersicherungsdatenXML avd, eGK.V5_2.ObjectModel.UC_GeschuetzteVersichertendatenXML gvd, eGK.V5_2.ObjectModel.UC_PersoenlicheVersichertendatenXML pvd)
        {
            var str = pvd.Versicherter.Person.Geburtsdatum;
            if (!string.IsNullOrEmpty(str) && str.Length == 8) // yyyyMMdd
                geburtsdatum = $"{str.Substring(6, 2)}.{str.Substring(4, 2)}.{str.Substring(0, 4)}";

            // 0: keine Angabe
            // 1: männlich
            // 2: weiblich
            // 3: divers
            switch (pvd.Versicherter.Person.Geschlecht)
            {
                case "m":
                case "M":
                    geschlecht = 1;
                    break;
                case "w":
                case "W":
                    geschlecht = 2;
                    break;
                case "x":
                case "X":
                    geschlecht = 3;
                    break;
                default:
                    geschlecht = 0;
                    break;
            }
            nachname = pvd.Versicherter.Person.Nachname;
            namenszusatz = pvd.Versicherter.Person.Namenszusatz;
            titel = pvd.Versicherter.Person.Titel;
            vorname = pvd.Versicherter.Person.Vorname;
            vorsatzwort = pvd.Versicherter.Person.Vorsatzwort;
        }

        /// <summary>
        /// Nachname
        /// </summary>
        public string Nachname
        {
            get => nachname;
            set
            {
                if (nachname == value) return;
                nachname = value;
                OnPropertyChanged(nameof(Nachname));
            }
        }

        /// <summary>
        /// Vorname
        /// </summary>

        public string Vorname
        {
            get => vorname;
            set
            {
                if (vorname == value) return;
                vorname = value;
                OnPropertyChanged(nameof(Vorname));
            }
        }

        /// <summary>
        /// Titel
        /// </summary>
        public string Titel
        {
            get => titel;
            set
            {
                if (titel == value) return;
                titel = value;
                OnPropertyChanged(nameof(Titel));
            }
        }

        /// <summary>
        /// Geburtsdatum: dd.MM.yyyy
        /// </summary>
        public string GeburtsdatumText
        {
            get => geburtsdatum;
            set
            {
                // Setting the text does not check its format, so callers must supply dd.MM.yyyy
                // themselves.
                if (geburtsdatum == value) return;
                geburtsdatum = value;
                OnPropertyChanged(nameof(GeburtsdatumText));
            }
        }

        /// <summary>
        /// Geschlecht
        /// </summary>
        public short Geschlecht
        {
            get => geschlecht;
            set
            {
                if (geschlecht == value) return;
                geschlecht = value;
                OnPropertyChanged(nameof(Geschlecht));
            }
        }

        /// <summary>
        /// Namenszusatz
        /// </summary>
        public string Namenszusatz
        {
            get => namenszusatz;
            set
            {
                if (namenszusatz == value) return;
                namenszusatz = value;
                OnPropertyChanged(nameof(Namenszusatz));
            }
        }

        /// <summary>
        /// Vorsatzwort
        /// </summary>
        public string Vorsatzwort
        {
            get => vorsatzwort;
            set
            {
                if (vorsatzwort == value) return;
                vorsatzwort = value;
                OnPropertyChanged(nameof(Vorsatzwort));
            }
        }

        /// <summary>
        /// None of the constructors set this value, so it stays null until a caller assigns it.
        /// </summary>
        public DateTime? Zuzahlungsbefreiung
        {
            get => zuzahlungsbefreiung;
            set
            {
                if (zuzahlungsbefreiung == value) return;
                zuzahlungsbefreiung = value;
                OnPropertyChanged(nameof(Zuzahlungsbefreiung));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied locally before invoking, so a handler removed at the same
            // time cannot cause a null call.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
