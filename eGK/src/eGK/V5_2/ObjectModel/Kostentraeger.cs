/*
 * Holds a payer's identifier, country code and name as XML strings in elements 0 to 2. Each setter
 * raises PropertyChanged when the stored value changes.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
namespace eGK.V5_2.ObjectModel
{
	[XmlType(Namespace = "http://ws.gematik.de/fa/vsdm/vsd/v5.2")]
	[XmlRoot(Namespace = "http://ws.gematik.de/fa/vsdm/vsd/v5.2", IsNullable = true)]
	public partial class Kostentraeger : INotifyPropertyChanged
	{
		private string kostentraegerkennung;
		/// <summary>
		/// The text is declared with the XML Schema integer type, but it is stored and set as a
		/// string.
		/// </summary>
		[XmlElement(Order = 0, DataType = "integer")]
		public virtual string Kostentraegerkennung
		{
			get { return kostentraegerkennung; }
			// A null field always takes the value and notifies, even if the new value is null too.
			// Otherwise Equals decides.
			set { if (kostentraegerkennung == null || !kostentraegerkennung.Equals(value)) { kostentraegerkennung = value; OnPropertyChanged("Kostentraegerkennung"); } }
		}

		private string kostentraegerlaendercode;
		[XmlElement(Order = 1)]
		public virtual string Kostentraegerlaendercode
		{
			get { return kostentraegerlaendercode; }
			set { if (kostentraegerlaendercode == null || !kostentraegerlaendercode.Equals(value)) { kostentraegerlaendercode = value; OnPropertyChanged("Kostentraegerlaendercode"); } }
		}

		private string name;
		[XmlElement(Order = 2)]
		public virtual string Name
		{
			get { return name; }
			set { if (name == null || !name.Equals(value)) { name = value; OnPropertyChanged("Name"); } }
		}

		#region INotifyPropertyChanged Members
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// The event is raised only when a handler is attached. The derived payer class also calls
		/// this.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName) { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
		#endregion
	}
}
