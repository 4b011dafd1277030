/*
 * Hosts one RegionControlChrome over a RegionControl, with both its ParentControl and DataContext
 * set to that control. The visual collection backs VisualChildrenCount and GetVisualChild, and
 * ArrangeOverride stretches the chrome over the full arranged size. Each time layout asks for the
 * desired transform, the chrome receives an updated inverse scale.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
namespace Gradient.Windows.Controls
{
	public class RegionControlAdorner : Adorner
	{
        private VisualCollection visuals;
        private RegionControlChrome chrome;

        public RegionControlAdorner(RegionControl designerItem)
            : base(designerItem)
		{  
			SnapsToDevicePixels = true;

            chrome = new RegionControlChrome { ParentControl = designerItem, DataContext = designerItem };

			visuals = new VisualCollection(this);
			visuals.Add(chrome);           
		}

        

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransform result = base.GetDesiredTransform(transform);

            MatrixTransform matrixTransform = transform as MatrixTransform;

            if (matrixTransform != null)
            {
                Matrix matrix = matrixTransform.Matrix;

                // Reciprocal of the incoming matrix's scale factors; an M11 of 2 gives 0.5. The
                // base transform is still returned unchanged.
                ScaleTransform scale = new ScaleTransform(1 / matrix.M11, 1 / matrix.M22);

                chrome.ReverseTransform = scale;
            }

            return result;
        }

		protected override int VisualChildrenCount
		{
			get { return visuals.Count; }
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			chrome.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
		}

		protected override Visual GetVisualChild(int index)
		{
			return visuals[index];
		}
   }
}
