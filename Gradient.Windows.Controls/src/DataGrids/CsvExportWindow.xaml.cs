/*
 * Dialog that creates its view model with itself as owner, so the commands can set DialogResult,
 * and exposes the view model so its choices can be read afterwards.
 */
namespace Gradient.Windows.Controls.DataGrids
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class CsvExportWindow : Window
    {
        private CsvExportViewModel viewModel;
        public CsvExportViewModel ViewModel
        {
            get { return this.viewModel; }
        }

        public CsvExportWindow()
        {
            this.InitializeComponent();

            this.viewModel = new CsvExportViewModel(this);

            this.Loaded += new RoutedEventHandler(this.CsvExportWindow_Loaded);
        }

        private void CsvExportWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Bindings to the view model resolve only once the window has loaded.
            this.DataContext = this.ViewModel;
        }
    }
}
