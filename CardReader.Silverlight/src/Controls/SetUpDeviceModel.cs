/*
 * View model behind the device setup dialog. It holds the device to set up, the WebApi it talks to
 * and the port found for that device, and each setter raises PropertyChanged so bindings refresh.
 * FindPortCommand asks WebApi to search a port for the device's unique name. While the search
 * runs, the cursor is Wait and AllowSearch is false, and both are restored when it ends. The
 * opener must set WebApi and Device before the command runs.
 */
namespace CardReader.Silverlight.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;
    using CardReader.Core.Model;

    public class SetUpDeviceModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as the normal arrow and is switched to Wait only during a port search.
        /// </summary>
        private Cursor cursor = Cursors.Arrow;

        private DeviceData device;

        /// <summary>
        /// Zero until a search succeeds or a binding sets it. The opener reads it after the dialog
        /// closes with OK.
        /// </summary>
        private ushort port;

        private WebApi webApi;

        /// <summary>
        /// Lets the view disable the search button while a search runs, because FindPortCommand is
        /// built without a CanExecute predicate.
        /// </summary>
        private bool allowSearch;

        public SetUpDeviceModel()
        {
            this.AllowSearch = true;
            this.FindPortCommand = new RelayCommand(this.FindPort);
        }

        public RelayCommand FindPortCommand { get; set; }

        public Cursor Cursor
        {
            get { return this.cursor; }
            set { this.cursor = value; this.OnPropertyChanged("Cursor"); }
        }

        public WebApi WebApi
        {
            get { return this.webApi; }
            set { this.webApi = value; this.OnPropertyChanged("WebApi"); }
        }

        public DeviceData Device
        {
            get { return this.device; }
            set { this.device = value; this.OnPropertyChanged("Device"); }
        }

        public ushort Port
        {
            get { return this.port; }
            set { this.port = value; this.OnPropertyChanged("Port"); }
        }

        public bool AllowSearch
        {
            get { return this.allowSearch; }
            set { this.allowSearch = value; this.OnPropertyChanged("AllowSearch"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// async void has no caller to observe an error, so it is shown in a message box; search
        /// is allowed again and the cursor reset either way.
        /// </summary>
        private async void FindPort()
        {
            try
            {
                this.Cursor = Cursors.Wait;
                this.AllowSearch = false;
                // If WebApi or Device is null, this line throws and the catch below shows the
                // message. Port changes only when the call completes without throwing.
                this.Port = await this.WebApi.FindPortAutomatically(this.device.UniqueName, 1);
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message, "Fehler bei der Portsuche", MessageBoxButton.OK);
            }
            finally
            {
                this.AllowSearch = true;
                this.Cursor = Cursors.Arrow;
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
