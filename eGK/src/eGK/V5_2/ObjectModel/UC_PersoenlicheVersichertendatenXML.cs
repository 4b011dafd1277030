/*
 * Maps a second XML root element to a nested object tree and back through XmlSerializer. The root
 * holds one Versicherter, which holds an ID string and one Person. Person holds seven string
 * fields plus a PostfachAdresse and a StrassenAdresse, and the PostfachAdresse in turn holds a
 * LandType. Every object-valued child is created in its parent's constructor and recreated by its
 * getter when null, so chains like Versicherter.Person.PostfachAdresse.Land can be read and
 * written without null checks. Serialize and the Deserialize overloads work as in
 * UC_GeschuetzteVersichertendatenXML, using a serializer built once for this type.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.ComponentModel;
using CardReader.ObjectModel.Extensions;
namespace eGK.V5_2.ObjectModel
{
	[XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2")][XmlRootAttribute(Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2", IsNullable=false)]public  class UC_PersoenlicheVersichertendatenXML : INotifyPropertyChanged {
		
		private UC_PersoenlicheVersichertendatenXMLVersicherter versicherter;
		
		private string cDM_VERSION;
		/// <summary>
		/// Creating Versicherter runs its constructor, which creates Person, which creates both
		/// addresses and the PostfachAdresse's LandType. So one new root yields the whole empty
		/// tree.
		/// </summary>
		public UC_PersoenlicheVersichertendatenXML() : base() {
			this.versicherter = new UC_PersoenlicheVersichertendatenXMLVersicherter();
		}
		/// <summary>
		/// Same lookup as in the other root class. It returns null unless exactly one
		/// XmlTypeAttribute sits directly on this class, and otherwise returns that attribute's
		/// namespace.
		/// </summary>
		public static XNamespace Namespace {
			get {
				XmlTypeAttribute[] attrs;
				attrs = typeof(UC_PersoenlicheVersichertendatenXML).GetCustomAttributes(typeof(XmlTypeAttribute), false) as XmlTypeAttribute[];
				if (((attrs == null) || (attrs.Length != 1))) {
					return null;
				}
				return XNamespace.Get(attrs[0].Namespace);
			}
		}
		
		[XmlElementAttribute(Order=0)]
		public virtual UC_PersoenlicheVersichertendatenXMLVersicherter Versicherter {
			// Reading after Versicherter was set to null installs a fresh empty instance, with its
			// own pre-created Person. No PropertyChanged is raised for that.
			get {
				if (((this.versicherter == null))) {
					this.versicherter = new UC_PersoenlicheVersichertendatenXMLVersicherter();
				}
				return this.versicherter;
			}
			set {
				// UC_PersoenlicheVersichertendatenXMLVersicherter does not override Equals, so
				// this compares references. Replacing the child with another instance holding
				// equal data still raises the event.
				if (((this.versicherter != null) 
							&& ((this.versicherter.Equals(value) != true)))) {
					this.versicherter = value;
					this.OnPropertyChanged("Versicherter");
				}
				else if ((this.versicherter == null)) {
					this.versicherter = value;
					this.OnPropertyChanged("Versicherter");
				}
			}
		}
		
		/// <summary>
		/// Written as an attribute of the root element. It stays null, and is left out of the
		/// output, until assigned.
		/// </summary>
		[XmlAttributeAttribute()]
		public virtual string CDM_VERSION {
			get {
				return this.cDM_VERSION;
			}
			set {
				if (((this.cDM_VERSION != null) 
							&& ((this.cDM_VERSION.Equals(value) != true)))) {
					this.cDM_VERSION = value;
					this.OnPropertyChanged("CDM_VERSION");
				}
				else if ((this.cDM_VERSION == null)) {
					this.cDM_VERSION = value;
					this.OnPropertyChanged("CDM_VERSION");
				}
			}
		}
		
		private static XmlSerializer serializer;
		/// <summary>
		/// Created on first access and shared by all instances, so the cost of building the
		/// serializer is paid once.
		/// </summary>
		private static XmlSerializer Serializer {
			get {
				if ((serializer == null)) {
					serializer = new XmlSerializer(typeof(UC_PersoenlicheVersichertendatenXML));
				}
				return serializer;
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null)) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		/// <summary>
		/// Same round trip as UC_GeschuetzteVersichertendatenXML.Serialize: serialize into memory,
		/// rewind, read back as text, then dispose reader and stream whether or not serialization
		/// threw.
		/// </summary>
		public virtual string Serialize() {
			StreamReader streamReader = null;
			MemoryStream memoryStream = null;
			try {
				memoryStream = new MemoryStream();
				Serializer.Serialize(memoryStream, this);
				memoryStream.Seek(0, SeekOrigin.Begin);
				streamReader = new StreamReader(memoryStream);
				return streamReader.ReadToEnd();
			}
			finally {
				if ((streamReader != null)) {
					streamReader.Dispose();
				}
				if ((memoryStream != null)) {
					memoryStream.Dispose();
				}
			}
		}
		/// <summary>
		/// Turns any exception from the string overload into a false result, leaving obj null and
		/// passing the exception out.
		/// </summary>
		public static bool Deserialize(string xml, out UC_PersoenlicheVersichertendatenXML obj, out System.Exception exception) {
			exception = null;
			obj = default(UC_PersoenlicheVersichertendatenXML);
			try {
				obj = Deserialize(xml);
				return true;
			}
			catch (System.Exception ex) {
				exception = ex;
				return false;
			}
		}
		public static bool Deserialize(string xml, out UC_PersoenlicheVersichertendatenXML obj) {
			System.Exception exception = null;
			return Deserialize(xml, out obj, out exception);
		}
		/// <summary>
		/// Throws on null or malformed input, or on a root whose name or namespace does not match
		/// this class's XmlRoot mapping.
		/// </summary>
		public static UC_PersoenlicheVersichertendatenXML Deserialize(string xml) {
			StringReader stringReader = null;
			try {
				stringReader = new StringReader(xml);
				return ((UC_PersoenlicheVersichertendatenXML)(Serializer.Deserialize(System.Xml.XmlReader.Create(stringReader))));
			}
			finally {
				if ((stringReader != null)) {
					stringReader.Dispose();
				}
			}
		}
		/// <summary>
		/// Returns null, rather than throwing, when FindNode finds nothing or finds an element
		/// outside this class's namespace. Example: a document whose matching element sits in a
		/// different namespace returns null. An accepted element is turned back into text and
		/// parsed by the string overload.
		/// </summary>
		public static UC_PersoenlicheVersichertendatenXML Deserialize(System.Xml.Linq.XDocument document) {
			XName xName = Namespace+"UC_PersoenlicheVersichertendatenXML";
			XElement node = document.FindNode("UC_PersoenlicheVersichertendatenXML");
			if (((node == null) 
						|| (node.Name.Namespace != xName.Namespace))) {
				return null;
			}
			return Deserialize(node.ToString());
		}
	}
	/// <summary>
	/// Middle level of the tree. Its ID string is written before the Person element, as fixed by
	/// the Order values 0 and 1.
	/// </summary>
	[XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2")]public  class UC_PersoenlicheVersichertendatenXMLVersicherter : INotifyPropertyChanged {
		
		private string versicherten_ID;
		
		private UC_PersoenlicheVersichertendatenXMLVersicherterPerson person;
		/// <summary>
		/// Creates Person eagerly, which in turn creates both of its address objects.
		/// </summary>
		public UC_PersoenlicheVersichertendatenXMLVersicherter() : base() {
			this.person = new UC_PersoenlicheVersichertendatenXMLVersicherterPerson();
		}
		
		[XmlElementAttribute(Order=0)]
		public virtual string Versicherten_ID {
			get {
				return this.versicherten_ID;
			}
			set {
				if (((this.versicherten_ID != null) 
							&& ((this.versicherten_ID.Equals(value) != true)))) {
					this.versicherten_ID = value;
					this.OnPropertyChanged("Versicherten_ID");
				}
				else if ((this.versicherten_ID == null)) {
					this.versicherten_ID = value;
					this.OnPropertyChanged("Versicherten_ID");
				}
			}
		}
		
		[XmlElementAttribute(Order=1)]
		public virtual UC_PersoenlicheVersichertendatenXMLVersicherterPerson Person {
			get {
				if (((this.person == null))) {
					this.person = new UC_PersoenlicheVersichertendatenXMLVersicherterPerson();
				}
				return this.person;
			}
			set {
				if (((this.person != null) 
							&& ((this.person.Equals(value) != true)))) {
					this.person = value;
					this.OnPropertyChanged("Person");
				}
				else if ((this.person == null)) {
					this.person = value;
					this.OnPropertyChanged("Person");
				}
			}
		}
		
		public event PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null)) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	/// <summary>
	/// Holds seven string fields and two address objects. The Order values 0 to 8 fix the sequence
	/// in which the elements are written.
	/// </summary>
	[XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2")]public  class UC_PersoenlicheVersichertendatenXMLVersicherterPerson : INotifyPropertyChanged {
		
		private string geburtsdatum;
		
		private string vorname;
		
		private string nachname;
		
		private string geschlecht;
		
		private string vorsatzwort;
		
		private string namenszusatz;
		
		private string titel;
		
		private UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresse postfachAdresse;
		
		private UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresse strassenAdresse;
		/// <summary>
		/// Both addresses are created up front, so serializing an otherwise empty Person still
		/// emits empty PostfachAdresse and StrassenAdresse elements.
		/// </summary>
		public UC_PersoenlicheVersichertendatenXMLVersicherterPerson() : base() {
			this.postfachAdresse = new UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresse();
			this.strassenAdresse = new UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresse();
		}
		
		[XmlElementAttribute(Order=0)]
		public virtual string Geburtsdatum {
			get {
				return this.geburtsdatum;
			}
			set {
				if (((this.geburtsdatum != null) 
							&& ((this.geburtsdatum.Equals(value) != true)))) {
					this.geburtsdatum = value;
					this.OnPropertyChanged("Geburtsdatum");
				}
				else if ((this.geburtsdatum == null)) {
					this.geburtsdatum = value;
					this.OnPropertyChanged("Geburtsdatum");
				}
			}
		}
		
		[XmlElementAttribute(Order=1)]
		public virtual string Vorname {
			get {
				return this.vorname;
			}
			set {
				if (((this.vorname != null) 
							&& ((this.vorname.Equals(value) != true)))) {
					this.vorname = value;
					this.OnPropertyChanged("Vorname");
				}
				else if ((this.vorname == null)) {
					this.vorname = value;
					this.OnPropertyChanged("Vorname");
				}
			}
		}
		
		[XmlElementAttribute(Order=2)]
		public virtual string Nachname {
			get {
				return this.nachname;
			}
			set {
				if (((this.nachname != null) 
							&& ((this.nachname.Equals(value) != true)))) {
					this.nachname = value;
					this.OnPropertyChanged("Nachname");
				}
				else if ((this.nachname == null)) {
					this.nachname = value;
					this.OnPropertyChanged("Nachname");
				}
			}
		}
		
		[XmlElementAttribute(Order=3)]
		public virtual string Geschlecht {
			get {
				return this.geschlecht;
			}
			set {
				if (((this.geschlecht != null) 
							&& ((this.geschlecht.Equals(value) != true)))) {
					this.geschlecht = value;
					this.OnPropertyChanged("Geschlecht");
				}
				else if ((this.geschlecht == null)) {
					this.geschlecht = value;
					this.OnPropertyChanged("Geschlecht");
				}
			}
		}
		
		[XmlElementAttribute(Order=4)]
		public virtual string Vorsatzwort {
			get {
				return this.vorsatzwort;
			}
			set {
				if (((this.vorsatzwort != null) 
							&& ((this.vorsatzwort.Equals(value) != true)))) {
					this.vorsatzwort = value;
					this.OnPropertyChanged("Vorsatzwort");
				}
				else if ((this.vorsatzwort == null)) {
					this.vorsatzwort = value;
					this.OnPropertyChanged("Vorsatzwort");
				}
			}
		}
		
		[XmlElementAttribute(Order=5)]
		public virtual string Namenszusatz {
			get {
				return this.namenszusatz;
			}
			set {
				if (((this.namenszusatz != null) 
							&& ((this.namenszusatz.Equals(value) != true)))) {
					this.namenszusatz = value;
					this.OnPropertyChanged("Namenszusatz");
				}
				else if ((this.namenszusatz == null)) {
					this.namenszusatz = value;
					this.OnPropertyChanged("Namenszusatz");
				}
			}
		}
		
		[XmlElementAttribute(Order=6)]
		public virtual string Titel {
			get {
				return this.titel;
			}
			set {
				if (((this.titel != null) 
							&& ((this.titel.Equals(value) != true)))) {
					this.titel = value;
					this.OnPropertyChanged("Titel");
				}
				else if ((this.titel == null)) {
					this.titel = value;
					this.OnPropertyChanged("Titel");
				}
			}
		}
		
		[XmlElementAttribute(Order=7)]
		public virtual UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresse PostfachAdresse {
			get {
				if (((this.postfachAdresse == null))) {
					this.postfachAdresse = new UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresse();
				}
				return this.postfachAdresse;
			}
			set {
				if (((this.postfachAdresse != null) 
							&& ((this.postfachAdresse.Equals(value) != true)))) {
					this.postfachAdresse = value;
					this.OnPropertyChanged("PostfachAdresse");
				}
				else if ((this.postfachAdresse == null)) {
					this.postfachAdresse = value;
					this.OnPropertyChanged("PostfachAdresse");
				}
			}
		}
		
		[XmlElementAttribute(Order=8)]
		public virtual UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresse StrassenAdresse {
			// As with PostfachAdresse, a null field is replaced by a fresh address on read,
			// without notifying listeners.
			get {
				if (((this.strassenAdresse == null))) {
					this.strassenAdresse = new UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresse();
				}
				return this.strassenAdresse;
			}
			set {
				if (((this.strassenAdresse != null) 
							&& ((this.strassenAdresse.Equals(value) != true)))) {
					this.strassenAdresse = value;
					this.OnPropertyChanged("StrassenAdresse");
				}
				else if ((this.strassenAdresse == null)) {
					this.strassenAdresse = value;
					this.OnPropertyChanged("StrassenAdresse");
				}
			}
		}
		
		public event PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null)) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	/// <summary>
	/// Post-box address level. Its LandType child is the only object it owns, and it is created
	/// here and again lazily in the Land getter.
	/// </summary>
	[XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2")]public  class UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresse : INotifyPropertyChanged {
		
		private string postleitzahl;
		
		private string ort;
		
		private string postfach;
		
		private LandType land;
		public UC_PersoenlicheVersichertendatenXMLVersicherterPersonPostfachAdresse() : base() {
			this.land = new LandType();
		}
		
		[XmlElementAttribute(Order=0)]
		public virtual string Postleitzahl {
			get {
				return this.postleitzahl;
			}
			set {
				if (((this.postleitzahl != null) 
							&& ((this.postleitzahl.Equals(value) != true)))) {
					this.postleitzahl = value;
					this.OnPropertyChanged("Postleitzahl");
				}
				else if ((this.postleitzahl == null)) {
					this.postleitzahl = value;
					this.OnPropertyChanged("Postleitzahl");
				}
			}
		}
		
		[XmlElementAttribute(Order=1)]
		public virtual string Ort {
			get {
				return this.ort;
			}
			set {
				if (((this.ort != null) 
							&& ((this.ort.Equals(value) != true)))) {
					this.ort = value;
					this.OnPropertyChanged("Ort");
				}
				else if ((this.ort == null)) {
					this.ort = value;
					this.OnPropertyChanged("Ort");
				}
			}
		}
		
		[XmlElementAttribute(Order=2)]
		public virtual string Postfach {
			get {
				return this.postfach;
			}
			set {
				if (((this.postfach != null) 
							&& ((this.postfach.Equals(value) != true)))) {
					this.postfach = value;
					this.OnPropertyChanged("Postfach");
				}
				else if ((this.postfach == null)) {
					this.postfach = value;
					this.OnPropertyChanged("Postfach");
				}
			}
		}
		
		[XmlElementAttribute(Order=3)]
		public virtual LandType Land {
			get {
				if (((this.land == null))) {
					this.land = new LandType();
				}
				return this.land;
			}
			set {
				// LandType defines no Equals override, so only assigning another instance or null
				// counts as a change. After setting null, the next read of Land creates a new
				// empty LandType.
				if (((this.land != null) 
							&& ((this.land.Equals(value) != true)))) {
					this.land = value;
					this.OnPropertyChanged("Land");
				}
				else if ((this.land == null)) {
					this.land = value;
					this.OnPropertyChanged("Land");
				}
			}
		}
		
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Copies the event delegate to a local before the null check. A handler removed between
		/// the check and the call then cannot leave a null delegate to invoke.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null)) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
