/*
 * Window whose view model, created with the window itself, drives the tabs. Open passes an address
 * to the view model, which shows it in a tab.
 */
namespace Gradient.Windows.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using Gradient.Windows.Controls.Browser;

    public partial class WebBrowserWindow : Window
    {
        private WebBrowserViewModel viewModel;

        public WebBrowserWindow()
        {
            this.InitializeComponent();

            this.viewModel = new WebBrowserViewModel(this);
            root.DataContext = this.viewModel;
        }

        public void Open(string url)
        {
            this.viewModel.Open(url);
        }
    }
}
