/*
 * Describes the coverage period with Beginn and Ende kept as plain strings, followed by the payer
 * in Kostentraeger. XmlSerializer writes them in the order 0, 1, 2 given on the elements.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
namespace eGK.V5_2.ObjectModel
{
	[XmlType(AnonymousType = true, Namespace = "http://ws.gematik.de/fa/vsdm/vsd/v5.2")]
	public partial class UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutz : INotifyPropertyChanged
	{

		#region Constructors

		public UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutz()
		{
			// The payer is created up front, so Kostentraeger and its nested billing payer can be
			// filled without null checks.
			kostentraeger = new UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraeger();
		}

		#endregion

		#region Fields

		private string beginn;
		[XmlElement(Order = 0)]
		public virtual string Beginn
		{
			get { return beginn; }
			// No date parsing happens here: any text is accepted and written back unchanged. A
			// null string is left out of the output.
			set { if (beginn == null || !beginn.Equals(value)) { beginn = value; OnPropertyChanged("Beginn"); } }
		}

		private string ende;
		[XmlElement(Order = 1)]
		public virtual string Ende
		{
			get { return ende; }
			set { if (ende == null || !ende.Equals(value)) { ende = value; OnPropertyChanged("Ende"); } }
		}

		private UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraeger kostentraeger;
		[XmlElement(Order = 2)]
		public virtual UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraeger Kostentraeger
		{
			// Returns a new empty payer if the field was set to null.
			get { return kostentraeger ?? (kostentraeger = new UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraeger()); }
			set { if (kostentraeger == null || !kostentraeger.Equals(value)) { kostentraeger = value; OnPropertyChanged("Kostentraeger"); } }
		}

		#endregion

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
		#endregion
	}
}
