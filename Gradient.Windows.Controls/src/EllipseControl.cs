/*
 * An ellipse placed inside an ImageViewer workspace, with its position (X, Y) and size
 * (EllipseWidth, EllipseHeight) held as dependency properties. The move and resize methods change
 * these values only when the result stays inside the workspace bounds, and each Can* method runs
 * the same checks with doChange false. Selecting the control sets ShowDecorator, which shows an
 * EllipseControlAdorner in the element's adorner layer, creating it the first time; hiding only
 * makes it invisible. The adorner can be created only once a layer exists, so Loaded retries the
 * show. Unloaded removes and forgets the adorner, so the next load builds a fresh one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Gradient.Windows.Controls
{
    public class EllipseControl : Control, IMovableControl, IResizableControl
    {
        /// <summary>
        /// Created on the first successful show and kept until unload; null means no adorner of
        /// this control is in the layer.
        /// </summary>
        private EllipseControlAdorner adorner;

        /// <summary>
        /// X and Y ask for a new arrange of this control and its parent when they change, and
        /// bindings to them write moves back to the source by default.
        /// </summary>
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register(
                "X",
                typeof(double),
                typeof(EllipseControl),
                new FrameworkPropertyMetadata(default(double),
                    FrameworkPropertyMetadataOptions.AffectsArrange |
                    FrameworkPropertyMetadataOptions.AffectsParentArrange |
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register(
                "Y",
                typeof(double),
                typeof(EllipseControl),
                new FrameworkPropertyMetadata(default(double),
                    FrameworkPropertyMetadataOptions.AffectsArrange |
                    FrameworkPropertyMetadataOptions.AffectsParentArrange |
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Unlike X and Y, the size properties register no layout flags, so setting them does not
        /// by itself request an arrange pass.
        /// </summary>
        public static readonly DependencyProperty EllipseWidthProperty = DependencyProperty.Register(
            "EllipseWidth", typeof(double), typeof(EllipseControl), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty EllipseHeightProperty = DependencyProperty.Register(
            "EllipseHeight", typeof(double), typeof(EllipseControl), new UIPropertyMetadata(0.0));

        /// <summary>
        /// Selection drives the decorator through OnIsSelectedChanged; the callback runs when the
        /// effective value changes.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof (bool), typeof (EllipseControl),
                new UIPropertyMetadata(false, OnIsSelectedChanged));

        /// <summary>
        /// ShowDecorator can also be set directly, apart from IsSelected, and its callback is what
        /// actually shows or hides the adorner.
        /// </summary>
        public static readonly DependencyProperty ShowDecoratorProperty = DependencyProperty.Register(
            "ShowDecorator", typeof (bool), typeof (EllipseControl), new UIPropertyMetadata(false, OnShowDecoratorChanged));

        static EllipseControl()
        {
            // Makes the control look up its template in the theme style keyed by EllipseControl
            // instead of the plain Control style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (EllipseControl), new FrameworkPropertyMetadata(typeof (EllipseControl)));
        }

        public EllipseControl()
        {
            // A control can be loaded and unloaded more than once, so the adorner is set up and
            // torn down on each of these events rather than in the constructor.
            this.Unloaded += OnUnloaded;
            this.Loaded += OnLoaded;
        }

        public double X
        {
            get { return (Double) this.GetValue(XProperty); }
            set { this.SetValue(XProperty, value); }
        }

        public double Y
        {
            get { return (Double) this.GetValue(YProperty); }
            set { this.SetValue(YProperty, value); }
        }

        public double EllipseWidth
        {
            get { return (Double) this.GetValue(EllipseWidthProperty); }
            set { this.SetValue(EllipseWidthProperty, value); }
        }

        public double EllipseHeight
        {
            get { return (Double) this.GetValue(EllipseHeightProperty); }
            set { this.SetValue(EllipseHeightProperty, value); }
        }

        public bool IsSelected
        {
            get { return (Boolean) this.GetValue(IsSelectedProperty); }
            set { this.SetValue(IsSelectedProperty, value); }
        }

        protected virtual void OnIsSelectedChanged(bool newValue, bool oldValue)
        {
            // Selecting shows the decorator and deselecting hides it; an override can change this
            // link.
            this.ShowDecorator = newValue;
        }

        private static void OnIsSelectedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Senders that are not an EllipseControl are ignored.
            var control = sender as EllipseControl;
            if (control != null)
            {
                control.OnIsSelectedChanged((bool)e.NewValue, (bool)e.OldValue);
            }
        }

        public bool ShowDecorator
        {
            get { return (Boolean)this.GetValue(ShowDecoratorProperty); }
            set { this.SetValue(ShowDecoratorProperty, value); }
        }

        protected virtual void OnShowDecoratorChanged(bool newValue, bool oldValue)
        {
            if (newValue)
            {
                this.ShowAdorner();
            }
            else
            {
                this.HideAdorner();
            }
        }

        private static void OnShowDecoratorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as EllipseControl;
            if (control != null)
            {
                control.OnShowDecoratorChanged((bool) e.NewValue, (bool) e.OldValue);
            }
        }

        private void HideAdorner()
        {
            if (this.adorner != null)
            {
                // Only hidden, not removed from the layer, so a later show reuses the same
                // adorner.
                this.adorner.Visibility = Visibility.Hidden;
            }
        }

        private void ShowAdorner()
        {
            if (this.adorner == null)
            {
                // Before the control sits in a visual tree with an adorner layer above it, no
                // layer is found and nothing is created; OnLoaded tries again.
                var layer = AdornerLayer.GetAdornerLayer(this);
                if (layer != null)
                {
                    this.adorner = new EllipseControlAdorner(this);
                    layer.Add(this.adorner);
                    // Visibility follows the current ShowDecorator value, so calls from OnLoaded
                    // and from the change callback leave the adorner in the same state.
                    if (this.ShowDecorator)
                    {
                        this.adorner.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.adorner.Visibility = Visibility.Hidden;
                    }
                }
            }
            else
            {
                this.adorner.Visibility = Visibility.Visible;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Covers the case where ShowDecorator became true before a layer existed, so
            // ShowAdorner created nothing at that time.
            if (this.ShowDecorator)
            {
                this.ShowAdorner();
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (this.adorner != null)
            {
                // The field is cleared even when no layer is found, so the next ShowAdorner builds
                // and adds a new adorner.
                var layer = AdornerLayer.GetAdornerLayer(this);
                if (layer != null)
                {
                    layer.Remove(this.adorner);
                }
                this.adorner = null;
            }
        }

        #region IMovableControl and IResizableControl implementation
        public bool CanMoveHorizontal(double delta)
        {
            // With no enclosing ImageViewer there are no bounds to check, so the move is refused.
            var viewer = ImageViewer.FindImageViewer(this);
            if (viewer == null)
            {
                return false;
            }
            // Checks the target X without changing it: X 100, ActualWidth 50 and delta 360 give
            // 460 + 50 = 510, which fails in a 500-wide workspace.
            return this.SetValidX(this.X + delta, viewer, false);
        }

        public bool CanMoveVertical(double delta)
        {
            var viewer = ImageViewer.FindImageViewer(this);
            if (viewer == null)
            {
                return false;
            }
            return this.SetValidY(this.Y + delta, viewer, false);
        }

        public void MoveHorizontal(double delta)
        {
            var viewer = ImageViewer.FindImageViewer(this);
            if (viewer != null)
            {
                // A move that fails the check is dropped entirely rather than clamped to the edge.
                this.SetValidX(this.X + delta, viewer, true);
            }
        }

        public void MoveVertical(double delta)
        {
            var viewer = ImageViewer.FindImageViewer(this);
            if (viewer != null)
            {
                this.SetValidY(this.Y + delta, viewer, true);
            }
        }

        /// <summary>
        /// Shared by the Can* checks (doChange false) and the actions (doChange true). Accepts x
        /// when x &gt;= 0 and x + ActualWidth &lt;= WorkspaceWidth, using the rendered ActualWidth
        /// rather than EllipseWidth.
        /// </summary>
        private bool SetValidX(double x, ImageViewer viewer, bool doChange)
        {
            if (x < 0)
            {
                return false;
            }
            if (x + this.ActualWidth > viewer.WorkspaceWidth)
            {
                return false;
            }
            if (doChange)
            {
                this.X = x;
            }
            return true;
        }

        /// <summary>
        /// Vertical twin of SetValidX, using ActualHeight and WorkspaceHeight.
        /// </summary>
        private bool SetValidY(double y, ImageViewer viewer, bool doChange)
        {
            if (y < 0)
            {
                return false;
            }
            if (y + this.ActualHeight > viewer.WorkspaceHeight)
            {
                return false;
            }
            if (doChange)
            {
                this.Y = y;
            }
            return true;
        }

        public bool CanResizeWidth(double widthDelta, double xDelta)
        {
            var viewer = ImageViewer.FindImageViewer(this);
            if (viewer == null)
            {
                return false;
            }
            // Both the new width at the shifted X and the shifted X itself must pass. For example,
            // widthDelta 20 with xDelta -20 turns X 100 into 80 and width 50 into 70, checked as
            // 80 + 70 against WorkspaceWidth.
            return this.SetValidWidth(this.EllipseWidth + widthDelta, this.X + xDelta, viewer, false) &&
                this.SetValidX(this.X + xDelta, viewer, false);
        }

        public bool CanResizeHeight(double heightDelta, double yDelta)
        {
            var viewer = ImageViewer.FindImageViewer(this);
            if (viewer == null)
            {
                return false;
            }
            // The same two checks vertically: the new height at the shifted Y, then the shifted Y
            // against ActualHeight.
            return this.SetValidHeight(this.EllipseHeight + heightDelta, this.Y + yDelta, viewer, false) &&
                this.SetValidY(this.Y + yDelta, viewer, false);
        }

        /// <summary>
        /// Width and X are checked and applied one after the other, each on its own result, and the
        /// width is checked against the shifted X.
        /// </summary>
        public void ResizeWidth(double widthDelta, double xDelta)
        {
            var viewer = ImageViewer.FindImageViewer(this);
            if (viewer == null)
            {
                return;
            }
            // X still holds its old value here, so this line and the next both compute the same
            // target position X + xDelta.
            this.SetValidWidth(this.EllipseWidth + widthDelta, this.X + xDelta, viewer, true);
            this.SetValidX(this.X + xDelta, viewer, true);
        }

        public void ResizeHeight(double heightDelta, double yDelta)
        {
            var viewer = ImageViewer.FindImageViewer(this);
            if (viewer == null)
            {
                return;
            }
            // Mirrors ResizeWidth: the height is set first and then Y, each only if its own check
            // passes.
            this.SetValidHeight(this.EllipseHeight + heightDelta, this.Y + yDelta, viewer, true);
            this.SetValidY(this.Y + yDelta, viewer, true);
        }

        /// <summary>
        /// Zero is accepted. The right edge is taken as the given x plus the new EllipseWidth: x 300
        /// with width 250 fails in a 500 workspace.
        /// </summary>
        private bool SetValidWidth(double width, double x, ImageViewer viewer, bool doChange)
        {
            if (width < 0)
            {
                return false;
            }
            if (x + width > viewer.WorkspaceWidth)
            {
                return false;
            }
            if (doChange)
            {
                this.EllipseWidth = width;
            }
            return true;
        }

        /// <summary>
        /// Vertical twin of SetValidWidth: a zero height is accepted, and the bottom edge is taken
        /// as y plus the new height.
        /// </summary>
        private bool SetValidHeight(double height, double y, ImageViewer viewer, bool doChange)
        {
            if (height < 0)
            {
                return false;
            }
            if (y + height > viewer.WorkspaceHeight)
            {
                return false;
            }
            if (doChange)
            {
                this.EllipseHeight = height;
            }
            return true;
        }
        #endregion
    }
}
