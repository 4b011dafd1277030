// Stand-in for Silverlight's System.Windows.Controls.ChildWindow, which WPF does not have, so that
// CardReader.Silverlight builds against WPF's reference assemblies. It is a plain WPF Window: as in
// Silverlight, Show does not block, and setting DialogResult closes the window.
namespace System.Windows.Controls
{
    public class ChildWindow : Window
    {
        private bool? dialogResult;

        public new bool? DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
                Close();
            }
        }
    }
}
