/*
 * Maps an XML root element to objects and back through XmlSerializer. The root owns three child
 * objects, each created in the constructor and again in its getter, so reading them never yields
 * null. Every setter stores a changed value and raises PropertyChanged with the property's name.
 * Serialize turns the current tree into a string through one shared serializer. The Deserialize
 * overloads rebuild a tree from a string or from a matching element inside an XDocument, either
 * throwing or reporting failure through out parameters.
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
	[XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2")][XmlRootAttribute(Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2", IsNullable=false)]public  class UC_GeschuetzteVersichertendatenXML : INotifyPropertyChanged {
		
		private UC_GeschuetzteVersichertendatenXMLZuzahlungsstatus zuzahlungsstatus;
		
		private string besonderePersonengruppe;
		
		private string dMP_Kennzeichnung;
		
		private UC_GeschuetzteVersichertendatenXMLSelektivvertraege selektivvertraege;
		
		private UC_GeschuetzteVersichertendatenXMLRuhenderLeistungsanspruch ruhenderLeistungsanspruch;
		
		private string cDM_VERSION;
		/// <summary>
		/// Pre-creates all three children so callers can fill chains such as
		/// Zuzahlungsstatus.Status without null checks. As a result, even an untouched instance
		/// serializes with an empty element for each child.
		/// </summary>
		public UC_GeschuetzteVersichertendatenXML() : base() {
			this.zuzahlungsstatus = new UC_GeschuetzteVersichertendatenXMLZuzahlungsstatus();
			this.selektivvertraege = new UC_GeschuetzteVersichertendatenXMLSelektivvertraege();
			this.ruhenderLeistungsanspruch = new UC_GeschuetzteVersichertendatenXMLRuhenderLeistungsanspruch();
		}
		/// <summary>
		/// Reads the namespace from this class's own XmlTypeAttribute through reflection, with
		/// inherited attributes excluded. It returns null unless exactly one such attribute is
		/// found. Deserialize(XDocument) uses it to reject elements from other namespaces.
		/// </summary>
		public static XNamespace Namespace {
			get {
				XmlTypeAttribute[] attrs;
				attrs = typeof(UC_GeschuetzteVersichertendatenXML).GetCustomAttributes(typeof(XmlTypeAttribute), false) as XmlTypeAttribute[];
				if (((attrs == null) || (attrs.Length != 1))) {
					return null;
				}
				return XNamespace.Get(attrs[0].Namespace);
			}
		}
		
		[XmlElementAttribute(Order=0)]
		public virtual UC_GeschuetzteVersichertendatenXMLZuzahlungsstatus Zuzahlungsstatus {
			get {
				// Replaces a child that was set to null, so the getter never returns null. This
				// replacement raises no PropertyChanged event.
				if (((this.zuzahlungsstatus == null))) {
					this.zuzahlungsstatus = new UC_GeschuetzteVersichertendatenXMLZuzahlungsstatus();
				}
				return this.zuzahlungsstatus;
			}
			set {
				// The child type does not override Equals, so this compares references. Assigning
				// the same instance does nothing, while a different instance with identical
				// content still counts as a change. Assigning null over a child raises the event,
				// and the next read installs a new empty child.
				if (((this.zuzahlungsstatus != null) 
							&& ((this.zuzahlungsstatus.Equals(value) != true)))) {
					this.zuzahlungsstatus = value;
					this.OnPropertyChanged("Zuzahlungsstatus");
				}
				else if ((this.zuzahlungsstatus == null)) {
					this.zuzahlungsstatus = value;
					this.OnPropertyChanged("Zuzahlungsstatus");
				}
			}
		}
		
		/// <summary>
		/// The element is declared with the XML Schema integer type, but the value is kept as text
		/// on the object side.
		/// </summary>
		[XmlElementAttribute(DataType="integer", Order=1)]
		public virtual string BesonderePersonengruppe {
			get {
				return this.besonderePersonengruppe;
			}
			set {
				if (((this.besonderePersonengruppe != null) 
							&& ((this.besonderePersonengruppe.Equals(value) != true)))) {
					this.besonderePersonengruppe = value;
					this.OnPropertyChanged("BesonderePersonengruppe");
				}
				else if ((this.besonderePersonengruppe == null)) {
					this.besonderePersonengruppe = value;
					this.OnPropertyChanged("BesonderePersonengruppe");
				}
			}
		}
		
		[XmlElementAttribute(DataType="integer", Order=2)]
		public virtual string DMP_Kennzeichnung {
			get {
				return this.dMP_Kennzeichnung;
			}
			set {
				if (((this.dMP_Kennzeichnung != null) 
							&& ((this.dMP_Kennzeichnung.Equals(value) != true)))) {
					this.dMP_Kennzeichnung = value;
					this.OnPropertyChanged("DMP_Kennzeichnung");
				}
				else if ((this.dMP_Kennzeichnung == null)) {
					this.dMP_Kennzeichnung = value;
					this.OnPropertyChanged("DMP_Kennzeichnung");
				}
			}
		}
		
		[XmlElementAttribute(Order=3)]
		public virtual UC_GeschuetzteVersichertendatenXMLSelektivvertraege Selektivvertraege {
			get {
				if (((this.selektivvertraege == null))) {
					this.selektivvertraege = new UC_GeschuetzteVersichertendatenXMLSelektivvertraege();
				}
				return this.selektivvertraege;
			}
			set {
				if (((this.selektivvertraege != null) 
							&& ((this.selektivvertraege.Equals(value) != true)))) {
					this.selektivvertraege = value;
					this.OnPropertyChanged("Selektivvertraege");
				}
				else if ((this.selektivvertraege == null)) {
					this.selektivvertraege = value;
					this.OnPropertyChanged("Selektivvertraege");
				}
			}
		}
		
		[XmlElementAttribute(Order=4)]
		public virtual UC_GeschuetzteVersichertendatenXMLRuhenderLeistungsanspruch RuhenderLeistungsanspruch {
			get {
				if (((this.ruhenderLeistungsanspruch == null))) {
					this.ruhenderLeistungsanspruch = new UC_GeschuetzteVersichertendatenXMLRuhenderLeistungsanspruch();
				}
				return this.ruhenderLeistungsanspruch;
			}
			set {
				if (((this.ruhenderLeistungsanspruch != null) 
							&& ((this.ruhenderLeistungsanspruch.Equals(value) != true)))) {
					this.ruhenderLeistungsanspruch = value;
					this.OnPropertyChanged("RuhenderLeistungsanspruch");
				}
				else if ((this.ruhenderLeistungsanspruch == null)) {
					this.ruhenderLeistungsanspruch = value;
					this.OnPropertyChanged("RuhenderLeistungsanspruch");
				}
			}
		}
		
		/// <summary>
		/// Written as an attribute on the root element rather than as a child element. Unlike the
		/// children, it is not pre-created and stays null until set.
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
		/// Built on first use and then reused by every instance, since constructing an
		/// XmlSerializer for a type is costly. Serialize and all Deserialize overloads go through
		/// it.
		/// </summary>
		private static XmlSerializer Serializer {
			get {
				if ((serializer == null)) {
					serializer = new XmlSerializer(typeof(UC_GeschuetzteVersichertendatenXML));
				}
				return serializer;
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Virtual, so a subclass can see every notification that the setters raise.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null)) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		/// <summary>
		/// Writes into a memory stream, rewinds it and reads it back as text. Without the Seek, the
		/// reader would start at the end and return an empty string. The reader and the stream are
		/// disposed in the finally block even when serialization throws.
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
		/// Exceptions from parsing do not escape this overload. On any exception, obj stays null,
		/// the exception is handed back and the result is false, so callers branch on the bool
		/// instead of catching.
		/// </summary>
		public static bool Deserialize(string xml, out UC_GeschuetzteVersichertendatenXML obj, out System.Exception exception) {
			exception = null;
			obj = default(UC_GeschuetzteVersichertendatenXML);
			try {
				obj = Deserialize(xml);
				return true;
			}
			catch (System.Exception ex) {
				exception = ex;
				return false;
			}
		}
		/// <summary>
		/// Same as the three-argument form, but discards the exception and keeps only the success
		/// flag and obj.
		/// </summary>
		public static bool Deserialize(string xml, out UC_GeschuetzteVersichertendatenXML obj) {
			System.Exception exception = null;
			return Deserialize(xml, out obj, out exception);
		}
		/// <summary>
		/// Throws whatever StringReader or XmlSerializer throws. Examples are null input, malformed
		/// XML, or a root element whose name or namespace does not match this class's XmlRoot
		/// mapping.
		/// </summary>
		public static UC_GeschuetzteVersichertendatenXML Deserialize(string xml) {
			StringReader stringReader = null;
			try {
				stringReader = new StringReader(xml);
				return ((UC_GeschuetzteVersichertendatenXML)(Serializer.Deserialize(System.Xml.XmlReader.Create(stringReader))));
			}
			finally {
				if ((stringReader != null)) {
					stringReader.Dispose();
				}
			}
		}
		/// <summary>
		/// Finds the element through the FindNode extension by local name, then accepts it only
		/// when its namespace equals this class's namespace. A same-named element in another
		/// namespace yields null rather than an exception. An accepted element is turned back into
		/// text and parsed by the string overload, so content the serializer rejects still throws
		/// here.
		/// </summary>
		public static UC_GeschuetzteVersichertendatenXML Deserialize(System.Xml.Linq.XDocument document) {
			XName xName = Namespace+"UC_GeschuetzteVersichertendatenXML";
			XElement node = document.FindNode("UC_GeschuetzteVersichertendatenXML");
			if (((node == null) 
						|| (node.Name.Namespace != xName.Namespace))) {
				return null;
			}
			return Deserialize(node.ToString());
		}
	}
	/// <summary>
	/// Anonymous XML type nested under the root. Its three string fields start null and are left
	/// out of the output until set. ArtDesRuhens is declared as a schema integer but held as text.
	/// </summary>
	[XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2")]public  class UC_GeschuetzteVersichertendatenXMLRuhenderLeistungsanspruch : INotifyPropertyChanged {
		
		private string beginn;
		
		private string ende;
		
		private string artDesRuhens;
		
		[XmlElementAttribute(Order=0)]
		public virtual string Beginn {
			get {
				return this.beginn;
			}
			set {
				// Example: with beginn null, setting null still raises the event. With beginn set,
				// assigning an equal string raises nothing.
				if (((this.beginn != null) 
							&& ((this.beginn.Equals(value) != true)))) {
					this.beginn = value;
					this.OnPropertyChanged("Beginn");
				}
				else if ((this.beginn == null)) {
					this.beginn = value;
					this.OnPropertyChanged("Beginn");
				}
			}
		}
		
		[XmlElementAttribute(Order=1)]
		public virtual string Ende {
			get {
				return this.ende;
			}
			set {
				if (((this.ende != null) 
							&& ((this.ende.Equals(value) != true)))) {
					this.ende = value;
					this.OnPropertyChanged("Ende");
				}
				else if ((this.ende == null)) {
					this.ende = value;
					this.OnPropertyChanged("Ende");
				}
			}
		}
		
		[XmlElementAttribute(DataType="integer", Order=2)]
		public virtual string ArtDesRuhens {
			get {
				return this.artDesRuhens;
			}
			set {
				if (((this.artDesRuhens != null) 
							&& ((this.artDesRuhens.Equals(value) != true)))) {
					this.artDesRuhens = value;
					this.OnPropertyChanged("ArtDesRuhens");
				}
				else if ((this.artDesRuhens == null)) {
					this.artDesRuhens = value;
					this.OnPropertyChanged("ArtDesRuhens");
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
	/// Anonymous child type of the root, with two integer-typed elements kept as strings and one
	/// plain string element. It holds no nested objects, so its constructor pre-creates nothing.
	/// </summary>
	[XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2")]public  class UC_GeschuetzteVersichertendatenXMLSelektivvertraege : INotifyPropertyChanged {
		
		private string aerztlich;
		
		private string zahnaerztlich;
		
		private string art;
		
		[XmlElementAttribute(DataType="integer", Order=0)]
		public virtual string Aerztlich {
			get {
				return this.aerztlich;
			}
			set {
				if (((this.aerztlich != null) 
							&& ((this.aerztlich.Equals(value) != true)))) {
					this.aerztlich = value;
					this.OnPropertyChanged("Aerztlich");
				}
				else if ((this.aerztlich == null)) {
					this.aerztlich = value;
					this.OnPropertyChanged("Aerztlich");
				}
			}
		}
		
		[XmlElementAttribute(DataType="integer", Order=1)]
		public virtual string Zahnaerztlich {
			get {
				return this.zahnaerztlich;
			}
			set {
				if (((this.zahnaerztlich != null) 
							&& ((this.zahnaerztlich.Equals(value) != true)))) {
					this.zahnaerztlich = value;
					this.OnPropertyChanged("Zahnaerztlich");
				}
				else if ((this.zahnaerztlich == null)) {
					this.zahnaerztlich = value;
					this.OnPropertyChanged("Zahnaerztlich");
				}
			}
		}
		
		[XmlElementAttribute(Order=2)]
		public virtual string Art {
			get {
				return this.art;
			}
			set {
				if (((this.art != null) 
							&& ((this.art.Equals(value) != true)))) {
					this.art = value;
					this.OnPropertyChanged("Art");
				}
				else if ((this.art == null)) {
					this.art = value;
					this.OnPropertyChanged("Art");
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
}
