/*
 * Backs the browser window. Url follows the address of the selected tab through the WebPages
 * WebPageChanged event, and the commands act on that address. Open and Update add or navigate tabs
 * in the window's WebPages, while Save downloads the current address to a file the user picks.
 * Failures in Save and Update are shown in an ExceptionWindow rather than thrown.
 */
namespace Gradient.Windows.Controls.Browser
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Net;
    using System.Windows.Controls;
    using Gradient.Windows.Input;
    using Microsoft.Win32;

    public class WebBrowserViewModel : INotifyPropertyChanged
    {
        private string url;
        public string Url
        {
            get { return this.url; }
            set { this.url = value; this.OnPropertyChanged("Url"); }
        }

        private WebBrowserWindow webBrowserWindow;
        public WebBrowserWindow WebBrowserWindow
        {
            get { return this.webBrowserWindow; }
        }

        public RelayCommand CloseCommand { get; private set; }
        public RelayCommand SaveCommand { get; private set; }
        public RelayCommand UpdateCommand { get; private set; }

        public WebBrowserViewModel(WebBrowserWindow webBrowserWindow)
        {
            this.webBrowserWindow = webBrowserWindow;
            // Keeps Url in step with whichever tab becomes current, including when no tab is
            // current.
            this.webBrowserWindow.WebPages.WebPageChanged += this.WebPageChanged;

            // Save and Update are enabled only while a tab is current.
            this.SaveCommand = new RelayCommand(cmd => { this.Save(); }, cmd => this.WebBrowserWindow.WebPages.WebPage != null);
            this.UpdateCommand = new RelayCommand(cmd => { this.Update(); }, cmd => this.WebBrowserWindow.WebPages.WebPage != null);
            this.CloseCommand = new RelayCommand(cmd => this.webBrowserWindow.Close());
        }

        private void WebPageChanged(object sender, WebPage webPage)
        {
            // When no tab is current, for example after the last tab closes, the address becomes
            // an empty string.
            this.Url = webPage == null ? String.Empty : webPage.Url;
        }

        internal void Open(string url)
        {
            this.webBrowserWindow.WebPages.Add(url);
        }

        public void Save()
        {
            try
            {
                // The suggested file name is the text after the last slash, so an address ending
                // in report.pdf suggests report.pdf.
                SaveFileDialog saveFileDialog = new SaveFileDialog { Title = "Datei speichern unter....", FileName = this.url.Split('/').Last() };
                // A cancelled or closed dialog returns false or null, and nothing is downloaded.
                if (!(saveFileDialog.ShowDialog() ?? false))
                    return;

                WebClient webClient = new WebClient();
                // Fetches the resource at the address with a blocking call, rather than saving
                // what the browser rendered.
                webClient.DownloadFile(new Uri(this.url), saveFileDialog.FileName);
            }
            catch (Exception ex)
            {
                new ExceptionWindow(ex, "Fehler beim Speichern").ShowDialog();
            }
        }

        public void Update()
        {
            try
            {
                // With no tabs open a new tab is created; otherwise the selected tab navigates to
                // the current address, or reloads when it shows that address already.
                if (this.webBrowserWindow.WebPages.Pages.Count() == 0)
                    this.webBrowserWindow.WebPages.Add(this.url);
                else if (this.webBrowserWindow.WebPages.WebPage.Url == this.url)
                    ((WebBrowser)this.webBrowserWindow.WebPages.WebPage.Content).Refresh();
                else
                    this.webBrowserWindow.WebPages.WebPage.Url = this.url;
            }
            catch (Exception ex)
            {
                new ExceptionWindow(ex, "Fehler beim Aktualisieren der Seite").ShowDialog();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
