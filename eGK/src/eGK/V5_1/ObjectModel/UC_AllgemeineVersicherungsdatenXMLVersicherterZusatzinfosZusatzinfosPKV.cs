/*
 * Maps the UC_AllgemeineVersicherungsdatenXML zusatzinfo block for PKV data to and from XML
 * through XmlSerializer, using three classes. The outer class holds a PKV_Verbandstarif string,
 * one Beihilfeberechtigung child and a list of StationaereLeistungen entries. The two inner
 * classes hold the leaf values. Each property setter stores the new value and raises
 * PropertyChanged in two cases: the stored value differs by Equals, or the stored value is null.
 * The child object and the list are created in the constructor and recreated by their getters when
 * null, so reading them never returns null. Each decimal? value in an entry is paired with a bool
 * Specified flag that decides whether XmlSerializer writes it.
 */
namespace eGK.V5_1.ObjectModel
{
    /// <summary>
    /// Anonymous schema type in the v5.1 namespace. Child elements are written and expected in the
    /// Order values on the properties. Once one member of a class uses Order, XmlSerializer demands
    /// an Order on every element member, so a new element property needs the next free number.
    /// </summary>
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace = "http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1")]
    public class UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosPKV : object, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// While null, XmlSerializer leaves the PKV_Verbandstarif element out of the output.
        /// </summary>
        private string pKV_Verbandstarif;
        
        /// <summary>
        /// Set by the constructor, so it is null only after an explicit assignment of null, and the
        /// getter then refills it.
        /// </summary>
        private UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosPKVBeihilfeberechtigung beihilfeberechtigung;
        
        /// <summary>
        /// Backing list for the repeated entries; the constructor and the getter keep it non-null,
        /// so callers can Add to it without a null check.
        /// </summary>
        private System.Collections.Generic.List<UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosPKVStationaereLeistungen> stationaereLeistungen;

        /// <summary>
        /// Filling both children here means a fresh object already serializes an empty
        /// Beihilfeberechtigung element and can take list entries straight away.
        /// </summary>
        public UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosPKV()
        {
            this.beihilfeberechtigung = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosPKVBeihilfeberechtigung();
            this.stationaereLeistungen = new System.Collections.Generic.List<UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosPKVStationaereLeistungen>();
        }
        
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string PKV_Verbandstarif
        {
            get
            {
                return this.pKV_Verbandstarif;
            }
            set
            {
                // The string comparison is ordinal, so storing the same text again raises nothing.
                // When the stored value is null, the else branch assigns and notifies
                // unconditionally. Example: "A" then "A" gives one event, null then null gives an
                // event each time, and "A" then null gives an event because "A" never equals null.
                if (pKV_Verbandstarif != null)
                {
                    if (pKV_Verbandstarif.Equals(value) == false)
                    {
                        this.pKV_Verbandstarif = value;
                        this.OnPropertyChanged("PKV_Verbandstarif");
                    }
                }
                else
                {
                    this.pKV_Verbandstarif = value;
                    this.OnPropertyChanged("PKV_Verbandstarif");
                }
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosPKVBeihilfeberechtigung Beihilfeberechtigung
        {
            get
            {
                // After Beihilfeberechtigung is set to null, the next read creates a fresh empty
                // instance here without raising PropertyChanged, so listeners are not told about
                // the replacement.
                if (this.beihilfeberechtigung == null)
                    this.beihilfeberechtigung = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosPKVBeihilfeberechtigung();

                return this.beihilfeberechtigung;
            }
            set
            {
                if (beihilfeberechtigung != null)
                {
                    // The child class does not override Equals, so this compares references:
                    // assigning a different instance with identical content still counts as a
                    // change and raises the event.
                    if (beihilfeberechtigung.Equals(value) == false)
                    {
                        this.beihilfeberechtigung = value;
                        this.OnPropertyChanged("Beihilfeberechtigung");
                    }
                }
                else
                {
                    this.beihilfeberechtigung = value;
                    this.OnPropertyChanged("Beihilfeberechtigung");
                }
            }
        }

        /// <summary>
        /// An element name on a List property writes each entry as its own StationaereLeistungen
        /// element directly inside this one, with no wrapper element; an empty list writes nothing.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute("StationaereLeistungen", Order=2)]
        public virtual System.Collections.Generic.List<UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosPKVStationaereLeistungen> StationaereLeistungen
        {
            get
            {
                if (this.stationaereLeistungen == null)
                    this.stationaereLeistungen = new global::System.Collections.Generic.List<UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosPKVStationaereLeistungen>();

                return this.stationaereLeistungen;
            }
            set
            {
                if (stationaereLeistungen != null)
                {
                    // List equality is reference equality, so only replacing the whole list raises
                    // PropertyChanged. Add, Remove and edits inside entries raise nothing on this
                    // class.
                    if (stationaereLeistungen.Equals(value) == false)
                    {
                        this.stationaereLeistungen = value;
                        this.OnPropertyChanged("StationaereLeistungen");
                    }
                }
                else
                {
                    this.stationaereLeistungen = value;
                    this.OnPropertyChanged("StationaereLeistungen");
                }
            }
        }
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Copying the delegate into a local keeps the null check and the invocation on one
        /// snapshot, so a handler removed on another thread in between cannot cause a
        /// NullReferenceException. With no subscribers the method does nothing.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Maps the Beihilfeberechtigung element, whose only content is the Kennzeichnung string. The
    /// outer class creates an instance on demand, so this element is present in output even when
    /// Kennzeichnung is null.
    /// </summary>
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace = "http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1")]
    public class UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosPKVBeihilfeberechtigung : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string kennzeichnung;

        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Kennzeichnung
        {
            get
            {
                return this.kennzeichnung;
            }
            set
            {
                // Same change rule as the other string setters: equal text is ignored, and a null
                // old value always leads to assignment and notification.
                if (kennzeichnung != null)
                {
                    if (kennzeichnung.Equals(value) == false)
                    {
                        this.kennzeichnung = value;
                        this.OnPropertyChanged("Kennzeichnung");
                    }
                }
                else
                {
                    this.kennzeichnung = value;
                    this.OnPropertyChanged("Kennzeichnung");
                }
            }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        public virtual void OnPropertyChanged(string propertyName)
        {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Maps one StationaereLeistungen entry of the outer list. Each decimal? value has a companion
    /// Specified flag. XmlSerializer reads the flag when writing and sets it when reading, so the
    /// caller must keep value and flag in step.
    /// </summary>
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace = "http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1")]
    public class UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosPKVStationaereLeistungen : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string stationaere_Wahlleistung_Unterkunft;
        
        /// <summary>
        /// Setting this value leaves prozentwert_Wahlleistung_UnterkunftSpecified unchanged; the
        /// element is written only while that flag is true.
        /// </summary>
        private decimal? prozentwert_Wahlleistung_Unterkunft;
        
        /// <summary>
        /// The companion property is marked XmlIgnore, so the flag itself never appears in the XML;
        /// it becomes true when a read document contains the matching element.
        /// </summary>
        private bool prozentwert_Wahlleistung_UnterkunftSpecified;
        
        private decimal? hoechstsatzWahlleistungUnterkunft;

        private bool hoechstsatzWahlleistungUnterkunftSpecified;
        
        private string stationaere_Wahlleistung_aerztliche_Behandlung;
        
        private decimal? prozentwert_Wahlleistung_aerztliche_Behandlung;
        
        private bool prozentwert_Wahlleistung_aerztliche_BehandlungSpecified;
        
        private string teilnahme_ClinicCard_Verfahren;

        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Stationaere_Wahlleistung_Unterkunft
        {
            get
            {
                return this.stationaere_Wahlleistung_Unterkunft;
            }
            set
            {
                if (stationaere_Wahlleistung_Unterkunft != null)
                {
                    if (stationaere_Wahlleistung_Unterkunft.Equals(value) == false)
                    {
                        this.stationaere_Wahlleistung_Unterkunft = value;
                        this.OnPropertyChanged("Stationaere_Wahlleistung_Unterkunft");
                    }
                }
                else
                {
                    this.stationaere_Wahlleistung_Unterkunft = value;
                    this.OnPropertyChanged("Stationaere_Wahlleistung_Unterkunft");
                }
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual decimal? Prozentwert_Wahlleistung_Unterkunft
        {
            get
            {
                return this.prozentwert_Wahlleistung_Unterkunft;
            }
            set
            {
                if (prozentwert_Wahlleistung_Unterkunft != null)
                {
                    // Decimal Equals compares numeric value, not scale. If 10 is stored and 10.0
                    // is assigned, nothing changes and no event fires, so the stored value keeps
                    // its scale of 10. A stored value replaced by null does raise the event.
                    if (prozentwert_Wahlleistung_Unterkunft.Equals(value) == false)
                    {
                        this.prozentwert_Wahlleistung_Unterkunft = value;
                        this.OnPropertyChanged("Prozentwert_Wahlleistung_Unterkunft");
                    }
                }
                else
                {
                    this.prozentwert_Wahlleistung_Unterkunft = value;
                    this.OnPropertyChanged("Prozentwert_Wahlleistung_Unterkunft");
                }
            }
        }
        
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public virtual bool Prozentwert_Wahlleistung_UnterkunftSpecified
        {
            get
            {
                return this.prozentwert_Wahlleistung_UnterkunftSpecified;
            }
            set
            {
                // Plain bool comparison: only a real flip between true and false assigns and
                // notifies. The nullable setters also fire on null over null.
                if (prozentwert_Wahlleistung_UnterkunftSpecified.Equals(value) == false)
                {
                    this.prozentwert_Wahlleistung_UnterkunftSpecified = value;
                    this.OnPropertyChanged("Prozentwert_Wahlleistung_UnterkunftSpecified");
                }
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual decimal? HoechstsatzWahlleistungUnterkunft
        {
            get
            {
                return this.hoechstsatzWahlleistungUnterkunft;
            }
            set
            {
                if (hoechstsatzWahlleistungUnterkunft != null)
                {
                    if (hoechstsatzWahlleistungUnterkunft.Equals(value) == false)
                    {
                        this.hoechstsatzWahlleistungUnterkunft = value;
                        this.OnPropertyChanged("HoechstsatzWahlleistungUnterkunft");
                    }
                }
                else
                {
                    this.hoechstsatzWahlleistungUnterkunft = value;
                    this.OnPropertyChanged("HoechstsatzWahlleistungUnterkunft");
                }
            }
        }
        
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public virtual bool HoechstsatzWahlleistungUnterkunftSpecified
        {
            get
            {
                return this.hoechstsatzWahlleistungUnterkunftSpecified;
            }
            set
            {
                if (hoechstsatzWahlleistungUnterkunftSpecified.Equals(value) == false)
                {
                    this.hoechstsatzWahlleistungUnterkunftSpecified = value;
                    this.OnPropertyChanged("HoechstsatzWahlleistungUnterkunftSpecified");
                }
            }
        }
        
        /// <summary>
        /// DataType integer carries the schema integer as a string. The setter compares ordinally,
        /// so "01" and "1" are different values and switching between them raises PropertyChanged.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="integer", Order=3)]
        public virtual string Stationaere_Wahlleistung_aerztliche_Behandlung
        {
            get
            {
                return this.stationaere_Wahlleistung_aerztliche_Behandlung;
            }
            set
            {
                if (stationaere_Wahlleistung_aerztliche_Behandlung != null)
                {
                    if (stationaere_Wahlleistung_aerztliche_Behandlung.Equals(value) == false)
                    {
                        this.stationaere_Wahlleistung_aerztliche_Behandlung = value;
                        this.OnPropertyChanged("Stationaere_Wahlleistung_aerztliche_Behandlung");
                    }
                }
                else
                {
                    this.stationaere_Wahlleistung_aerztliche_Behandlung = value;
                    this.OnPropertyChanged("Stationaere_Wahlleistung_aerztliche_Behandlung");
                }
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public virtual decimal? Prozentwert_Wahlleistung_aerztliche_Behandlung
        {
            get
            {
                return this.prozentwert_Wahlleistung_aerztliche_Behandlung;
            }
            set
            {
                if (prozentwert_Wahlleistung_aerztliche_Behandlung != null)
                {
                    if (prozentwert_Wahlleistung_aerztliche_Behandlung.Equals(value) == false)
                    {
                        this.prozentwert_Wahlleistung_aerztliche_Behandlung = value;
                        this.OnPropertyChanged("Prozentwert_Wahlleistung_aerztliche_Behandlung");
                    }
                }
                else
                {
                    this.prozentwert_Wahlleistung_aerztliche_Behandlung = value;
                    this.OnPropertyChanged("Prozentwert_Wahlleistung_aerztliche_Behandlung");
                }
            }
        }
        
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public virtual bool Prozentwert_Wahlleistung_aerztliche_BehandlungSpecified
        {
            get
            {
                return this.prozentwert_Wahlleistung_aerztliche_BehandlungSpecified;
            }
            set
            {
                if (prozentwert_Wahlleistung_aerztliche_BehandlungSpecified.Equals(value) == false)
                {
                    this.prozentwert_Wahlleistung_aerztliche_BehandlungSpecified = value;
                    this.OnPropertyChanged("Prozentwert_Wahlleistung_aerztliche_BehandlungSpecified");
                }
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public virtual string Teilnahme_ClinicCard_Verfahren
        {
            get
            {
                return this.teilnahme_ClinicCard_Verfahren;
            }
            set
            {
                if (teilnahme_ClinicCard_Verfahren != null)
                {
                    if (teilnahme_ClinicCard_Verfahren.Equals(value) == false)
                    {
                        this.teilnahme_ClinicCard_Verfahren = value;
                        this.OnPropertyChanged("Teilnahme_ClinicCard_Verfahren");
                    }
                }
                else
                {
                    this.teilnahme_ClinicCard_Verfahren = value;
                    this.OnPropertyChanged("Teilnahme_ClinicCard_Verfahren");
                }
            }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Same snapshot-then-invoke pattern as the outer class; handlers receive this entry as the
        /// sender, not the outer object.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
