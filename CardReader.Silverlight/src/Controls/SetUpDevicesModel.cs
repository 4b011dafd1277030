/*
 * View model for the card reader setup screen. Assigning WebApi starts the chain: CheckService
 * asks whether the service is available and stores the answer in IsEnabled. It then lists the
 * devices, or it shows ErrorService, whose OK retries the check. IsEnabled gates the read, list
 * and choose commands, and the setters of IsEnabled and Device raise CanExecuteChanged so bound
 * buttons follow. ChooseDevice opens SetUpDevice for the selected device and sends the chosen port
 * to WebApi.Setup. ReadCard fetches card data and shows it in VersichertenWindow.
 */
namespace CardReader.Silverlight.Controls
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using CardReader.Core.Model;

    public class SetUpDevicesModel : INotifyPropertyChanged
    {
        private Cursor cursor = Cursors.Arrow;

        private DeviceData device;

        private ObservableCollection<DeviceData> devices;

        private bool isEnabled;

        private WebApi webApi;

        public SetUpDevicesModel()
        {
            this.devices = new ObservableCollection<DeviceData>();
            // The read, list and choose commands stay disabled until the service check sets
            // IsEnabled, and choose also needs a selected Device. GetMessageCommand has no
            // predicate, so it can always run.
            this.ReadCommand = new RelayCommand(this.ReadCard, () => this.IsEnabled);
            this.ListDevicesCommand = new RelayCommand(this.ListDevices, () => this.IsEnabled);
            this.ChooseDeviceCommand = new RelayCommand(this.ChooseDevice, () => this.IsEnabled && this.Device != null);
            this.GetMessageCommand = new RelayCommand(this.GetMessage);
        }

        public RelayCommand ChooseDeviceCommand { get; set; }

        public RelayCommand GetMessageCommand { get; set; }

        public RelayCommand ListDevicesCommand { get; set; }

        public RelayCommand ReadCommand { get; set; }

        public Cursor Cursor
        {
            get { return this.cursor; }
            set { this.cursor = value; this.OnPropertyChanged("Cursor"); }
        }

        public ObservableCollection<DeviceData> Devices
        {
            get { return this.devices; }
            set { this.devices = value; this.OnPropertyChanged("Devices"); }
        }

        public WebApi WebApi
        {
            get { return this.webApi; }
            set 
            { 
                this.webApi = value;
                this.OnPropertyChanged("WebApi");
                // Every assignment starts a new service check, even with the same instance.
                this.CheckService();
            }
        }

        public DeviceData Device
        {
            get 
            {
                return this.device; 
            }

            set 
            { 
                this.device = value;
                this.OnPropertyChanged("Device");
                // ChooseDeviceCommand's predicate reads Device, so its button is checked again on
                // each selection change.
                this.ChooseDeviceCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsEnabled
        {
            get { return this.isEnabled; }

            // Private because only the service check decides it. A change refreshes all three
            // gated commands.
            private set
            {
                this.isEnabled = value;
                this.OnPropertyChanged("IsEnabled");
                this.ReadCommand.RaiseCanExecuteChanged();
                this.ListDevicesCommand.RaiseCanExecuteChanged();
                this.ChooseDeviceCommand.RaiseCanExecuteChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private async void CheckService()
        {
            try
            {
                this.Cursor = Cursors.Wait;
                // The result sets the commands' enabled state and decides which branch follows.
                this.IsEnabled = await this.WebApi.ServiceAvailable();
                if (!this.IsEnabled)
                {
                    // Subscribing to Closed after Show still works because the close comes later
                    // from the user. OK starts a new check, and Cancel leaves IsEnabled false.
                    var dlg = new ErrorService();
                    dlg.Show();
                    dlg.Closed += (sender, args) =>
                    {
                        if (dlg.DialogResult == true)
                        {
                            this.CheckService();
                        }
                    };
                }
                else
                {
                    this.ListDevices();
                }
            }
            finally
            {
                // Runs once the await finishes, so the cursor goes back to the arrow while the
                // error dialog is still open.
                this.Cursor = Cursors.Arrow;
            }
        }

        private async void ReadCard()
        {
            var card = await this.WebApi.GetData(false);
            // A null card gets a short message instead of a window.
            if (card == null)
            {
                MessageBox.Show("Keine Versichertendaten eingelesen");
            }
            else
            {
                new VersichertenWindow(card).Show();
            }
        }

        private void ChooseDevice()
        {
            var dlg = new SetUpDevice();
            // dlg.ViewModel is created only in the dialog's own LayoutRoot_OnLoaded handler, so
            // this handler needs that one to have run first. Assigning WebApi here starts no
            // service check, because SetUpDeviceModel's setter only notifies.
            dlg.Loaded += (sender, args) =>
                {
                    dlg.ViewModel.WebApi = this.WebApi;
                    dlg.ViewModel.Device = this.Device;
                };
            dlg.Show();
            // Setup runs only when the dialog closes with OK. Exceptions from Setup are shown in a
            // message box rather than escaping the async handler.
            dlg.Closed += async (sender, args) =>
                {
                    if (dlg.DialogResult == true)
                    {
                        try
                        {
                            // The port comes from the dialog, but the device name comes from this
                            // model's current Device. A failed setup shows why.
                            if (!await this.WebApi.Setup(this.Device.UniqueName, 1, dlg.ViewModel.Port))
                            {
                                MessageBox.Show(this.WebApi.Message, "Fehler beim Einrichten des Kartenlesers", MessageBoxButton.OK);
                            }
                            // Reached after success and after a false result alike, so the read
                            // button checks its state again either way.
                            this.ReadCommand.RaiseCanExecuteChanged();
                        }
                        catch (Exception x)
                        {
                            MessageBox.Show(x.Message, "Fehler beim Einrichten des Kartenlesers", MessageBoxButton.OK);
                        }
                    }
                };
        }

        private void GetMessage()
        {
            // Reads the field directly and shows the message the WebApi currently holds.
            MessageBox.Show(this.webApi.Message, "Zusatzinformation", MessageBoxButton.OK);
        }

        private async void ListDevices()
        {
            try
            {
                var devices = await this.WebApi.GetDevices();
                // A new collection replaces the old one, so the Devices binding is notified. A
                // null result from GetDevices makes the ObservableCollection constructor throw,
                // and the catch below shows that error.
                this.Devices = new ObservableCollection<DeviceData>(devices);

                if (this.Devices == null || this.Devices.Count == 0)
                {
                    // An empty list clears the selection, which also disables ChooseDeviceCommand.
                    this.Device = null;
                }
                else
                {
                    string uniqueName = await this.WebApi.GetCurrentReader();
                    // If the service names no current reader, the previous selection stays. A name
                    // that is not in the list gives null from FirstOrDefault and clears the
                    // selection.
                    if (!string.IsNullOrEmpty(uniqueName))
                    {
                        this.Device = this.Devices.FirstOrDefault(d => d.UniqueName == uniqueName);
                    }
                }
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message, "Fehler beim Ermitteln der bekannten Kartenlesertypen", MessageBoxButton.OK);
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
