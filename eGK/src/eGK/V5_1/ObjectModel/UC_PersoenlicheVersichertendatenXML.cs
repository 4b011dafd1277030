/*
 * Reads and writes the UC_PersoenlicheVersichertendatenXML document through a cached
 * XmlSerializer. The root object holds one Versicherter child and a CDM_VERSION attribute, and
 * both raise PropertyChanged when changed. Serialize goes from object to XmlWriter to memory to
 * string. The Deserialize overloads go from string to XmlReader to object, and the bool variants
 * report failure instead of throwing. The XDocument overload takes a larger document, keeps the
 * element found for this class's name only if its namespace matches, and parses that element's
 * text.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Text;
using CardReader.ObjectModel.Extensions;

namespace eGK.V5_1.ObjectModel
{
    /// <summary>
    /// Root element named after the class in this namespace; documents whose root differs in name
    /// or namespace are rejected by the serializer.
    /// </summary>
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace = "http://ws.gematik.de/fa/vsds/UC_PersoenlicheVersichertendatenXML/v5.1")]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "http://ws.gematik.de/fa/vsds/UC_PersoenlicheVersichertendatenXML/v5.1", IsNullable=false)]    
    public class UC_PersoenlicheVersichertendatenXML : object, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Kept non-null by the constructor and the getter. Since Versicherter in turn creates its
        /// Person, output always contains both elements.
        /// </summary>
        private UC_PersoenlicheVersichertendatenXMLVersicherter versicherter;

        private string cDM_VERSION;

        private static System.Xml.Serialization.XmlSerializer serializer;

        public UC_PersoenlicheVersichertendatenXML()
        {
            this.versicherter = new UC_PersoenlicheVersichertendatenXMLVersicherter();
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual UC_PersoenlicheVersichertendatenXMLVersicherter Versicherter
        {
            get
            {
                if (this.versicherter == null)
                    this.versicherter = new UC_PersoenlicheVersichertendatenXMLVersicherter();

                return this.versicherter;
            }
            set
            {
                if (versicherter != null)
                {
                    // Versicherter does not override Equals, so only assigning a different
                    // instance raises PropertyChanged, whatever its content.
                    if (versicherter.Equals(value) == false)
                    {
                        this.versicherter = value;
                        this.OnPropertyChanged("Versicherter");
                    }
                }
                else
                {
                    this.versicherter = value;
                    this.OnPropertyChanged("Versicherter");
                }
            }
        }

        /// <summary>
        /// Serialized as an attribute on the root element; a null value omits the attribute.
        /// </summary>
        [global::System.Xml.Serialization.XmlAttributeAttribute()]
        public virtual string CDM_VERSION
        {
            get
            {
                return this.cDM_VERSION;
            }
            set
            {
                if (cDM_VERSION != null)
                {
                    if (cDM_VERSION.Equals(value) == false)
                    {
                        this.cDM_VERSION = value;
                        this.OnPropertyChanged("CDM_VERSION");
                    }
                }
                else
                {
                    this.cDM_VERSION = value;
                    this.OnPropertyChanged("CDM_VERSION");
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private static System.Xml.Serialization.XmlSerializer Serializer
        {
            get
            {
                // Created once on first access and shared by every instance of this class.
                if (serializer == null)
                    serializer = new System.Xml.Serialization.XmlSerializer(typeof(UC_PersoenlicheVersichertendatenXML));

                return serializer;
            }
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #region Serialize/Deserialize

        /// <summary>
        /// Serializes current UC_PersoenlicheVersichertendatenXML object into an XML document
        /// </summary>
        /// <returns>string XML value</returns>
        public virtual string Serialize(Encoding encoding)
        {
            StreamReader streamReader = null;
            MemoryStream memoryStream = null;
            try
            {
                memoryStream = new MemoryStream();
                var settings = new System.Xml.XmlWriterSettings();
                settings.Encoding = encoding;
                // The writer sends its bytes straight into memoryStream; the text is recovered
                // from those bytes below.
                var writer = System.Xml.XmlWriter.Create(memoryStream, settings);
                UC_PersoenlicheVersichertendatenXML.Serializer.Serialize(writer, this);
                // Rewind so the reader starts at the first byte; otherwise nothing would be read.
                memoryStream.Seek(0, SeekOrigin.Begin);
                streamReader = new StreamReader(memoryStream);
                return streamReader.ReadToEnd();
            }
            finally
            {
                // Disposal runs whether or not serialization threw; the reader closes the stream
                // too, and the repeated Dispose is harmless.
                if (streamReader != null) 
                    streamReader.Dispose();

                if (memoryStream != null)
                    memoryStream.Dispose();
            }
        }

        /// <summary>
        /// Serializes current UC_PersoenlicheVersichertendatenXML object into an XML document
        /// </summary>
        /// <returns>string XML value</returns>
        public virtual string Serialize()
        {
            // Same as the encoding overload with UTF-8.
            return Serialize(Encoding.UTF8);
        }

        /// <summary>
        /// Deserializes workflow markup into an UC_PersoenlicheVersichertendatenXML object
        /// </summary>
        /// <param name="xml">string workflow markup to deserialize</param>
        /// <param name="obj">Output UC_PersoenlicheVersichertendatenXML object</param>
        /// <param name="exception">output Exception value if deserialize failed</param>
        /// <returns>true if this XmlSerializer can deserialize the object; otherwise, false</returns>
        public static bool Deserialize(string xml, out UC_PersoenlicheVersichertendatenXML obj, out System.Exception exception)
        {
            // Preset before the try, so obj stays null and exception is set whenever parsing
            // fails.
            exception = null;
            obj = null;
            try
            {
                obj = Deserialize(xml);
                return true;
            }
            catch (System.Exception ex)
            {
                exception = ex;
                return false;
            }
        }
        
        public static bool Deserialize(string xml, out UC_PersoenlicheVersichertendatenXML obj)
        {
            // Keeps only the success flag and the object, discarding any exception.
            System.Exception exception = null;
            return Deserialize(xml, out obj, out exception);
        }
        
        public static UC_PersoenlicheVersichertendatenXML Deserialize(string xml)
        {
            StringReader stringReader = null;
            try
            {
                // The XmlReader reads the whole string; the StringReader under it is disposed in
                // finally after success or failure.
                stringReader = new StringReader(xml);
                return ((UC_PersoenlicheVersichertendatenXML)(UC_PersoenlicheVersichertendatenXML.Serializer.Deserialize(XmlReader.Create(stringReader))));
            }
            finally
            {
                if (stringReader != null) 
                    stringReader.Dispose();
            }
        }

        /// <summary>
        /// xml namespace
        /// </summary>
        public static System.Xml.Linq.XNamespace Namespace
        {
            get
            {
                // The namespace is taken from the XmlType attribute on this class, keeping it in
                // step with the serializer mapping; null is returned unless exactly one such
                // attribute exists.
                var attrs = typeof(UC_PersoenlicheVersichertendatenXML).GetCustomAttributes(typeof(XmlTypeAttribute), false) as XmlTypeAttribute[];
                if (attrs == null || attrs.Length != 1)
                    return null;
                return System.Xml.Linq.XNamespace.Get(attrs[0].Namespace);
            }
        }

        /// <summary>
        /// deserializes the given xml document into UC_PersoenlicheVersichertendatenXML object
        /// </summary>
        public static UC_PersoenlicheVersichertendatenXML Deserialize(System.Xml.Linq.XDocument document)
        {
            System.Xml.Linq.XName name = UC_PersoenlicheVersichertendatenXML.Namespace + "UC_PersoenlicheVersichertendatenXML";
            System.Xml.Linq.XElement node = document.FindNode("UC_PersoenlicheVersichertendatenXML");
            // Returns null both when no element is found and when it sits in a different
            // namespace.
            if (node == null || node.Name.Namespace != name.Namespace)
                return null;
            // The element's text, including its namespace declaration, is parsed again by the
            // string overload, which still throws on bad content.
            return Deserialize(node.ToString());
        }

        #endregion

        /// <summary>
        /// Same URI as in the attributes above, converted once from a string to an XNamespace;
        /// combined with a local name it forms qualified names such as pvd_tns + "Versicherter".
        /// </summary>
        public static readonly System.Xml.Linq.XNamespace pvd_tns = "http://ws.gematik.de/fa/vsds/UC_PersoenlicheVersichertendatenXML/v5.1";
    }
}
