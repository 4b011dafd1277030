/*
 * Creates the window's view model, binds it as data context, enables minimising to the tray with
 * the model's icon, and disposes the model on close.
 */
using System.Windows;

namespace CardReader.Host
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            var viewModel = new MainViewModel(this);
            DataContext = viewModel;
            MinimizeToTray.Enable(this, viewModel.Icon);
            // Disposing the model stops the service.
            Closed += (sender, e) => viewModel.Dispose();
        }
    }
}
