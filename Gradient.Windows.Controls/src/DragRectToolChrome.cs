/*
 * Control with a default style keyed on its own type, used as the overlay content the drag tools
 * place in their adorner.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gradient.Windows.Controls
{
    public class DragRectToolChrome : Control
    {
        static DragRectToolChrome()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DragRectToolChrome), new FrameworkPropertyMetadata(typeof(DragRectToolChrome)));
        }

        public DragRectToolChrome()
        {
            // Top-left alignment keeps it at its desired size in the corner of the full-size slot
            // the adorner arranges, instead of stretching.
            this.HorizontalAlignment = HorizontalAlignment.Left;
            this.VerticalAlignment = VerticalAlignment.Top;
        }
    }
}
