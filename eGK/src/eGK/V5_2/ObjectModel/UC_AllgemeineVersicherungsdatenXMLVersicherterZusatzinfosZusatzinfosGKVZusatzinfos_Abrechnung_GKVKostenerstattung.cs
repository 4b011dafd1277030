/*
 * Holds four yes/no flags, each serialized as its own element in the order given. PropertyChanged
 * is raised only when a flag actually changes value.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
namespace eGK.V5_2.ObjectModel
{
	[XmlType(AnonymousType = true, Namespace = "http://ws.gematik.de/fa/vsdm/vsd/v5.2")]
	public partial class UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfosZusatzinfosGKVZusatzinfos_Abrechnung_GKVKostenerstattung : INotifyPropertyChanged
	{
		/// <summary>
		/// Defaults to false. As a value type without a Specified companion, every flag is always
		/// written, so false cannot be told apart from unset.
		/// </summary>
		private bool aerztlicheVersorgung;
		[XmlElement(Order = 0)]
		public virtual bool AerztlicheVersorgung
		{
			get { return aerztlicheVersorgung; }
			// No null check is needed for bool: setting false on a new object raises nothing, and
			// setting true raises once.
			set { if (!aerztlicheVersorgung.Equals(value)) { aerztlicheVersorgung = value; OnPropertyChanged("AerztlicheVersorgung"); } }
		}

		private bool zahnaerztlicheVersorgung;
		[XmlElement(Order = 1)]
		public virtual bool ZahnaerztlicheVersorgung
		{
			get { return zahnaerztlicheVersorgung; }
			set { if (!zahnaerztlicheVersorgung.Equals(value)) { zahnaerztlicheVersorgung = value; OnPropertyChanged("ZahnaerztlicheVersorgung"); } }
		}

		private bool stationaererBereich;
		[XmlElement(Order = 2)]
		public virtual bool StationaererBereich
		{
			get { return stationaererBereich; }
			set { if (!stationaererBereich.Equals(value)) { stationaererBereich = value; OnPropertyChanged("StationaererBereich"); } }
		}

		private bool veranlassteLeistungen;
		[XmlElement(Order = 3)]
		public virtual bool VeranlassteLeistungen
		{
			get { return veranlassteLeistungen; }
			set { if (!veranlassteLeistungen.Equals(value)) { veranlassteLeistungen = value; OnPropertyChanged("VeranlassteLeistungen"); } }
		}

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Each setter calls this with its own property name, and no handler attached means no
		/// event.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
		#endregion
	}
}
