/*
 * Holds the insured person's two child sections, Versicherungsschutz and Zusatzinfos, serialized
 * in that order. Each is created in the constructor and recreated on read whenever it is null, so
 * a path through them never hits null.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
namespace eGK.V5_2.ObjectModel
{
	[XmlType(AnonymousType = true, Namespace = "http://ws.gematik.de/fa/vsdm/vsd/v5.2")]
	public partial class UC_AllgemeineVersicherungsdatenXMLVersicherter : INotifyPropertyChanged
	{

		#region Constructors

		/// <summary>
		/// Both children exist from construction, so serializing a new object writes both elements,
		/// empty.
		/// </summary>
		public UC_AllgemeineVersicherungsdatenXMLVersicherter()
		{
			versicherungsschutz = new UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutz();
			zusatzinfos = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfos();
		}

		#endregion

		#region Fields

		private UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutz versicherungsschutz;
		[XmlElement(Order = 0)]
		public virtual UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutz Versicherungsschutz
		{
			get { return versicherungsschutz ?? (versicherungsschutz = new UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutz()); }
			// Assigning a different object replaces the child and raises PropertyChanged, while
			// assigning the same instance raises nothing. A null value is stored, but the getter
			// then hands out a fresh empty child.
			set { if (versicherungsschutz == null || !versicherungsschutz.Equals(value)) { versicherungsschutz = value; OnPropertyChanged("Versicherungsschutz"); } }
		}

		private UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfos zusatzinfos;
		[XmlElement(Order = 1)]
		public virtual UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfos Zusatzinfos
		{
			get { return zusatzinfos ?? (zusatzinfos = new UC_AllgemeineVersicherungsdatenXMLVersicherterZusatzinfos()); }
			set { if (zusatzinfos == null || !zusatzinfos.Equals(value)) { zusatzinfos = value; OnPropertyChanged("Zusatzinfos"); } }
		}

		#endregion

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
		#endregion
	}
}
