/*
 * Reads and writes the UC_GeschuetzteVersichertendatenXML document with XmlSerializer. The root
 * class holds a Zuzahlungsstatus child, two string elements and a CDM_VERSION attribute, and
 * raises PropertyChanged on each effective change. One serializer for the type is built on first
 * use and shared by all instances. Serialize writes the object through an XmlWriter into memory
 * and reads the bytes back as a string. The Deserialize overloads run the reverse path from a
 * string; the XDocument overload first picks the matching element and checks its namespace. The
 * bool overloads turn any exception into a false result.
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
    /// As the XmlRoot, this class is what Serialize and Deserialize handle directly; the
    /// Zuzahlungsstatus class is reached only through its property. Incoming documents must use
    /// this root name and namespace.
    /// </summary>
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace = "http://ws.gematik.de/fa/vsds/UC_GeschuetzteVersichertendatenXML/v5.1")]
    [global::System.Xml.Serialization.XmlRootAttribute(Namespace = "http://ws.gematik.de/fa/vsds/UC_GeschuetzteVersichertendatenXML/v5.1", IsNullable=false)]
    public class UC_GeschuetzteVersichertendatenXML : object, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Filled by the constructor and refilled by the getter, so a serialized document always
        /// contains a Zuzahlungsstatus element, empty when no values were set.
        /// </summary>
        private UC_GeschuetzteVersichertendatenXMLZuzahlungsstatus zuzahlungsstatus;

        private string besondere_Personengruppe;

        private string dMP_Kennzeichnung;

        /// <summary>
        /// Written as an attribute on the root element rather than as a child element; while null,
        /// the attribute is left out.
        /// </summary>
        private string cDM_VERSION;

        /// <summary>
        /// Static, so one serializer is shared by every instance; building an XmlSerializer
        /// generates mapping code, and reuse avoids repeating that cost.
        /// </summary>
        private static System.Xml.Serialization.XmlSerializer serializer;

        public UC_GeschuetzteVersichertendatenXML()
        {
            this.zuzahlungsstatus = new UC_GeschuetzteVersichertendatenXMLZuzahlungsstatus();
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual UC_GeschuetzteVersichertendatenXMLZuzahlungsstatus Zuzahlungsstatus
        {
            get
            {
                if (this.zuzahlungsstatus == null)
                    this.zuzahlungsstatus = new UC_GeschuetzteVersichertendatenXMLZuzahlungsstatus();

                return this.zuzahlungsstatus;
            }
            set
            {
                if (zuzahlungsstatus != null)
                {
                    // The Zuzahlungsstatus class does not override Equals, so this is a reference
                    // comparison: a new instance with equal values still raises PropertyChanged.
                    if (zuzahlungsstatus.Equals(value) == false)
                    {
                        this.zuzahlungsstatus = value;
                        this.OnPropertyChanged("Zuzahlungsstatus");
                    }
                }
                else
                {
                    this.zuzahlungsstatus = value;
                    this.OnPropertyChanged("Zuzahlungsstatus");
                }
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual string Besondere_Personengruppe
        {
            get
            {
                return this.besondere_Personengruppe;
            }
            set
            {
                if (besondere_Personengruppe != null)
                {
                    if (besondere_Personengruppe.Equals(value) == false)
                    {
                        this.besondere_Personengruppe = value;
                        this.OnPropertyChanged("Besondere_Personengruppe");
                    }
                }
                else
                {
                    this.besondere_Personengruppe = value;
                    this.OnPropertyChanged("Besondere_Personengruppe");
                }
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual string DMP_Kennzeichnung
        {
            get
            {
                return this.dMP_Kennzeichnung;
            }
            set
            {
                if (dMP_Kennzeichnung != null)
                {
                    if (dMP_Kennzeichnung.Equals(value) == false)
                    {
                        this.dMP_Kennzeichnung = value;
                        this.OnPropertyChanged("DMP_Kennzeichnung");
                    }
                }
                else
                {
                    this.dMP_Kennzeichnung = value;
                    this.OnPropertyChanged("DMP_Kennzeichnung");
                }
            }
        }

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
                // Built on the first call, then returned unchanged by later calls from any
                // instance.
                if (serializer == null)
                    serializer = new System.Xml.Serialization.XmlSerializer(typeof(UC_GeschuetzteVersichertendatenXML));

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
        /// Serializes current UC_GeschuetzteVersichertendatenXML object into an XML document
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
                // This encoding decides the bytes written and the encoding named in the XML
                // declaration.
                settings.Encoding = encoding;
                var writer = System.Xml.XmlWriter.Create(memoryStream, settings);
                UC_GeschuetzteVersichertendatenXML.Serializer.Serialize(writer, this);
                // Writing leaves the position at the end of the stream; without rewinding,
                // ReadToEnd would return an empty string.
                memoryStream.Seek(0, SeekOrigin.Begin);
                // StreamReader picks its decoding from a byte order mark when one was written, and
                // otherwise reads as UTF-8.
                streamReader = new StreamReader(memoryStream);
                return streamReader.ReadToEnd();
            }
            finally
            {
                // Both are null-checked because an exception can occur before either is assigned.
                // Disposing the reader also closes the stream, and a second Dispose on the
                // MemoryStream does no harm.
                if (streamReader != null) 
                    streamReader.Dispose();

                if (memoryStream != null)
                    memoryStream.Dispose();
            }
        }

        /// <summary>
        /// Serializes current UC_GeschuetzteVersichertendatenXML object into an XML document
        /// </summary>
        /// <returns>string XML value</returns>
        public virtual string Serialize()
        {
            // Defaults to UTF-8.
            return Serialize(Encoding.UTF8);
        }

        /// <summary>
        /// Deserializes workflow markup into an UC_GeschuetzteVersichertendatenXML object
        /// </summary>
        /// <param name="xml">string workflow markup to deserialize</param>
        /// <param name="obj">Output UC_GeschuetzteVersichertendatenXML object</param>
        /// <param name="exception">output Exception value if deserialize failed</param>
        /// <returns>true if this XmlSerializer can deserialize the object; otherwise, false</returns>
        public static bool Deserialize(string xml, out UC_GeschuetzteVersichertendatenXML obj, out System.Exception exception)
        {
            // Outputs are cleared first, so on any failure obj is null and exception holds the
            // cause; nothing is thrown to the caller.
            exception = null;
            obj = null;
            try
            {
                // Malformed XML, a wrong root name or namespace, or a null string makes the inner
                // call throw, and that ends here as a false result.
                obj = Deserialize(xml);
                return true;
            }
            catch (System.Exception ex)
            {
                exception = ex;
                return false;
            }
        }
        
        public static bool Deserialize(string xml, out UC_GeschuetzteVersichertendatenXML obj)
        {
            // Drops the exception, so callers learn only success or failure.
            System.Exception exception = null;
            return Deserialize(xml, out obj, out exception);
        }
        
        public static UC_GeschuetzteVersichertendatenXML Deserialize(string xml)
        {
            StringReader stringReader = null;
            try
            {
                // A null xml makes the StringReader constructor throw ArgumentNullException; parse
                // and mapping errors come from the serializer. The reader is disposed in finally
                // either way.
                stringReader = new StringReader(xml);
                return ((UC_GeschuetzteVersichertendatenXML)(UC_GeschuetzteVersichertendatenXML.Serializer.Deserialize(XmlReader.Create(stringReader))));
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
                // Reads the namespace from the class's own XmlType attribute, so it matches what
                // the serializer uses; null results only when the class carries no such attribute
                // or more than one.
                var attrs = typeof(UC_GeschuetzteVersichertendatenXML).GetCustomAttributes(typeof(XmlTypeAttribute), false) as XmlTypeAttribute[];
                if (attrs == null || attrs.Length != 1)
                    return null;
                return System.Xml.Linq.XNamespace.Get(attrs[0].Namespace);
            }
        }

        /// <summary>
        /// deserializes the given xml document into UC_GeschuetzteVersichertendatenXML object
        /// </summary>
        public static UC_GeschuetzteVersichertendatenXML Deserialize(System.Xml.Linq.XDocument document)
        {
            // Only the namespace part of this name is used below; the element itself comes from
            // FindNode, which is given the local name.
            System.Xml.Linq.XName name = UC_GeschuetzteVersichertendatenXML.Namespace + "UC_GeschuetzteVersichertendatenXML";
            System.Xml.Linq.XElement node = document.FindNode("UC_GeschuetzteVersichertendatenXML");
            // An element of the same name in another namespace yields null instead of an
            // exception, unlike the string overload.
            if (node == null || node.Name.Namespace != name.Namespace)
                return null;
            // ToString writes the element together with the namespace declaration it needs. The
            // string overload then parses that text, so parse errors still surface here as
            // exceptions.
            return Deserialize(node.ToString());
        }
        #endregion
    }
}
