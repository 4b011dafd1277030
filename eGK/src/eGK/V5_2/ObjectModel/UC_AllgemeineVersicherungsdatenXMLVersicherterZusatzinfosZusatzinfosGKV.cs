/*
 * Holds Versichertenart as text and the Zusatzinfos_Abrechnung_GKV child, written in that order.
 * The child is created in the constructor and on any read that finds it null, so code can reach
 * the Kostenerstattung flags below without null checks.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
namespace eGK.V5_2.ObjectModel
{
	[XmlType(AnonymousType = true, Namespace = "http://ws.gematik.de/fa/vsdm/vsd/v5.2")]
	public partial class UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKV : INotifyPropertyChanged
	{
		public UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKV() { zusatzinfos_Abrechnung_GKV = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKV(); }
		private string versichertenart;
		[XmlElement(Order = 0)]
		public virtual string Versichertenart
		{
			get { return versichertenart; }
			// A null field always accepts the value and raises the event, so setting null on a
			// fresh object still notifies.
			set { if (versichertenart == null || !versichertenart.Equals(value)) { versichertenart = value; OnPropertyChanged("Versichertenart"); } }
		}

		private UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKV zusatzinfos_Abrechnung_GKV;
		[XmlElement(Order = 1)]
		public virtual UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKV Zusatzinfos_Abrechnung_GKV
		{
			// Lazy creation here does not raise PropertyChanged, unlike the setter.
			get { return zusatzinfos_Abrechnung_GKV ?? (zusatzinfos_Abrechnung_GKV = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKV()); }
			set { if (zusatzinfos_Abrechnung_GKV == null || !zusatzinfos_Abrechnung_GKV.Equals(value)) { zusatzinfos_Abrechnung_GKV = value; OnPropertyChanged("Zusatzinfos_Abrechnung_GKV"); } }
		}

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raised only when a handler is attached.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
		#endregion
	}
}
