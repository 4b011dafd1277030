/*
 * Dialog for setting up one card reader device. On LayoutRoot load it creates a new
 * SetUpDeviceModel as DataContext, which ViewModel exposes. OK and Cancel set DialogResult,
 * closing the window with true or false for the opener to check.
 */
namespace CardReader.Silverlight.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class SetUpDevice : ChildWindow
    {
        public SetUpDevice()
        {
            this.InitializeComponent();
        }

        public SetUpDeviceModel ViewModel
        {
            // Null while DataContext is unset or holds another type.
            get { return this.DataContext as SetUpDeviceModel; }
            set { this.DataContext = value; }
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void LayoutRoot_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Replaces any model assigned earlier, so callers must fill the model after this
            // handler has run.
            this.ViewModel = new SetUpDeviceModel();
        }
    }
}
