/*
 * Holds the Kostenerstattung flags as element 0 and the WOP text as element 1. The flags object is
 * created in the constructor and recreated on read when null.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
namespace eGK.V5_2.ObjectModel
{
	[XmlType(AnonymousType = true, Namespace = "http://ws.gematik.de/fa/vsdm/vsd/v5.2")]
	public partial class UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKV : INotifyPropertyChanged
	{
		/// <summary>
		/// Created up front so a new object serializes with a Kostenerstattung element holding all
		/// four flags as false.
		/// </summary>
		public UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKV() { kostenerstattung = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKVKostenerstattung(); }
		private UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKVKostenerstattung kostenerstattung;
		[XmlElement(Order = 0)]
		public virtual UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKVKostenerstattung Kostenerstattung
		{
			// Callers can set flags through Kostenerstattung directly, but those changes raise
			// events on that object, not on this one.
			get { return kostenerstattung ?? (kostenerstattung = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKVKostenerstattung()); }
			set { if (kostenerstattung == null || !kostenerstattung.Equals(value)) { kostenerstattung = value; OnPropertyChanged("Kostenerstattung"); } }
		}

		private string wOP;
		[XmlElement(Order = 1)]
		public virtual string WOP
		{
			get { return wOP; }
			// WOP is copied as text without checks, and a null value is left out when serializing.
			set { if (wOP == null || !wOP.Equals(value)) { wOP = value; OnPropertyChanged("WOP"); } }
		}

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
		#endregion
	}
}
