/*
 * Holds two string values as an anonymous XML child type. UC_GeschuetzteVersichertendatenXML
 * creates one instance in its constructor and again in its getter whenever the field is null. Each
 * setter stores a changed value and raises PropertyChanged by property name.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using CardReader.ObjectModel.Extensions;
namespace eGK.V5_2.ObjectModel
{
	[XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2")]public  class UC_GeschuetzteVersichertendatenXMLZuzahlungsstatus : INotifyPropertyChanged {
		
		private string status;
		
		private string gueltig_bis;
		
		[XmlElementAttribute(DataType="integer", Order=0)]
		public virtual string Status {
			get {
				return this.status;
			}
			set {
				// Status is mapped to the XML Schema integer type but stored as a string, so
				// callers pass the digits as text.
				if (((this.status != null) 
							&& ((this.status.Equals(value) != true)))) {
					this.status = value;
					this.OnPropertyChanged("Status");
				}
				else if ((this.status == null)) {
					this.status = value;
					this.OnPropertyChanged("Status");
				}
			}
		}
		
		[XmlElementAttribute(Order=1)]
		public virtual string Gueltig_bis {
			get {
				return this.gueltig_bis;
			}
			set {
				if (((this.gueltig_bis != null) 
							&& ((this.gueltig_bis.Equals(value) != true)))) {
					this.gueltig_bis = value;
					this.OnPropertyChanged("Gueltig_bis");
				}
				else if ((this.gueltig_bis == null)) {
					this.gueltig_bis = value;
					this.OnPropertyChanged("Gueltig_bis");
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
