/*
 * Converts a coordinate for a given ImageViewer, and back again.
 */
namespace Gradient.Windows.Controls
{
    public interface ICoordinateTransformer
    {
        double Transform(ImageViewer imageViewer, double baseCoordinate);
        double TransformReverse(ImageViewer imageViewer, double baseCoordinate);
    }
}
