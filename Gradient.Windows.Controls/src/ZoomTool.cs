/*
 * Drag-rectangle tool that zooms the ImageViewer to the dragged area; either Alt key is its
 * hotkey.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace Gradient.Windows.Controls
{
    public class ZoomTool : DragRectTool
    {
        public ZoomTool()
        {
            DisplayName = "Zoom";
        }

        protected override System.Collections.Generic.IEnumerable<HotkeyGroup> ProvideDefaultHotkeys()
        {
            List<HotkeyGroup> keys = new List<HotkeyGroup>();
            keys.Add(new HotkeyGroup(new Key[] { Key.LeftAlt }, ModifierKeys.Alt));
            keys.Add(new HotkeyGroup(new Key[] { Key.RightAlt }, ModifierKeys.Alt));
            return keys;
        }

        protected override void OnDragStarted(DragStartedEventArgs e)
        {
            base.OnDragStarted(e);
        }

        protected override void OnDragCompleted(DragCompletedEventArgs e)
        {
            base.OnDragCompleted(e);
            // Ignores rectangles under 16 units on either side, so a click or thin drag does not
            // zoom; for example, a 20 by 10 drag is discarded.
            if (CurrentRect.Width < 16 || CurrentRect.Height < 16)
            {
                return;
            }
            ImageViewer.ZoomTo(CurrentRect);
        }
    }
}
