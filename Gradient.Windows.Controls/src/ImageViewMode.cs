/*
 * Which image, or combination of front and back images, is shown.
 */
namespace Gradient.Windows.Controls
{
    public enum ImageViewMode { ShowFrontImage, ShowMaskImage, ShowBackImage, ShowFrontImageOnBackImage, ShowFrontImageOnBackImageTransparent, FlipImages }
}
