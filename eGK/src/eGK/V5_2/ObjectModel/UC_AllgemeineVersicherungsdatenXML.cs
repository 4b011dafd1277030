/*
 * Root of the general insurance data tree, which always holds a Versicherter child and converts to
 * and from XML text through one shared XmlSerializer. Reading from an XDocument locates the root
 * element and checks its namespace against the one taken from the class's XmlType attribute. It
 * then reparses the element text through the string overload. The bool overloads wrap that
 * overload and report failure instead of throwing.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using CardReader.ObjectModel.Extensions;
namespace eGK.V5_2.ObjectModel
{
	[XmlType(AnonymousType = true, Namespace = "http://ws.gematik.de/fa/vsdm/vsd/v5.2")]
	[XmlRoot(Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2", IsNullable = false)]
	public partial class UC_AllgemeineVersicherungsdatenXML : INotifyPropertyChanged
	{
		public UC_AllgemeineVersicherungsdatenXML()
		{
			Versicherter = new UC_AllgemeineVersicherungsdatenXMLVersicherter();
		}

		public static XNamespace Namespace
		{
			get
			{
				// Reads the namespace from the XmlType attribute on this class. Anything other
				// than exactly one such attribute yields null.
				var attributes = typeof(UC_AllgemeineVersicherungsdatenXML).GetCustomAttributes(typeof(XmlTypeAttribute), false) as XmlTypeAttribute[];
				return attributes != null && attributes.Length == 1 ? XNamespace.Get(attributes[0].Namespace) : null;
			}
		}

		private UC_AllgemeineVersicherungsdatenXMLVersicherter versicherter;
		[XmlElement(Order = 0)]
		public virtual UC_AllgemeineVersicherungsdatenXMLVersicherter Versicherter
		{
			// The getter creates an empty child if the field is null, so callers never see null
			// here, even after Versicherter was set to null.
			get { return versicherter ?? (versicherter = new UC_AllgemeineVersicherungsdatenXMLVersicherter()); }
			set { if (versicherter == null || !versicherter.Equals(value)) { versicherter = value; OnPropertyChanged("Versicherter"); } }
		}

		private string cDM_VERSION;
		[XmlAttribute()]
		public virtual string CDM_VERSION
		{
			get { return cDM_VERSION; }
			set { if (cDM_VERSION == null || !cDM_VERSION.Equals(value)) { cDM_VERSION = value; OnPropertyChanged("CDM_VERSION"); } }
		}

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		private static XmlSerializer serializer;
		/// <summary>
		/// Built on first use and reused by every Serialize and Deserialize call, since creating an
		/// XmlSerializer is costly.
		/// </summary>
		private static XmlSerializer Serializer { get { return serializer ?? (serializer = new XmlSerializer(typeof(UC_AllgemeineVersicherungsdatenXML))); } }
		public virtual string Serialize()
		{
			StreamReader streamReader = null;
			MemoryStream memoryStream = null;
			try
			{
				memoryStream = new MemoryStream();
				Serializer.Serialize(memoryStream, this);
				// Rewinding is required: after Serialize the position is at the end of the stream,
				// and ReadToEnd would return an empty string.
				memoryStream.Seek(0, SeekOrigin.Begin);
				streamReader = new StreamReader(memoryStream);
				return streamReader.ReadToEnd();
			}
			finally
			{
				if (streamReader != null)
					streamReader.Dispose();
				if (memoryStream != null)
					memoryStream.Dispose();
			}
		}

		public static bool Deserialize(string xml, out UC_AllgemeineVersicherungsdatenXML obj, out System.Exception exception)
		{
			exception = null;
			obj = default(UC_AllgemeineVersicherungsdatenXML);
			// Any exception from parsing is caught and returned instead of thrown, and obj stays
			// null on failure.
			try { obj = Deserialize(xml); return true; }
			catch (Exception ex) { exception = ex; return false; }
		}
		public static bool Deserialize(string xml, out UC_AllgemeineVersicherungsdatenXML obj) { Exception exception = null; return Deserialize(xml, out obj, out exception); }
		public static UC_AllgemeineVersicherungsdatenXML Deserialize(string xml) { using (StringReader stringReader = new StringReader(xml)) { return (UC_AllgemeineVersicherungsdatenXML) Serializer.Deserialize(XmlReader.Create(stringReader)); } }
		public static UC_AllgemeineVersicherungsdatenXML Deserialize(System.Xml.Linq.XDocument document)
		{
			var name = Namespace + "UC_AllgemeineVersicherungsdatenXML";
			var element = document.FindNode("UC_AllgemeineVersicherungsdatenXML");
			// Null comes back when no element is found or its namespace differs, for example the
			// same element name in another namespace.
			return element != null && element.Name.Namespace == name.Namespace
			    ? Deserialize(element.ToString())
		    	: null;
		}
    }
}
