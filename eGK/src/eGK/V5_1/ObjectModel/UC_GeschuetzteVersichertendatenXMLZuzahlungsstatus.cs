/*
 * Maps the Zuzahlungsstatus child of the UC_GeschuetzteVersichertendatenXML document: a Status
 * string followed by a Gueltig_bis string. Each setter raises PropertyChanged when it stores a
 * different value or replaces null.
 */
using System.ComponentModel;
namespace eGK.V5_1.ObjectModel
{
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace = "http://ws.gematik.de/fa/vsds/UC_GeschuetzteVersichertendatenXML/v5.1")]
    public class UC_GeschuetzteVersichertendatenXMLZuzahlungsstatus : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string status;

        private string gueltig_bis;
        
        /// <summary>
        /// DataType integer keeps the schema integer as text. The ordinal comparison in the setter
        /// treats "1" and "01" as different values, so switching between them raises
        /// PropertyChanged.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(DataType="integer", Order=0)]
        public virtual string Status
        {
            get
            {
                return this.status;
            }
            set
            {
                if (status != null)
                {
                    if (status.Equals(value) == false)
                    {
                        this.status = value;
                        this.OnPropertyChanged("Status");
                    }
                }
                else
                {
                    this.status = value;
                    this.OnPropertyChanged("Status");
                }
            }
        }

        /// <summary>
        /// No DataType is given, so this class does no format check on Gueltig_bis; a null value
        /// leaves the element out of the output.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual string Gueltig_bis
        {
            get
            {
                return this.gueltig_bis;
            }
            set
            {
                if (gueltig_bis != null)
                {
                    if (gueltig_bis.Equals(value) == false)
                    {
                        this.gueltig_bis = value;
                        this.OnPropertyChanged("Gueltig_bis");
                    }
                }
                else
                {
                    this.gueltig_bis = value;
                    this.OnPropertyChanged("Gueltig_bis");
                }
            }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Takes a snapshot of the handler before invoking it, so a concurrent unsubscribe cannot
        /// make it null between the check and the call.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
