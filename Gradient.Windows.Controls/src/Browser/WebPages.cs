/*
 * A tab control whose WebPage property names the current tab and stays in step with the selection
 * in both directions. Add reuses a tab that already shows the same address or creates a new one,
 * then makes it current. Each change of WebPage raises WebPageChanged with the new tab, which may
 * be null.
 */
namespace Gradient.Windows.Controls.Browser
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public class WebPages : TabControl, INotifyPropertyChanged
    {
        public delegate void WebPageChangedEventHandler(object sender, WebPage webPage);
        public event WebPageChangedEventHandler WebPageChanged;

        public static readonly DependencyProperty WebPageProperty;

        public WebPages()
        {
        }

        public WebPage WebPage 
        {
            get { return (WebPage)this.GetValue(WebPageProperty); }
            set { this.SetValue(WebPageProperty, value); }
        }

        public IEnumerable<WebPage> Pages
        {
            // Enumerating throws if any item is not a WebPage.
            get { return this.Items.Cast<WebPage>(); }
        }

        public void Add(string url)
        {
            WebPage webPage = this.Pages.Where(p => p.Url == url).FirstOrDefault();
            if (webPage == null)
            {
                webPage = new WebPage(this);
                this.AddChild(webPage);
            }

            // For a reused tab the address is unchanged, so no navigation happens and the tab is
            // only brought to the front.
            webPage.Url = url;
            this.WebPage = webPage;

            this.OnPropertyChanged("Pages");
            this.OnPropertyChanged("Page");
        }

        /// <summary>
        /// A tab chosen by its header becomes the WebPage too.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // Selecting a tab sets WebPage, which sets SelectedValue back to the same tab; the
            // value then no longer changes, so the loop stops. Closing the current tab leaves
            // WebPage at the new selection, or null when no tab remains.
            this.WebPage = this.SelectedItem as WebPage;
        }

        private static void OnWebPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WebPage webPage = e.NewValue as WebPage;
            WebPages webPages = d as WebPages;

            webPages.SelectedValue = webPage;

            if (webPages.WebPageChanged != null)
                webPages.WebPageChanged(webPages, webPage);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChangedHandler = this.PropertyChanged;

            if (propertyChangedHandler != null)
                propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
        }

        static WebPages()
        {
            WebPageProperty = DependencyProperty.Register("WebPage", typeof(WebPage), typeof(WebPages),
                new UIPropertyMetadata(null, OnWebPageChanged));
        }
    }
}
