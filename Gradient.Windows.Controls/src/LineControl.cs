/*
 * Control with a bindable IsSelected flag and a theme-supplied default style. The static
 * property-changed callback forwards each change to a virtual instance method, so subclasses can
 * react to selection changes without registering metadata of their own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gradient.Windows.Controls
{
    public class LineControl : Control
    {
        static LineControl()
        {
            // The property is registered in the static constructor, so it exists before any
            // instance is created; the default is false.
            IsSelectedProperty = DependencyProperty.Register(
                "IsSelected",
                typeof(bool),
                typeof(LineControl),
                new UIPropertyMetadata(false, OnIsSelectedChanged));

            // WPF then looks up the default style keyed by the LineControl type rather than the
            // one inherited from Control.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LineControl),
                new FrameworkPropertyMetadata(typeof(LineControl)));
        }

        public static readonly DependencyProperty IsSelectedProperty;

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Called with the new value first and the old value second. The base does nothing.
        /// </summary>
        protected virtual void OnIsSelectedChanged(bool newValue, bool oldValue)
        {
        }

        private static void OnIsSelectedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            LineControl lineControl = sender as LineControl;

            // The as-cast skips any sender that is not a LineControl, while subclasses still
            // receive the call.
            if (lineControl != null)
            {
                lineControl.OnIsSelectedChanged((bool)e.NewValue, (bool)e.OldValue);
            }
        }
    }
}
