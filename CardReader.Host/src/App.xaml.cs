using System.Windows;

namespace CardReader.Host
{
    public partial class App : Application
    {
        private void OnExit(object sender, ExitEventArgs e)
        {
            // Keeps the user's choice of ShowInTaskbar for the next start.
            Host.Properties.Settings.Default.Save();
        }
    }
}
