/*
 * Extends the payer with a nested AbrechnenderKostentraeger, itself a plain Kostentraeger, which
 * is created in the constructor and again on read if null. Change notifications go through the
 * inherited PropertyChanged event and OnPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
namespace eGK.V5_2.ObjectModel
{
	[XmlType(AnonymousType = true, Namespace = "http://ws.gematik.de/fa/vsdm/vsd/v5.2")]
	public partial class UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraeger : Kostentraeger, INotifyPropertyChanged
	{
		public UC_AllgemeineVersicherungsdatenXMLVersicherterVersicherungsschutzKostentraeger() { abrechnenderKostentraeger = new Kostentraeger(); }
		private Kostentraeger abrechnenderKostentraeger;
		[XmlElement(Order = 0)]
		public virtual Kostentraeger AbrechnenderKostentraeger
		{
			get { return abrechnenderKostentraeger ?? (abrechnenderKostentraeger = new Kostentraeger()); }
			// Replacing the nested payer raises the base class's event with this property name.
			set { if (abrechnenderKostentraeger == null || !abrechnenderKostentraeger.Equals(value)) { abrechnenderKostentraeger = value; OnPropertyChanged("AbrechnenderKostentraeger"); } }
		}

	}
}
