/*
 * Holds one country-code string as an XML-serializable type in the namespace named by its
 * attributes, and raises PropertyChanged whenever its setter stores a value. The post-box address
 * class owns one instance of it as its Land child.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
namespace eGK.V5_2.ObjectModel
{
	[XmlTypeAttribute(Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2")][XmlRootAttribute(Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2", IsNullable=true)]public  class LandType : INotifyPropertyChanged {
		
		private string wohnsitzlaendercode;
		
		[XmlElementAttribute(Order=0)]
		public virtual string Wohnsitzlaendercode {
			get {
				return this.wohnsitzlaendercode;
			}
			set {
				// A notification is raised only on a real change or while the field is null.
				// Setting "A" over "A" does nothing, while setting null over null still assigns
				// and raises the event.
				if (((this.wohnsitzlaendercode != null) 
							&& ((this.wohnsitzlaendercode.Equals(value) != true)))) {
					this.wohnsitzlaendercode = value;
					this.OnPropertyChanged("Wohnsitzlaendercode");
				}
				else if ((this.wohnsitzlaendercode == null)) {
					this.wohnsitzlaendercode = value;
					this.OnPropertyChanged("Wohnsitzlaendercode");
				}
			}
		}
		
		public event PropertyChangedEventHandler PropertyChanged;
		public virtual void OnPropertyChanged(string propertyName) {
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null)) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
