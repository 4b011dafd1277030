/*
 * User control hosting the device list. Once it has loaded, it creates a new SetUpDevicesModel as
 * DataContext, which ViewModel exposes. That model has no WebApi until one is assigned.
 */
namespace CardReader.Silverlight.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class SetUpDevices : UserControl
    {
        public SetUpDevices()
        {
            this.InitializeComponent();
        }

        public SetUpDevicesModel ViewModel
        {
            get { return this.DataContext as SetUpDevicesModel; }

            set
            {
                this.DataContext = value;
            }
        }

        private void OnSetUpDevicesLoaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel = new SetUpDevicesModel();
        }
    }
}
