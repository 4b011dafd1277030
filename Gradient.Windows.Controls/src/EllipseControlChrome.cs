/*
 * Supplies the visual content of the ellipse's selection adorner as a templated control.
 * EllipseControlAdorner creates it with the adorned ellipse as DataContext. It sets
 * ReverseTransform to a scale that undoes the adorned element's matrix scaling, which the template
 * can then use. DecoratorMargin and ReverseTransform are dependency properties. Their static
 * callbacks forward the typed new and old values to virtual hooks, which are empty here so that
 * subclasses can react.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Gradient.Windows.Controls
{
    public class EllipseControlChrome : Control
    {
        /// <summary>
        /// The zero-on-every-side margin used as the registered default value.
        /// </summary>
        private static Thickness DefaultDecoratorMargin = new Thickness(0);
        public static readonly DependencyProperty DecoratorMarginProperty =
            DependencyProperty.Register("DecoratorMargin", typeof (Thickness), typeof (EllipseControlChrome),
                new UIPropertyMetadata(DefaultDecoratorMargin, OnDecoratorMarginChanged));

        /// <summary>
        /// Null until the adorner receives a matrix transform and computes the reverse scale.
        /// </summary>
        public static readonly DependencyProperty ReverseTransformProperty =
            DependencyProperty.Register("ReverseTransform", typeof (Transform), typeof (EllipseControlChrome),
                new UIPropertyMetadata(null, OnReverseTransformChanged));

        static EllipseControlChrome()
        {
            // Makes the control use the theme style keyed by EllipseControlChrome for its
            // template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (EllipseControlChrome), new FrameworkPropertyMetadata(typeof (EllipseControlChrome)));
        }

        public EllipseControlChrome()
        {
            
        }

        public Thickness DecoratorMargin
        {
            get { return (Thickness) this.GetValue(DecoratorMarginProperty); }
            set { this.SetValue(DecoratorMarginProperty, value); }
        }

        protected virtual void OnDecoratorMarginChanged(Thickness newValue, Thickness oldValue)
        {
        }

        private static void OnDecoratorMarginChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Senders of any other type are ignored.
            var control = sender as EllipseControlChrome;

            if (control != null)
            {
                control.OnDecoratorMarginChanged((Thickness) e.NewValue, (Thickness) e.OldValue);
            }
        }

        public Transform ReverseTransform
        {
            get { return (Transform) this.GetValue(ReverseTransformProperty); }
            set { this.SetValue(ReverseTransformProperty, value); }
        }

        protected virtual void OnReverseTransformChanged(Transform newValue, Transform oldValue)
        {
        }

        private static void OnReverseTransformChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as EllipseControlChrome;

            if (control != null)
            {
                control.OnReverseTransformChanged((Transform)e.NewValue, (Transform)e.OldValue);
            }
        }

    }
}
