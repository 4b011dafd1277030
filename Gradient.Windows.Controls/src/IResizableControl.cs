/*
 * Resizing width or height by a delta together with a position shift, each with a check
 * beforehand.
 */
namespace Gradient.Windows.Controls
{
    public interface IResizableControl
    {
        bool CanResizeWidth(double widthDelta, double xDelta);
        bool CanResizeHeight(double heightDelta, double yDelta);

        void ResizeWidth(double widthDelta, double xDelta);
        void ResizeHeight(double heightDelta, double yDelta);
    }
}
