/*
 * Holds the choices of the CSV export dialog: the encodings the system provides, the picked
 * encoding and a Unicode flag, each raising PropertyChanged when set. Its two commands close the
 * owning window by setting its DialogResult, true for export and false for cancel.
 */
namespace Gradient.Windows.Controls.DataGrids
{
    using Gradient.Windows.Input;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using Microsoft.Win32;
    using Gradient.Windows.Controls;
    using System.ComponentModel;

    public class CsvExportViewModel : INotifyPropertyChanged
    {
        private System.Text.EncodingInfo encodingInfo;
        private System.Text.EncodingInfo[] encodingInfos;

        private bool unicode;
        public RelayCommand ExportCommand { get; private set; }
        public RelayCommand CancelCommand { get; private set; }

        public CsvExportViewModel(CsvExportWindow window)
        {
            // The list is fetched once here, and EncodingInfo starts null, so nothing is
            // preselected.
            this.encodingInfos = System.Text.Encoding.GetEncodings();
            // Export stays disabled until an encoding is picked. Setting DialogResult closes a
            // window that was shown with ShowDialog.
            this.ExportCommand = new RelayCommand(cmd => window.DialogResult = true, cmd => this.EncodingInfo != null);
            this.CancelCommand = new RelayCommand(cmd => window.DialogResult = false);
        }

        public System.Text.EncodingInfo EncodingInfo
        {
            get { return this.encodingInfo; }
            set { this.encodingInfo = value; this.OnPropertyChanged("EncodingInfo"); }
        }

        public System.Text.EncodingInfo[] EncodingInfos
        {
            get { return this.encodingInfos; }
            set { this.encodingInfos = value; this.OnPropertyChanged("EncodingInfos"); }
        }

        public bool Unicode
        {
            get { return this.unicode; }
            set { this.unicode = value; this.OnPropertyChanged("Unicode"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChangedHandler = this.PropertyChanged;
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
