/*
 * Lets an object be told to recompute its coordinates.
 */
namespace Gradient.Windows.Controls
{
    public interface INeedsCoordinateUpdate
    {
        void UpdateCoordinates();
    }
}
