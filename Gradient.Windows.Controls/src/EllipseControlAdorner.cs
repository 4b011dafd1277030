using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Gradient.Windows.Controls
{
    /// <summary>
    /// Hosts one EllipseControlChrome over the adorned control and keeps it unscaled when the view
    /// is zoomed.
    /// </summary>
    public class EllipseControlAdorner : Adorner
    {
        // To store and manage the adorner's visual children.
        private VisualCollection visuals;
        private EllipseControlChrome chrome;

        public EllipseControlAdorner(Control designerItem) : base(designerItem)
        {
            this.SnapsToDevicePixels = true;

            this.chrome = new EllipseControlChrome();
            // Chrome bindings resolve against the adorned control itself.
            this.chrome.DataContext = designerItem;

            // Add the visuals
            this.visuals = new VisualCollection(this);
            this.visuals.Add(this.chrome);
        }

        // Gives the chrome a transform that cancels the scaling applied to the adorned element.
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransform result = base.GetDesiredTransform(transform);
            var mt = transform as MatrixTransform;
            if (mt != null)
            {
                Matrix m = mt.Matrix;
                // At zoom 2 the chrome gets a scale of 0.5, so its decoration keeps its on-screen
                // size. Other transform kinds leave ReverseTransform as it was, and the base
                // result is returned unchanged.
                var scale = new ScaleTransform(1 / m.M11, 1 / m.M22);
                this.chrome.ReverseTransform = scale;
            }
            return result;
        }

        // Specifies the number of visual children the adorner has.
        protected override int VisualChildrenCount
        {
            get
            {
                return this.visuals.Count;
            }
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // The chrome fills the whole adorner area.
            this.chrome.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        // Override the VisualChildrenCount and GetVisualChild properties
        // to interface with the adorner's visual collection.
        protected override Visual GetVisualChild(int index) { return this.visuals[index]; }
    }
}
