/*
 * Dialog shown when the service check fails. OK sets DialogResult to true and Cancel sets it to
 * false, which closes the window and tells the opener whether to retry.
 */
namespace CardReader.Silverlight.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class ErrorService : ChildWindow
    {
        public ErrorService()
        {
            this.InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
