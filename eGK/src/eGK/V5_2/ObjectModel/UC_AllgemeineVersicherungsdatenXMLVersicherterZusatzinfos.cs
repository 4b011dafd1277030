/*
 * Wraps ZusatzinfosGKV as its only element, which is created in the constructor and recreated on
 * read when null.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
namespace eGK.V5_2.ObjectModel
{
	[XmlType(AnonymousType = true, Namespace = "http://ws.gematik.de/fa/vsdm/vsd/v5.2")]
	public partial class UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfos : INotifyPropertyChanged
	{
		/// <summary>
		/// The child exists from construction, so nested data can be set directly.
		/// </summary>
		public UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfos() { zusatzinfosGKV = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKV(); }
		private UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKV zusatzinfosGKV;
		[XmlElement(Order = 0)]
		public virtual UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKV ZusatzinfosGKV
		{
			// Lazy creation means reading this property can change the object without raising
			// PropertyChanged.
			get { return zusatzinfosGKV ?? (zusatzinfosGKV = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKV()); }
			// A new instance replaces the old one and notifies listeners, while the same instance
			// changes nothing.
			set { if (zusatzinfosGKV == null || !zusatzinfosGKV.Equals(value)) { zusatzinfosGKV = value; OnPropertyChanged("ZusatzinfosGKV"); } }
		}

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
		#endregion
	}
}
