/*
 * A tab holding a WebBrowser as its content and a PageHeader as its header. Setting Url navigates
 * the browser and relabels the header. The header's button removes the tab from its WebPages owner
 * and disposes the browser.
 */
namespace Gradient.Windows.Controls.Browser
{
    using System; 
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public class WebPage : TabItem
    {
        public static readonly DependencyProperty UrlProperty;

        private WebBrowser webBrowser;
        private PageHeader pageHeader;
        private WebPages pages;

        public WebPage(WebPages pages)
        {
            this.pages = pages;

            this.webBrowser = new WebBrowser();
            this.Content = this.webBrowser;

            this.pageHeader = new PageHeader();
            this.pageHeader.Button.Click += (s, e) =>
            {
                this.pages.Items.Remove(this);
                this.webBrowser.Dispose();
            };
            this.Header = this.pageHeader;
        }


        public string Url 
        {
            get { return (string)this.GetValue(UrlProperty); }
            set { this.SetValue(UrlProperty, value); }
        }

        private static void OnUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string url = e.NewValue as string;
            WebPage webPage = d as WebPage;
            // This callback runs only when Url actually changes, so assigning the same address
            // again does not reload, and Update calls Refresh for that case. A relative or
            // malformed address throws here when the Uri is built.
            webPage.webBrowser.Navigate(new Uri(url));
            webPage.pageHeader.Label.Content = url.Split('/', '\\').Last();
        }

        static WebPage()
        {
            UrlProperty = DependencyProperty.Register("Url", typeof(string), typeof(WebPage), new UIPropertyMetadata(String.Empty, OnUrlChanged));
        }
    }
}
