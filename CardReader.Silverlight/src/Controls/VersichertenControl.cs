/*
 * User control whose constructor only loads its XAML markup.
 */
namespace CardReader.Silverlight.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class VersichertenControl : UserControl
    {
        public VersichertenControl()
        {
            this.InitializeComponent();
        }
    }
}
