/*
 * Maps XML in the UC_AllgemeineVersicherungsdatenXML v5.1 namespace onto a tree of mutable
 * objects, and converts between that tree and XML text with XmlSerializer. The root type owns one
 * lazily built static serializer, which every Serialize and Deserialize overload shares. Its
 * Namespace property, read from its own XmlTypeAttribute, lets the XDocument overload reject
 * elements from other namespaces. Below the root, Versicherter holds Versicherungsschutz (with
 * Kostentraeger and its AbrechnenderKostentraeger) and Zusatzinfos, whose Item takes one of two
 * alternative element types. Every setter raises PropertyChanged only when the stored value
 * differs or was null, and getters of class-typed children other than Item build an empty child
 * rather than return null.
 */
namespace eGK.V5_1.ObjectModel {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1", IsNullable=false)]
    public class UC_AllgemeineVersicherungsdatenXML : System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Shared by all instances and all Serialize/Deserialize calls; it stays null until the
        /// Serializer getter first runs, and is then reused for the life of the process.
        /// </summary>
        private static System.Xml.Serialization.XmlSerializer serializer;
        
        /// <summary>
        /// Backing field for the single child element; the constructor and the lazy getter keep it
        /// non-null, though the setter can still store null.
        /// </summary>
        private UC_AllgemeineVersicherungsdatenXMLVersicherter versicherterField;
        
        /// <summary>
        /// Holds the root's CDM_VERSION attribute; it has no default, so a new object serializes
        /// without this attribute until it is set.
        /// </summary>
        private string cDM_VERSIONField;
        
        /// <remarks/>
        public UC_AllgemeineVersicherungsdatenXML() {
            // Goes through the setter rather than the field, so PropertyChanged is raised here,
            // but no handler can be attached yet, so nobody receives it.
            this.Versicherter = new UC_AllgemeineVersicherungsdatenXMLVersicherter();
        }
        
        /// <summary>
        /// Gets the target namespace of the current XML-Schema...
        /// </summary>
        public static System.Xml.Linq.XNamespace Namespace {
            get {
                // Reflection on the root type itself; inherit is false, so only the attribute
                // declared directly on this class counts, and the namespace comes from its
                // Namespace argument.
                System.Xml.Serialization.XmlTypeAttribute[] attributes = ((System.Xml.Serialization.XmlTypeAttribute[])(typeof(UC_AllgemeineVersicherungsdatenXML).GetCustomAttributes(typeof(System.Xml.Serialization.XmlTypeAttribute), false)));
                // Returns null unless exactly one XmlTypeAttribute is found; with the single
                // attribute declared above, the namespace string is returned.
                if (((attributes == null) 
                            || (attributes.Length != 1))) {
                    return null;
                }
                // XNamespace.Get turns the attribute's string into the namespace object that the
                // XDocument overload combines with the root element name.
                return System.Xml.Linq.XNamespace.Get(attributes[0].Namespace);
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual UC_AllgemeineVersicherungsdatenXMLVersicherter Versicherter {
            get {
                // Lazy creation means callers never see null here: after Versicherter is set to
                // null, the next read stores and returns a fresh empty child, without raising
                // PropertyChanged.
                if ((this.versicherterField == null)) {
                    this.versicherterField = new UC_AllgemeineVersicherungsdatenXMLVersicherter();
                }
                return this.versicherterField;
            }
            set {
                // Change detection: with a non-null field, Equals decides; the shown types don't
                // override it, so a different instance raises the event even with identical
                // content. With a null field, the else branch stores and notifies unconditionally,
                // even when null is assigned again.
                if ((this.versicherterField != null)) {
                    if ((this.versicherterField.Equals(value) != true)) {
                        this.versicherterField = value;
                        this.OnPropertyChanged("Versicherter");
                    }
                }
                else {
                    this.versicherterField = value;
                    this.OnPropertyChanged("Versicherter");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public virtual string CDM_VERSION {
            get {
                return this.cDM_VERSIONField;
            }
            set {
                // Worked cases: field "5.1.0", set "5.1.0" → Equals true, nothing happens; set "x"
                // → stored and notified; set null → "5.1.0".Equals(null) is false, so null is
                // stored and notified; while the field is null, every assignment notifies.
                if ((this.cDM_VERSIONField != null)) {
                    if ((this.cDM_VERSIONField.Equals(value) != true)) {
                        this.cDM_VERSIONField = value;
                        this.OnPropertyChanged("CDM_VERSION");
                    }
                }
                else {
                    this.cDM_VERSIONField = value;
                    this.OnPropertyChanged("CDM_VERSION");
                }
            }
        }
        
        /// <summary>
        /// Gets a XmlSerializer that's able to serialize/deserialize <see cref="eGK.V5_1.ObjectModel.UC_AllgemeineVersicherungsdatenXML"/>
        /// </summary>
        private static System.Xml.Serialization.XmlSerializer Serializer {
            get {
                if ((serializer == null)) {
                    // Building an XmlSerializer for a type is costly, so it is done once here and
                    // cached in the static field.
                    serializer = new System.Xml.Serialization.XmlSerializer(typeof(UC_AllgemeineVersicherungsdatenXML));
                }
                return serializer;
            }
        }
        
        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <remarks/>
        public virtual void OnPropertyChanged(string propertyName) {
            // Copying the delegate to a local first means a handler removed by another thread
            // between the null check and the call cannot cause a NullReferenceException.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Serializes current <see cref="eGK.V5_1.ObjectModel.UC_AllgemeineVersicherungsdatenXML"/> object into an XML document
        /// </summary>
        /// <returns>string XML value</returns>
        public virtual string Serialize(System.Text.Encoding encoding) {
            System.IO.StreamReader streamReader = null;
            System.IO.MemoryStream memoryStream = null;
            try {
                memoryStream = new System.IO.MemoryStream();
                System.Xml.XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings();
                // The encoding controls the bytes the writer emits and the encoding named in the
                // XML declaration; the text is then decoded again below.
                xmlWriterSettings.Encoding = encoding;
                System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(memoryStream, xmlWriterSettings);
                // Writes this object and its whole child tree in the element order given by each
                // property's Order value; null string properties produce no element.
                Serializer.Serialize(xmlWriter, this);
                // The writer left the stream positioned at its end, so it is rewound before
                // reading; without this ReadToEnd would return an empty string.
                memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                streamReader = new System.IO.StreamReader(memoryStream);
                // ReadToEnd decodes the buffered bytes back into a string, which is the method's
                // result.
                return streamReader.ReadToEnd();
            }
            finally {
                // Both disposals are guarded because an exception can occur before either object
                // is created, leaving the variable null.
                if ((streamReader != null)) {
                    streamReader.Dispose();
                }
                if ((memoryStream != null)) {
                    memoryStream.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Serializes current <see cref="eGK.V5_1.ObjectModel.UC_AllgemeineVersicherungsdatenXML"/> object into an XML document
        /// </summary>
        /// <returns>string XML value</returns>
        public virtual string Serialize() {
            // UTF-8 is the encoding used when the caller gives none.
            return this.Serialize(System.Text.Encoding.UTF8);
        }
        
        /// <summary>
        /// Deserializes XML markup into an <see cref="eGK.V5_1.ObjectModel.UC_AllgemeineVersicherungsdatenXML"/> object
        /// </summary>
        /// <param name="exception">out parameter for any exception that might have been thrown</param> 
        /// <returns>true if deserialization succeeded, otherwise false.</returns>
        public static bool Deserialize(string xml, out UC_AllgemeineVersicherungsdatenXML obj, out System.Exception exception) {
            // Out parameters must be assigned on every path, so both start as null; on failure the
            // caller gets obj null and the caught exception.
            exception = null;
            obj = null;
            try {
                // Delegates to the throwing string overload, so both paths parse the same way.
                obj = Deserialize(xml);
                return true;
            }
            catch (System.Exception ex) {
                // Any exception is caught, including malformed XML or a root element that doesn't
                // match the serializer's type, and is reported through the out parameter instead
                // of propagating.
                exception = ex;
                return false;
            }
        }
        
        public static bool Deserialize(string xml, out UC_AllgemeineVersicherungsdatenXML obj) {
            System.Exception exception = null;
            // Same try pattern, but the exception is discarded; callers learn only success or
            // failure, and obj is null on failure.
            return Deserialize(xml, out obj, out exception);
        }
        
        public static UC_AllgemeineVersicherungsdatenXML Deserialize(string xml) {
            System.IO.StringReader stringReader = null;
            try {
                stringReader = new System.IO.StringReader(xml);
                // Throws on invalid input rather than returning null; the XmlReader reads from the
                // StringReader, and the cast is sound because the serializer was built for this
                // root type.
                return ((UC_AllgemeineVersicherungsdatenXML)(Serializer.Deserialize(System.Xml.XmlReader.Create(stringReader))));
            }
            finally {
                if ((stringReader != null)) {
                    stringReader.Dispose();
                }
            }
        }
        
        public static UC_AllgemeineVersicherungsdatenXML Deserialize(System.Xml.Linq.XDocument document) {
            // deserializes only on the matching namespace...
            System.Xml.Linq.XName rootName = (Namespace + "UC_AllgemeineVersicherungsdatenXML");
            // Looks up an element by local name only through CardReaderExtensions.FindNode; the
            // namespace is checked separately in the next condition.
            System.Xml.Linq.XElement element = CardReader.ObjectModel.Extensions.CardReaderExtensions.FindNode(document, "UC_AllgemeineVersicherungsdatenXML");
            // Rejects an element with the right local name but a different namespace, so XML of
            // another schema version with the same root name is not parsed into this model.
            if (((element != null) 
                        && (element.Name.Namespace == rootName.Namespace))) {
                // The matching element is turned back into markup with ToString and parsed again
                // by the string overload, which throws if that element can't be deserialized.
                return UC_AllgemeineVersicherungsdatenXML.Deserialize(element.ToString());
            }
            // Null means no element with this name, or one in a different namespace; unlike the
            // string overloads, this one signals "not found" by returning null instead of
            // throwing.
            return null;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1")]
    public class UC_AllgemeineVersicherungsdatenXMLVersicherter : System.ComponentModel.INotifyPropertyChanged {
        
        private UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutz versicherungsschutzField;
        
        private UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfos zusatzinfosField;
        
        /// <remarks/>
        public UC_AllgemeineVersicherungsdatenXMLVersicherter() {
            // Fields are set directly, so construction raises no events; a new Versicherter always
            // carries empty Versicherungsschutz and Zusatzinfos children.
            this.versicherungsschutzField = new UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutz();
            this.zusatzinfosField = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfos();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutz Versicherungsschutz {
            get {
                if ((this.versicherungsschutzField == null)) {
                    this.versicherungsschutzField = new UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutz();
                }
                return this.versicherungsschutzField;
            }
            set {
                if ((this.versicherungsschutzField != null)) {
                    // These classes don't override Equals, so this is a reference comparison:
                    // assigning the same instance is ignored, while any other instance is stored
                    // and notified.
                    if ((this.versicherungsschutzField.Equals(value) != true)) {
                        this.versicherungsschutzField = value;
                        this.OnPropertyChanged("Versicherungsschutz");
                    }
                }
                else {
                    this.versicherungsschutzField = value;
                    this.OnPropertyChanged("Versicherungsschutz");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfos Zusatzinfos {
            get {
                // Reading Zusatzinfos never yields null, so callers can go straight to
                // Zusatzinfos.Item, which itself may still be null.
                if ((this.zusatzinfosField == null)) {
                    this.zusatzinfosField = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfos();
                }
                return this.zusatzinfosField;
            }
            set {
                if ((this.zusatzinfosField != null)) {
                    if ((this.zusatzinfosField.Equals(value) != true)) {
                        this.zusatzinfosField = value;
                        this.OnPropertyChanged("Zusatzinfos");
                    }
                }
                else {
                    this.zusatzinfosField = value;
                    this.OnPropertyChanged("Zusatzinfos");
                }
            }
        }
        
        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <remarks/>
        public virtual void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1")]
    public class UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutz : System.ComponentModel.INotifyPropertyChanged {
        
        private string beginnField;
        
        private string endeField;
        
        private UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraeger kostentraegerField;
        
        /// <remarks/>
        public UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutz() {
            // Only the child object is prebuilt; Beginn and Ende stay null until set or read from
            // XML.
            this.kostentraegerField = new UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraeger();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Beginn {
            get {
                return this.beginnField;
            }
            set {
                // Beginn and Ende are plain strings, so their text is kept exactly as written,
                // without date parsing or validation here.
                if ((this.beginnField != null)) {
                    if ((this.beginnField.Equals(value) != true)) {
                        this.beginnField = value;
                        this.OnPropertyChanged("Beginn");
                    }
                }
                else {
                    this.beginnField = value;
                    this.OnPropertyChanged("Beginn");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual string Ende {
            get {
                return this.endeField;
            }
            set {
                if ((this.endeField != null)) {
                    if ((this.endeField.Equals(value) != true)) {
                        this.endeField = value;
                        this.OnPropertyChanged("Ende");
                    }
                }
                else {
                    this.endeField = value;
                    this.OnPropertyChanged("Ende");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraeger Kostentraeger {
            get {
                if ((this.kostentraegerField == null)) {
                    this.kostentraegerField = new UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraeger();
                }
                return this.kostentraegerField;
            }
            set {
                // Changes made inside the existing Kostentraeger raise events only on that child;
                // this property notifies only when the reference itself is replaced.
                if ((this.kostentraegerField != null)) {
                    if ((this.kostentraegerField.Equals(value) != true)) {
                        this.kostentraegerField = value;
                        this.OnPropertyChanged("Kostentraeger");
                    }
                }
                else {
                    this.kostentraegerField = value;
                    this.OnPropertyChanged("Kostentraeger");
                }
            }
        }
        
        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <remarks/>
        public virtual void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1")]
    public class UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraeger : System.ComponentModel.INotifyPropertyChanged {
        
        private string kostentraegerkennungField;
        
        private string kostentraegerlaendercodeField;
        
        private string nameField;
        
        private UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraegerAbrechnenderKostentraeger abrechnenderKostentraegerField;
        
        /// <remarks/>
        public UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraeger() {
            // Prebuilding AbrechnenderKostentraeger means a new Kostentraeger always serializes
            // that child element, even when it is empty.
            this.abrechnenderKostentraegerField = new UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraegerAbrechnenderKostentraeger();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer", Order=0)]
        public virtual string Kostentraegerkennung {
            // DataType integer maps this string to an xs:integer element while the model keeps its
            // value as text.
            get {
                return this.kostentraegerkennungField;
            }
            set {
                if ((this.kostentraegerkennungField != null)) {
                    if ((this.kostentraegerkennungField.Equals(value) != true)) {
                        this.kostentraegerkennungField = value;
                        this.OnPropertyChanged("Kostentraegerkennung");
                    }
                }
                else {
                    this.kostentraegerkennungField = value;
                    this.OnPropertyChanged("Kostentraegerkennung");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual string Kostentraegerlaendercode {
            get {
                return this.kostentraegerlaendercodeField;
            }
            set {
                if ((this.kostentraegerlaendercodeField != null)) {
                    if ((this.kostentraegerlaendercodeField.Equals(value) != true)) {
                        this.kostentraegerlaendercodeField = value;
                        this.OnPropertyChanged("Kostentraegerlaendercode");
                    }
                }
                else {
                    this.kostentraegerlaendercodeField = value;
                    this.OnPropertyChanged("Kostentraegerlaendercode");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual string Name {
            get {
                return this.nameField;
            }
            set {
                if ((this.nameField != null)) {
                    if ((this.nameField.Equals(value) != true)) {
                        this.nameField = value;
                        this.OnPropertyChanged("Name");
                    }
                }
                else {
                    this.nameField = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraegerAbrechnenderKostentraeger AbrechnenderKostentraeger {
            get {
                if ((this.abrechnenderKostentraegerField == null)) {
                    this.abrechnenderKostentraegerField = new UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraegerAbrechnenderKostentraeger();
                }
                return this.abrechnenderKostentraegerField;
            }
            set {
                // Same rule as the other class-typed setters: replacing the reference with another
                // instance notifies, and assigning null notifies, but the getter then supplies a
                // new empty object silently.
                if ((this.abrechnenderKostentraegerField != null)) {
                    if ((this.abrechnenderKostentraegerField.Equals(value) != true)) {
                        this.abrechnenderKostentraegerField = value;
                        this.OnPropertyChanged("AbrechnenderKostentraeger");
                    }
                }
                else {
                    this.abrechnenderKostentraegerField = value;
                    this.OnPropertyChanged("AbrechnenderKostentraeger");
                }
            }
        }
        
        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <remarks/>
        public virtual void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1")]
    public class UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraegerAbrechnenderKostentraeger : System.ComponentModel.INotifyPropertyChanged {
        
        private string kostentraegerkennungField;
        
        private string nameField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer", Order=0)]
        public virtual string Kostentraegerkennung {
            // Shares the xs:integer mapping of Kostentraeger.Kostentraegerkennung but belongs to
            // the nested billing element and has its own change event.
            get {
                return this.kostentraegerkennungField;
            }
            set {
                if ((this.kostentraegerkennungField != null)) {
                    if ((this.kostentraegerkennungField.Equals(value) != true)) {
                        this.kostentraegerkennungField = value;
                        this.OnPropertyChanged("Kostentraegerkennung");
                    }
                }
                else {
                    this.kostentraegerkennungField = value;
                    this.OnPropertyChanged("Kostentraegerkennung");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual string Name {
            get {
                return this.nameField;
            }
            set {
                if ((this.nameField != null)) {
                    if ((this.nameField.Equals(value) != true)) {
                        this.nameField = value;
                        this.OnPropertyChanged("Name");
                    }
                }
                else {
                    this.nameField = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }

        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <remarks/>
        public virtual void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1")]
    public class UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfos : System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// No constructor assigns this field, so Item stays null until set or filled during
        /// deserialization, and a null Item writes no child element.
        /// </summary>
        private object itemField;
        
        /// <remarks/>
        public UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfos() {
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ZusatzinfosGKV", typeof(UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKV), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("ZusatzinfosPKV", typeof(UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosPKV), Order=0)]
        public virtual object Item {
            get {
                // Unlike the class-typed getters elsewhere, this one creates nothing, so callers
                // must check for null and then test the runtime type.
                return this.itemField;
            }
            set {
                if ((this.itemField != null)) {
                    // Equals runs on whichever object Item currently holds, so whether two values
                    // count as equal depends on that object's runtime type.
                    if ((this.itemField.Equals(value) != true)) {
                        this.itemField = value;
                        this.OnPropertyChanged("Item");
                    }
                }
                else {
                    this.itemField = value;
                    this.OnPropertyChanged("Item");
                }
            }
        }
        
        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <remarks/>
        public virtual void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1")]
    public class UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKV : System.ComponentModel.INotifyPropertyChanged {
        
        private string rechtskreisField;
        
        private string versichertenartField;
        
        private string versichertenstatus_RSAField;
        
        private UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKV zusatzinfos_Abrechnung_GKVField;
        
        /// <remarks/>
        public UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKV() {
            // A new ZusatzinfosGKV always carries an empty Zusatzinfos_Abrechnung_GKV child, so
            // serializing it emits that element even when no value is set.
            this.zusatzinfos_Abrechnung_GKVField = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKV();
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Rechtskreis {
            get {
                return this.rechtskreisField;
            }
            set {
                // The three GKV strings serialize in the order of their Order values; null ones
                // are omitted.
                if ((this.rechtskreisField != null)) {
                    if ((this.rechtskreisField.Equals(value) != true)) {
                        this.rechtskreisField = value;
                        this.OnPropertyChanged("Rechtskreis");
                    }
                }
                else {
                    this.rechtskreisField = value;
                    this.OnPropertyChanged("Rechtskreis");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual string Versichertenart {
            get {
                return this.versichertenartField;
            }
            set {
                if ((this.versichertenartField != null)) {
                    if ((this.versichertenartField.Equals(value) != true)) {
                        this.versichertenartField = value;
                        this.OnPropertyChanged("Versichertenart");
                    }
                }
                else {
                    this.versichertenartField = value;
                    this.OnPropertyChanged("Versichertenart");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual string Versichertenstatus_RSA {
            get {
                return this.versichertenstatus_RSAField;
            }
            set {
                if ((this.versichertenstatus_RSAField != null)) {
                    if ((this.versichertenstatus_RSAField.Equals(value) != true)) {
                        this.versichertenstatus_RSAField = value;
                        this.OnPropertyChanged("Versichertenstatus_RSA");
                    }
                }
                else {
                    this.versichertenstatus_RSAField = value;
                    this.OnPropertyChanged("Versichertenstatus_RSA");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKV Zusatzinfos_Abrechnung_GKV {
            // Like the other lazy getters, this never returns null, even after null was assigned.
            get {
                if ((this.zusatzinfos_Abrechnung_GKVField == null)) {
                    this.zusatzinfos_Abrechnung_GKVField = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKV();
                }
                return this.zusatzinfos_Abrechnung_GKVField;
            }
            set {
                if ((this.zusatzinfos_Abrechnung_GKVField != null)) {
                    if ((this.zusatzinfos_Abrechnung_GKVField.Equals(value) != true)) {
                        this.zusatzinfos_Abrechnung_GKVField = value;
                        this.OnPropertyChanged("Zusatzinfos_Abrechnung_GKV");
                    }
                }
                else {
                    this.zusatzinfos_Abrechnung_GKVField = value;
                    this.OnPropertyChanged("Zusatzinfos_Abrechnung_GKV");
                }
            }
        }
        
        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <remarks/>
        public virtual void OnPropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsds/UC_AllgemeineVersicherungsdatenXML/v5.1")]
    public class UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKV : System.ComponentModel.INotifyPropertyChanged {
        
        private string kostenerstattung_ambulantField;
        
        private string kostenerstattung_stationaerField;
        
        private string wOPField;
        
        /// <remarks/>
        public UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKV() {
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer", Order=0)]
        public virtual string Kostenerstattung_ambulant {
            // Both Kostenerstattung properties map to xs:integer elements but are held and
            // compared as strings.
            get {
                return this.kostenerstattung_ambulantField;
            }
            set {
                if ((this.kostenerstattung_ambulantField != null)) {
                    if ((this.kostenerstattung_ambulantField.Equals(value) != true)) {
                        this.kostenerstattung_ambulantField = value;
                        this.OnPropertyChanged("Kostenerstattung_ambulant");
                    }
                }
                else {
                    this.kostenerstattung_ambulantField = value;
                    this.OnPropertyChanged("Kostenerstattung_ambulant");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer", Order=1)]
        public virtual string Kostenerstattung_stationaer {
            get {
                return this.kostenerstattung_stationaerField;
            }
            set {
                if ((this.kostenerstattung_stationaerField != null)) {
                    if ((this.kostenerstattung_stationaerField.Equals(value) != true)) {
                        this.kostenerstattung_stationaerField = value;
                        this.OnPropertyChanged("Kostenerstattung_stationaer");
                    }
                }
                else {
                    this.kostenerstattung_stationaerField = value;
                    this.OnPropertyChanged("Kostenerstattung_stationaer");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual string WOP {
            // WOP has no DataType, so it maps to a plain string element.
            get {
                return this.wOPField;
            }
            set {
                if ((this.wOPField != null)) {
                    if ((this.wOPField.Equals(value) != true)) {
                        this.wOPField = value;
                        this.OnPropertyChanged("WOP");
                    }
                }
                else {
                    this.wOPField = value;
                    this.OnPropertyChanged("WOP");
                }
            }
        }
        
        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <remarks/>
        public virtual void OnPropertyChanged(string propertyName) {
            // Each class in this tree keeps its own PropertyChanged; a change here does not reach
            // subscribers on ZusatzinfosGKV or any ancestor.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
