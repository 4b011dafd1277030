/*
 * Ways an image can be scaled to the view, including none.
 */
namespace Gradient.Windows.Controls
{
    public enum ImageScaleMode { FitToZoom, FitToWindow, FitToHeight, FitToWidth, FitTo100Percent, None }
}
