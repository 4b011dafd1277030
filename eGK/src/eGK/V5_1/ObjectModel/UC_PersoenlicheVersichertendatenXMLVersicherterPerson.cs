/*
 * XML-serializable classes for a person record of the v5.1 personal-data format: a person with
 * name fields and birth date, a post-box address, a street address, and one Land object per
 * address holding a residence code. XmlSerializer reads and writes them in the namespace set on
 * each type, and the Order values fix the sequence of child elements. All five classes report
 * changes through INotifyPropertyChanged with the same setter pattern. Nested objects are created
 * in constructors and again by getters when missing, so with these getters a chain such as
 * StrassenAdresse.Land.Wohnsitzlaendercode does not meet a null object.
 */
namespace eGK.V5_1.ObjectModel {
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// AnonymousType=true maps each class to an inline complex type of its parent element, not to a
    /// named schema type. The person has seven text properties and then the two addresses, written
    /// as Order 0 to 8.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsds/UC_PersoenlicheVersichertendatenXML/v5.1")]
    public class UC_PersoenlicheVersichertendatenXMLVersicherterPerson : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string geburtsdatumField;
        
        private string vornameField;
        
        private string nachnameField;
        
        private string geschlechtField;
        
        private string vorsatzwortField;
        
        private string namenszusatzField;
        
        private string titelField;
        
        /// <summary>
        /// Set by the constructor and recreated by the getter whenever it is found null.
        /// </summary>
        private UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresse postfachAdresseField;
        
        private UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresse strassenAdresseField;
        
        /// <summary>
        /// Order 0 makes Geburtsdatum the first child element; XmlSerializer writes the elements in
        /// Order sequence and expects that sequence when reading. The value stays text with no date
        /// check.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Geburtsdatum {
            get {
                return this.geburtsdatumField;
            }
            set {
                // Setter pattern used by every property in these classes: when a value is stored,
                // Equals decides whether anything changed; when nothing is stored, the write
                // always counts as a change. So null over null raises PropertyChanged, "A" over
                // "A" does not, and null over "A" does, because "A".Equals(null) is false.
                if ((this.geburtsdatumField != null)) {
                    if ((this.geburtsdatumField.Equals(value) != true)) {
                        this.geburtsdatumField = value;
                        this.OnPropertyChanged("Geburtsdatum");
                    }
                }
                else {
                    // Equals cannot be called on a null field, so this branch stores the value and
                    // notifies without comparing.
                    this.geburtsdatumField = value;
                    this.OnPropertyChanged("Geburtsdatum");
                }
            }
        }
        
        /// <summary>
        /// Order 1. String.Equals compares ordinally, so "anna" over "Anna" counts as a change and
        /// raises the event.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual string Vorname {
            get {
                return this.vornameField;
            }
            set {
                if ((this.vornameField != null)) {
                    if ((this.vornameField.Equals(value) != true)) {
                        this.vornameField = value;
                        this.OnPropertyChanged("Vorname");
                    }
                }
                else {
                    this.vornameField = value;
                    this.OnPropertyChanged("Vorname");
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual string Nachname {
            get {
                return this.nachnameField;
            }
            set {
                if ((this.nachnameField != null)) {
                    if ((this.nachnameField.Equals(value) != true)) {
                        this.nachnameField = value;
                        this.OnPropertyChanged("Nachname");
                    }
                }
                else {
                    this.nachnameField = value;
                    this.OnPropertyChanged("Nachname");
                }
            }
        }
        
        /// <summary>
        /// Stored as given; this class accepts any text and checks for no allowed values.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual string Geschlecht {
            get {
                return this.geschlechtField;
            }
            set {
                if ((this.geschlechtField != null)) {
                    if ((this.geschlechtField.Equals(value) != true)) {
                        this.geschlechtField = value;
                        this.OnPropertyChanged("Geschlecht");
                    }
                }
                else {
                    this.geschlechtField = value;
                    this.OnPropertyChanged("Geschlecht");
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public virtual string Vorsatzwort {
            get {
                return this.vorsatzwortField;
            }
            set {
                if ((this.vorsatzwortField != null)) {
                    if ((this.vorsatzwortField.Equals(value) != true)) {
                        this.vorsatzwortField = value;
                        this.OnPropertyChanged("Vorsatzwort");
                    }
                }
                else {
                    this.vorsatzwortField = value;
                    this.OnPropertyChanged("Vorsatzwort");
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public virtual string Namenszusatz {
            get {
                return this.namenszusatzField;
            }
            set {
                if ((this.namenszusatzField != null)) {
                    if ((this.namenszusatzField.Equals(value) != true)) {
                        this.namenszusatzField = value;
                        this.OnPropertyChanged("Namenszusatz");
                    }
                }
                else {
                    this.namenszusatzField = value;
                    this.OnPropertyChanged("Namenszusatz");
                }
            }
        }
        
        /// <summary>
        /// Order 6 places Titel after the other name parts and before both address elements.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public virtual string Titel {
            get {
                return this.titelField;
            }
            set {
                if ((this.titelField != null)) {
                    if ((this.titelField.Equals(value) != true)) {
                        this.titelField = value;
                        this.OnPropertyChanged("Titel");
                    }
                }
                else {
                    this.titelField = value;
                    this.OnPropertyChanged("Titel");
                }
            }
        }
        
        /// <summary>
        /// The getter never returns null: a missing object is created on read without raising
        /// PropertyChanged. Assigning null and then reading therefore yields a fresh empty address.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public virtual UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresse PostfachAdresse {
            get {
                if ((this.postfachAdresseField == null)) {
                    this.postfachAdresseField = new UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresse();
                }
                return this.postfachAdresseField;
            }
            set {
                if ((this.postfachAdresseField != null)) {
                    // These classes do not override Equals, so this compares references. Assigning
                    // another object with identical contents still raises PropertyChanged, while
                    // assigning the same object again is silent.
                    if ((this.postfachAdresseField.Equals(value) != true)) {
                        this.postfachAdresseField = value;
                        this.OnPropertyChanged("PostfachAdresse");
                    }
                }
                else {
                    this.postfachAdresseField = value;
                    this.OnPropertyChanged("PostfachAdresse");
                }
            }
        }
        
        /// <summary>
        /// Same lazy creation and reference comparison as PostfachAdresse; Order 8 makes this the
        /// last child element of the person.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public virtual UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresse StrassenAdresse {
            get {
                if ((this.strassenAdresseField == null)) {
                    this.strassenAdresseField = new UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresse();
                }
                return this.strassenAdresseField;
            }
            set {
                if ((this.strassenAdresseField != null)) {
                    if ((this.strassenAdresseField.Equals(value) != true)) {
                        this.strassenAdresseField = value;
                        this.OnPropertyChanged("StrassenAdresse");
                    }
                }
                else {
                    this.strassenAdresseField = value;
                    this.OnPropertyChanged("StrassenAdresse");
                }
            }
        }
        
        /// <summary>
        /// Fires only for this object's own properties; changes inside a nested address fire on
        /// that address's event and are not forwarded here.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Both addresses exist from the start, so a person read from XML without address elements
        /// still exposes empty address objects. When such a person is serialized again, it writes
        /// empty address elements. XmlSerializer also relies on this public parameterless
        /// constructor.
        /// </summary>
        public UC_PersoenlicheVersichertendatenXMLVersicherterPerson() {
            this.postfachAdresseField = new UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresse();
            this.strassenAdresseField = new UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresse();
        }
        
        /// <summary>
        /// Public and virtual, so callers and subclasses can raise or redirect notifications. The
        /// delegate is copied to a local so the null check and the call use the same value even if
        /// a handler is removed in between.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Post-box address: Postleitzahl, Ort and Postfach as text, then its Land, in Order 0 to 3; it
    /// has no street or house-number fields.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsds/UC_PersoenlicheVersichertendatenXML/v5.1")]
    public class UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresse : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string postleitzahlField;
        
        private string ortField;
        
        private string postfachField;
        
        private UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresseLand landField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Postleitzahl {
            get {
                return this.postleitzahlField;
            }
            set {
                if ((this.postleitzahlField != null)) {
                    if ((this.postleitzahlField.Equals(value) != true)) {
                        this.postleitzahlField = value;
                        this.OnPropertyChanged("Postleitzahl");
                    }
                }
                else {
                    this.postleitzahlField = value;
                    this.OnPropertyChanged("Postleitzahl");
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual string Ort {
            get {
                return this.ortField;
            }
            set {
                if ((this.ortField != null)) {
                    if ((this.ortField.Equals(value) != true)) {
                        this.ortField = value;
                        this.OnPropertyChanged("Ort");
                    }
                }
                else {
                    this.ortField = value;
                    this.OnPropertyChanged("Ort");
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual string Postfach {
            get {
                return this.postfachField;
            }
            set {
                if ((this.postfachField != null)) {
                    if ((this.postfachField.Equals(value) != true)) {
                        this.postfachField = value;
                        this.OnPropertyChanged("Postfach");
                    }
                }
                else {
                    this.postfachField = value;
                    this.OnPropertyChanged("Postfach");
                }
            }
        }
        
        /// <summary>
        /// Because the constructor already creates Land, the getter only creates a new one after
        /// null has been assigned through the setter, the only way to clear the private field.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresseLand Land {
            get {
                if ((this.landField == null)) {
                    this.landField = new UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresseLand();
                }
                return this.landField;
            }
            set {
                if ((this.landField != null)) {
                    if ((this.landField.Equals(value) != true)) {
                        this.landField = value;
                        this.OnPropertyChanged("Land");
                    }
                }
                else {
                    this.landField = value;
                    this.OnPropertyChanged("Land");
                }
            }
        }
        
        /// <summary>
        /// Raised for the four properties of this post-box address only.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Pre-creates Land so the residence code can be read or set at once on a new or
        /// deserialized address.
        /// </summary>
        public UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresse() {
            this.landField = new UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresseLand();
        }
        
        public virtual void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Holds only the residence code; without a constructor of its own, its field starts null and
    /// nothing nested is created.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsds/UC_PersoenlicheVersichertendatenXML/v5.1")]
    public class UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresseLand: object, System.ComponentModel.INotifyPropertyChanged {        
        private string wohnsitzlaendercodeField;
        
        /// <summary>
        /// Order 0 as the only child element; the code is stored as text and checked against no
        /// list.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Wohnsitzlaendercode {
            get {
                return this.wohnsitzlaendercodeField;
            }
            set {
                if ((this.wohnsitzlaendercodeField != null)) {
                    if ((this.wohnsitzlaendercodeField.Equals(value) != true)) {
                        this.wohnsitzlaendercodeField = value;
                        this.OnPropertyChanged("Wohnsitzlaendercode");
                    }
                }
                else {
                    this.wohnsitzlaendercodeField = value;
                    this.OnPropertyChanged("Wohnsitzlaendercode");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        public virtual void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Street address in element Order Postleitzahl, Ort, Land, Strasse, Hausnummer,
    /// Anschriftenzusatz. Land sits between Ort and Strasse, and changing any Order value changes
    /// the XML layout that is both read and written.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsds/UC_PersoenlicheVersichertendatenXML/v5.1")]
    public class UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresse : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string postleitzahlField;
        
        private string ortField;
        
        private UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresseLand landField;
        
        private string strasseField;
        
        private string hausnummerField;
        
        private string anschriftenzusatzField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Postleitzahl {
            get {
                return this.postleitzahlField;
            }
            set {
                if ((this.postleitzahlField != null)) {
                    if ((this.postleitzahlField.Equals(value) != true)) {
                        this.postleitzahlField = value;
                        this.OnPropertyChanged("Postleitzahl");
                    }
                }
                else {
                    this.postleitzahlField = value;
                    this.OnPropertyChanged("Postleitzahl");
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual string Ort {
            get {
                return this.ortField;
            }
            set {
                if ((this.ortField != null)) {
                    if ((this.ortField.Equals(value) != true)) {
                        this.ortField = value;
                        this.OnPropertyChanged("Ort");
                    }
                }
                else {
                    this.ortField = value;
                    this.OnPropertyChanged("Ort");
                }
            }
        }
        
        /// <summary>
        /// Created lazily like Land in the post-box address; after the constructor runs, a new one
        /// appears only once null has been assigned.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresseLand Land {
            get {
                if ((this.landField == null)) {
                    this.landField = new UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresseLand();
                }
                return this.landField;
            }
            set {
                if ((this.landField != null)) {
                    if ((this.landField.Equals(value) != true)) {
                        this.landField = value;
                        this.OnPropertyChanged("Land");
                    }
                }
                else {
                    this.landField = value;
                    this.OnPropertyChanged("Land");
                }
            }
        }
        
        /// <summary>
        /// Street and house number are separate elements in this format, so readers take both as
        /// stored and need no splitting of one text.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual string Strasse {
            get {
                return this.strasseField;
            }
            set {
                if ((this.strasseField != null)) {
                    if ((this.strasseField.Equals(value) != true)) {
                        this.strasseField = value;
                        this.OnPropertyChanged("Strasse");
                    }
                }
                else {
                    this.strasseField = value;
                    this.OnPropertyChanged("Strasse");
                }
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public virtual string Hausnummer {
            get {
                return this.hausnummerField;
            }
            set {
                if ((this.hausnummerField != null)) {
                    if ((this.hausnummerField.Equals(value) != true)) {
                        this.hausnummerField = value;
                        this.OnPropertyChanged("Hausnummer");
                    }
                }
                else {
                    this.hausnummerField = value;
                    this.OnPropertyChanged("Hausnummer");
                }
            }
        }
        
        /// <summary>
        /// Order 5, the last child element of the street address.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public virtual string Anschriftenzusatz {
            get {
                return this.anschriftenzusatzField;
            }
            set {
                if ((this.anschriftenzusatzField != null)) {
                    if ((this.anschriftenzusatzField.Equals(value) != true)) {
                        this.anschriftenzusatzField = value;
                        this.OnPropertyChanged("Anschriftenzusatz");
                    }
                }
                else {
                    this.anschriftenzusatzField = value;
                    this.OnPropertyChanged("Anschriftenzusatz");
                }
            }
        }
        
        /// <summary>
        /// Raised for the six properties of this street address; changes inside its Land fire on
        /// the Land object's own event.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Pre-creates Land so Land.Wohnsitzlaendercode can be read or written without a null
        /// check.
        /// </summary>
        public UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresse() {
            this.landField = new UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresseLand();
        }
        
        public virtual void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// A separate type from the post-box Land, with the same single field; as distinct classes, an
    /// instance of one cannot be assigned to the other's Land property.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsds/UC_PersoenlicheVersichertendatenXML/v5.1")]
    public class UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresseLand : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string wohnsitzlaendercodeField;
        
        /// <summary>
        /// Order 0, like its post-box counterpart; the same setter rules apply, so a first write of
        /// null still raises PropertyChanged.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Wohnsitzlaendercode {
            get {
                return this.wohnsitzlaendercodeField;
            }
            set {
                if ((this.wohnsitzlaendercodeField != null)) {
                    if ((this.wohnsitzlaendercodeField.Equals(value) != true)) {
                        this.wohnsitzlaendercodeField = value;
                        this.OnPropertyChanged("Wohnsitzlaendercode");
                    }
                }
                else {
                    this.wohnsitzlaendercodeField = value;
                    this.OnPropertyChanged("Wohnsitzlaendercode");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Identical to the other OnPropertyChanged methods here: the local copy of the delegate
        /// guards the null check, and with no subscribers nothing happens.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
