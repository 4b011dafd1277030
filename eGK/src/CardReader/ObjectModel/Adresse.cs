/*
 * Holds one person's street address and post-box address as change-notifying properties, filled
 * from one of three data sources. The KVK constructor splits a single street line into street and
 * house number with a shared regular expression and sets a fixed residence code. The two
 * personal-data constructors copy parts that are already separate. Constructors write the fields
 * directly, so building an object raises no events; only later property writes reach
 * OnPropertyChanged, which passes the property name to PropertyChanged subscribers.
 */
namespace CardReader.ObjectModel
{
    using System.Text.RegularExpressions;

    using CardReader.Interfaces;

    using eGK.V5_1.ObjectModel;

    /// <summary>
    /// The street fields (Strasse to Wohnsitz) and the post-box fields (Postfach*) are separate
    /// sets, and nothing here keeps them consistent; any of them may stay null.
    /// </summary>
    public class Adresse : System.ComponentModel.INotifyPropertyChanged, IAdresse
    {
        #region Fields

        private string strasse;

        private string hausnummer;

        private string plz;

        private string wohnort;

        private string anschriftenzusatz;

        private string wohnsitz;

        private string postfachPlz;

        private string postfachOrt;

        private string postfach;

        private string postfachWohnsitzlaendercode;

        /// <summary>
        /// Splits at the first digit: Strasse gets every non-digit before it and Hausnummer gets
        /// the rest, so "Hauptstr. 12a" yields "Hauptstr. " and "12a". Both groups may be empty, so
        /// any single-line text matches. Text without digits lands wholly in Strasse with an empty
        /// Hausnummer.
        /// </summary>
        private static Regex strasseRegex = new Regex(@"^(?<Strasse>[^0-9]*)(?<Hausnummer>.*)$");

        #endregion

        #region Constructors and Destructors

        public Adresse()
        {
        }


        /// <summary>
        /// Post-box fields and Anschriftenzusatz stay null, because this source has only one street
        /// line, a postal code and a place.
        /// </summary>
        public Adresse(KVK kvk)
        {

            this.plz = kvk.PLZ;
            // A null or empty street is matched as an empty string, so both parts become empty
            // strings rather than null.
            var strasseMatch = strasseRegex.Match(string.IsNullOrEmpty(kvk.Strasse) ? string.Empty : kvk.Strasse);
            if (strasseMatch.Success)
            {
                // TrimEnd drops the blank before the number, so "Hauptstr. 12a" is stored as
                // "Hauptstr." and "12a"; leading blanks are kept.
                this.strasse = strasseMatch.Groups["Strasse"].Value.TrimEnd();
                this.hausnummer = strasseMatch.Groups["Hausnummer"].Value.TrimEnd();
            }
            else
            {
                // Reached only when the match fails, which for this pattern needs a line break
                // inside the text; the raw text is kept and Hausnummer stays null.
                this.strasse = kvk.Strasse;
            }
            this.wohnort = kvk.Ort;
            // The KVK type has no residence code, so every address built this way gets the fixed
            // literal "D".
            this.wohnsitz = "D";
        }

        /// <summary>
        /// Copies field by field with no splitting; each residence code comes from the Land object
        /// of its own address.
        /// </summary>
        public Adresse(UC_PersoenlicheVersichertendatenXML pvd)
        {

            this.anschriftenzusatz = pvd.Versicherter.Person.StrassenAdresse.Anschriftenzusatz;
            this.hausnummer = pvd.Versicherter.Person.StrassenAdresse.Hausnummer;
            this.plz = pvd.Versicherter.Person.StrassenAdresse.Postleitzahl;
            this.postfach = pvd.Versicherter.Person.PostfachAdresse.Postfach;
            this.postfachOrt = pvd.Versicherter.Person.PostfachAdresse.Ort;
            this.postfachPlz = pvd.Versicherter.Person.PostfachAdresse.Postleitzahl;
            this.postfachWohnsitzlaendercode = pvd.Versicherter.Person.PostfachAdresse.Land.Wohnsitzlaendercode;
            this.strasse = pvd.Versicherter.Person.StrassenAdresse.Strasse;
            this.wohnort = pvd.Versicherter.Person.StrassenAdresse.Ort;
            this.wohnsitz = pvd.Versicherter.Person.StrassenAdresse.Land.Wohnsitzlaendercode;
        }

        /// <summary>
        /// Same mapping as the v5.1 constructor, applied to the v5.2 types. Change both together.
        /// </summary>
        public Adresse(eGK.V5_2.ObjectModel.UC_PersoenlicheVersichertendatenXML pvd)
        {
            this.anschriftenzusatz = pvd.Versicherter.Person.StrassenAdresse.Anschriftenzusatz;
            this.hausnummer = pvd.Versicherter.Person.StrassenAdresse.Hausnummer;
            this.plz = pvd.Versicherter.Person.StrassenAdresse.Postleitzahl;
            this.postfach = pvd.Versicherter.Person.PostfachAdresse.Postfach;
            this.postfachOrt = pvd.Versicherter.Person.PostfachAdresse.Ort;
            this.postfachPlz = pvd.Versicherter.Person.PostfachAdresse.Postleitzahl;
            this.postfachWohnsitzlaendercode = pvd.Versicherter.Person.PostfachAdresse.Land.Wohnsitzlaendercode;
            this.strasse = pvd.Versicherter.Person.StrassenAdresse.Strasse;
            this.wohnort = pvd.Versicherter.Person.StrassenAdresse.Ort;
            this.wohnsitz = pvd.Versicherter.Person.StrassenAdresse.Land.Wohnsitzlaendercode;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Strasse through Wohnsitz compare string contents and raise PropertyChanged only on a
        /// real change, so writing "A" over "A" stays silent.
        /// </summary>
        public string Strasse
        {
            get
            {
                return this.strasse;
            }
            set
            {
                if (this.strasse != value)
                {
                    this.strasse = value;
                    this.OnPropertyChanged("Strasse");
                }
            }
        }

        public string Hausnummer
        {
            get
            {
                return this.hausnummer;
            }
            set
            {
                if (this.hausnummer != value)
                {
                    this.hausnummer = value;
                    this.OnPropertyChanged("Hausnummer");
                }
            }
        }

        public string Plz
        {
            get
            {
                return this.plz;
            }
            set
            {
                if (this.plz != value)
                {
                    this.plz = value;
                    this.OnPropertyChanged("Plz");
                }
            }
        }

        public string Wohnort
        {
            get
            {
                return this.wohnort;
            }
            set
            {
                if (this.wohnort != value)
                {
                    this.wohnort = value;
                    this.OnPropertyChanged("Wohnort");
                }
            }
        }

        public string Anschriftenzusatz
        {
            get
            {
                return this.anschriftenzusatz;
            }
            set
            {
                if (this.anschriftenzusatz != value)
                {
                    this.anschriftenzusatz = value;
                    this.OnPropertyChanged("Anschriftenzusatz");
                }
            }
        }

        public string Wohnsitz
        {
            get
            {
                return this.wohnsitz;
            }
            set
            {
                if (this.wohnsitz != value)
                {
                    this.wohnsitz = value;
                    this.OnPropertyChanged("Wohnsitz");
                }
            }
        }

        /// <summary>
        /// The four post-box setters skip the comparison: every write stores the value and raises
        /// PropertyChanged, even when the value is unchanged.
        /// </summary>
        public string PostfachWohnsitzlaendercode
        {
            get
            {
                return this.postfachWohnsitzlaendercode;
            }
            set
            {
                this.postfachWohnsitzlaendercode = value;
                this.OnPropertyChanged("PostfachWohnsitzlaendercode");
            }
        }

        public string Postfach
        {
            get
            {
                return this.postfach;
            }
            set
            {
                this.postfach = value;
                this.OnPropertyChanged("Postfach");
            }
        }

        public string PostfachOrt
        {
            get
            {
                return this.postfachOrt;
            }
            set
            {
                this.postfachOrt = value;
                this.OnPropertyChanged("PostfachOrt");
            }
        }

        public string PostfachPlz
        {
            get
            {
                return this.postfachPlz;
            }
            set
            {
                this.postfachPlz = value;
                this.OnPropertyChanged("PostfachPlz");
            }
        }

        #endregion



        #region Implicit Interface Implementations

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        #endregion




        #region Public Methods

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first makes the null check and the call use the same value, so
            // a handler removed in between cannot cause a NullReferenceException.
            var propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
