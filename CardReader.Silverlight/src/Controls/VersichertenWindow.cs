/*
 * Window showing one Versicherter. The constructor that takes it first loads the markup through
 * the parameterless one, then sets a VersichertenViewModel as DataContext for the bindings. OK and
 * Cancel only set DialogResult, which closes the window.
 */
namespace CardReader.Silverlight.Controls
{
    using global::CardReader.ObjectModel;

    public partial class VersichertenWindow
    {
        public VersichertenWindow()
        {
            this.InitializeComponent();
        }

        public VersichertenWindow(Versicherter versicherter)
            : this()
        {
            // A null Versicherter is accepted, and the view model then shows an empty number.
            this.DataContext = new VersichertenViewModel(versicherter);
        }

        private void OKButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
