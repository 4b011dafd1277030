/*
 * Maps the Versicherter child of the UC_PersoenlicheVersichertendatenXML document: a
 * Versicherten_ID string followed by a Person child. The constructor creates Person and the getter
 * recreates it when null. Setters raise PropertyChanged only when the stored value changes or was
 * null.
 */
using System.ComponentModel;
namespace eGK.V5_1.ObjectModel
{
    [global::System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace = "http://ws.gematik.de/fa/vsds/UC_PersoenlicheVersichertendatenXML/v5.1")]
    public class UC_PersoenlicheVersichertendatenXMLVersicherter : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string versicherten_ID;

        private UC_PersoenlicheVersichertendatenXMLVersicherterPerson person;

        public UC_PersoenlicheVersichertendatenXMLVersicherter()
        {
            this.person = new UC_PersoenlicheVersichertendatenXMLVersicherterPerson();
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Versicherten_ID
        {
            get
            {
                return this.versicherten_ID;
            }
            set
            {
                // Ordinal comparison: an equal ID raises nothing, while any assignment over a null
                // ID raises the event, even assigning null again.
                if (versicherten_ID != null)
                {
                    if (versicherten_ID.Equals(value) == false)
                    {
                        this.versicherten_ID = value;
                        this.OnPropertyChanged("Versicherten_ID");
                    }
                }
                else
                {
                    this.versicherten_ID = value;
                    this.OnPropertyChanged("Versicherten_ID");
                }
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual UC_PersoenlicheVersichertendatenXMLVersicherterPerson Person
        {
            get
            {
                // After Person is set to null, the next read builds a new empty instance here
                // without raising PropertyChanged.
                if (this.person == null)
                    this.person = new UC_PersoenlicheVersichertendatenXMLVersicherterPerson();

                return this.person;
            }
            set
            {
                if (person != null)
                {
                    if (person.Equals(value) == false)
                    {
                        this.person = value;
                        this.OnPropertyChanged("Person");
                    }
                }
                else
                {
                    this.person = value;
                    this.OnPropertyChanged("Person");
                }
            }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Snapshot of the handler so a concurrent unsubscribe between the null check and the
            // call cannot cause a NullReferenceException.
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
