/*
 * Reads a value through a WPF binding path at runtime. GetValue creates a throwaway helper, binds
 * its Value dependency property to the given source and path, and returns what the binding
 * delivered. Value changes pass from the static callback to the virtual instance method, which
 * subclasses can override. The non-generic class fixes T to Object.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Gradient.Windows.Controls
{
    class BindingHelper : BindingHelper<Object>
    {
    }

    class BindingHelper<T> : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T), typeof(BindingHelper<T>), new UIPropertyMetadata(default(T), OnValueChanged));

        public T Value
        {
            get { return (T)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected virtual void OnValueChanged(T newValue, T oldValue)
        { }

        private static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var vb = sender as BindingHelper<T>;
            // The as-cast skips senders of another type, while the value casts assume the old and
            // new values fit T.
            if (vb != null) vb.OnValueChanged((T)e.NewValue, (T)e.OldValue);
        }

        public static T GetValue(object source, string path)
        {
            BindingHelper<T> helper = new BindingHelper<T>();
            Binding b = new Binding(path);
            b.Source = source;
            BindingOperations.SetBinding(helper, BindingHelper<T>.ValueProperty, b);
            return helper.Value;
        }
    }
}
