/*
 * Adorner that draws a tool's overlay by hosting one chrome element as its only visual child and
 * sizing it to the adorned element.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Gradient.Windows.Controls
{
    /// <summary>
    /// 选择区域
    /// </summary>
    public class DragRectToolAdorner : Adorner
    {
        private VisualCollection visuals;
        private FrameworkElement chromeElement;

        public DragRectToolAdorner(UIElement designerItem, ImageViewerTool tool, FrameworkElement chromeElement)
            : base(designerItem)
        {
            this.SnapsToDevicePixels = true;
            this.chromeElement = chromeElement;
            // The tool becomes the chrome's data context, so bindings in the chrome resolve
            // against the tool's properties.
            this.chromeElement.DataContext = tool;
            this.visuals = new VisualCollection(this);
            this.visuals.Add(this.chromeElement);
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return this.visuals.Count;
            }
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // The chrome gets the whole adorned area; its own alignment decides where inside it
            // sits.
            this.chromeElement.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.visuals[index];
        }
    }
}
