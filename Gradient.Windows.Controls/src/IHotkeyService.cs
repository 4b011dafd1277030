/*
 * Contract for registering an ImageViewer with a hotkey service.
 */
namespace Gradient.Windows.Controls
{
    public interface IHotkeyService
    {
        void RegisterImageViewer(ImageViewer imageViewer);
    }
}
