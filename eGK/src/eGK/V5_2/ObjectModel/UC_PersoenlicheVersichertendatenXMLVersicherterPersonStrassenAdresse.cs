/*
 * Holds one street address for the v5.2 namespace, with the postal code, place, LandType, street,
 * house number and address addition written in that element order. New instances start with an
 * empty LandType and null strings. Each setter raises PropertyChanged when the stored value
 * differs or was null, and the Land getter rebuilds an empty LandType when none is stored.
 */
namespace eGK.V5_2.ObjectModel {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.gematik.de/fa/vsdm/vsd/v5.2")]
    public class UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresse : System.ComponentModel.INotifyPropertyChanged {
        
        private string postleitzahlField;
        
        private string ortField;
        
        /// <summary>
        /// Set by the constructor and restored by the Land getter whenever it is null, so reads of
        /// Land never see null.
        /// </summary>
        private LandType landField;
        
        private string strasseField;
        
        private string hausnummerField;
        
        private string anschriftenzusatzField;
        
        /// <remarks/>
        public UC_PersoenlicheVersichertendatenXMLVersicherterPersonStrassenAdresse() {
            // LandType is built with its parameterless constructor, so a new address always
            // serializes a Land element, even when nothing in it is set.
            this.landField = new LandType();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Postleitzahl {
            get {
                return this.postleitzahlField;
            }
            set {
                // Worked cases: field "10115", set "10115" → no event; set "20095" → stored and
                // notified; field null, set null → stored and notified anyway.
                if ((this.postleitzahlField != null)) {
                    if ((this.postleitzahlField.Equals(value) != true)) {
                        this.postleitzahlField = value;
                        this.OnPropertyChanged("Postleitzahl");
                    }
                }
                else {
                    this.postleitzahlField = value;
                    this.OnPropertyChanged("Postleitzahl");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual string Ort {
            get {
                return this.ortField;
            }
            set {
                if ((this.ortField != null)) {
                    if ((this.ortField.Equals(value) != true)) {
                        this.ortField = value;
                        this.OnPropertyChanged("Ort");
                    }
                }
                else {
                    this.ortField = value;
                    this.OnPropertyChanged("Ort");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual LandType Land {
            get {
                if ((this.landField == null)) {
                    this.landField = new LandType();
                }
                return this.landField;
            }
            set {
                // Change detection depends on LandType's Equals; replacing Land with null
                // notifies, but the next read silently stores a new empty LandType.
                if ((this.landField != null)) {
                    if ((this.landField.Equals(value) != true)) {
                        this.landField = value;
                        this.OnPropertyChanged("Land");
                    }
                }
                else {
                    this.landField = value;
                    this.OnPropertyChanged("Land");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual string Strasse {
            get {
                return this.strasseField;
            }
            set {
                if ((this.strasseField != null)) {
                    if ((this.strasseField.Equals(value) != true)) {
                        this.strasseField = value;
                        this.OnPropertyChanged("Strasse");
                    }
                }
                else {
                    this.strasseField = value;
                    this.OnPropertyChanged("Strasse");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public virtual string Hausnummer {
            get {
                return this.hausnummerField;
            }
            set {
                if ((this.hausnummerField != null)) {
                    if ((this.hausnummerField.Equals(value) != true)) {
                        this.hausnummerField = value;
                        this.OnPropertyChanged("Hausnummer");
                    }
                }
                else {
                    this.hausnummerField = value;
                    this.OnPropertyChanged("Hausnummer");
                }
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public virtual string Anschriftenzusatz {
            get {
                return this.anschriftenzusatzField;
            }
            set {
                // Anschriftenzusatz is the last element in the sequence; a null value writes no
                // element.
                if ((this.anschriftenzusatzField != null)) {
                    if ((this.anschriftenzusatzField.Equals(value) != true)) {
                        this.anschriftenzusatzField = value;
                        this.OnPropertyChanged("Anschriftenzusatz");
                    }
                }
                else {
                    this.anschriftenzusatzField = value;
                    this.OnPropertyChanged("Anschriftenzusatz");
                }
            }
        }

        /// <remarks/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <remarks/>
        public virtual void OnPropertyChanged(string propertyName) {
            // The local copy keeps the null check and the call on the same delegate even if
            // handlers are removed meanwhile.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
