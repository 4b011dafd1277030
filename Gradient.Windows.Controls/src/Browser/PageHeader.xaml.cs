/*
 * Loads this control's XAML, which provides the Button and Label WebPage uses.
 */
namespace Gradient.Windows.Controls.Browser
{
    using System.Windows.Controls;

    public partial class PageHeader : UserControl
    {
        public PageHeader()
        {
            this.InitializeComponent();
        }
    }
}
