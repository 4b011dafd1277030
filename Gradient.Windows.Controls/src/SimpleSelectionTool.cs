/*
 * An ImageViewer tool named "Select areas" that only adds support for selection.
 */
using System.Windows;

namespace Gradient.Windows.Controls
{
    public class SimpleSelectionTool : ImageViewerTool
    {
        public SimpleSelectionTool()
        {
            this.DisplayName = "Select areas";
        }

        public override bool SupportsSelection
        {
            get
            {
                return true;
            }
        }
    }
}
