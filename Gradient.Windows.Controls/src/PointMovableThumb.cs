/*
 * A draggable handle for one vertex of a region drawn over an image viewer. Drag events go to the
 * RegionControl found in DataContext, which decides per axis whether the point may move and then
 * moves it. The handle's position comes from X and Y: each change, and each change of the region
 * offsets, runs the value through the viewer's coordinate transformer, subtracts the region offset
 * and stores it in OffsetX/OffsetY, whose callbacks shift the TranslateTransform. Delete removes
 * the selected point while the region is incomplete, and double-click runs the region's
 * CompleteCommand once it has at least three points.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Gradient.Windows.Controls
{
    public class PointMovableThumb : Thumb
    {
        /// <summary>
        /// The handle's only render transform; the OffsetX/OffsetY callbacks write into it, so the
        /// handle is drawn shifted from its layout slot by exactly those amounts.
        /// </summary>
        private TranslateTransform transform;
        /// <summary>
        /// Given once in the constructor and used only when a drag starts, to select this handle's
        /// point.
        /// </summary>
        private RegionControlChrome parentChrome;

        /// <summary>
        /// Read by drag start, key and double-click handling without a null check, so it must be
        /// set before the user can interact with the handle; only Transform and the X/Y callbacks
        /// tolerate null.
        /// </summary>
        public static readonly DependencyProperty ParentControlProperty
            = DependencyProperty.Register("ParentControl",
            typeof(RegionControl), typeof(PointMovableThumb), new UIPropertyMetadata(null));

        public static readonly DependencyProperty IsSelectedProperty
            = DependencyProperty.Register("IsSelected",
            typeof(bool), typeof(PointMovableThumb), new UIPropertyMetadata(false));

        /// <summary>
        /// The model vertex this handle stands for; it is passed to the RegionControl to select,
        /// move or remove that vertex.
        /// </summary>
        public static readonly DependencyProperty PointProperty
            = DependencyProperty.Register("Point",
            typeof(IPoint), typeof(PointMovableThumb), new UIPropertyMetadata(null, OnPointChanged));

        /// <summary>
        /// Subtracted after the coordinate transform, so OffsetY is relative to the region's own
        /// origin rather than the viewer's.
        /// </summary>
        public static readonly DependencyProperty RegionOffsetYProperty
            = DependencyProperty.Register("RegionOffsetY",
            typeof(double), typeof(PointMovableThumb), new UIPropertyMetadata(0d, OnRegionOffsetYChanged));

        public static readonly DependencyProperty RegionOffsetXProperty
            = DependencyProperty.Register("RegionOffsetX",
            typeof(double), typeof(PointMovableThumb), new UIPropertyMetadata(0d, OnRegionOffsetXChanged));

        /// <summary>
        /// Raw coordinate that is converted by Transform before use; for example Y = 100, a
        /// transformer returning 200 and RegionOffsetY = 50 give OffsetY = 150, and the handle
        /// moves 150 down.
        /// </summary>
        public static readonly DependencyProperty YProperty
            = DependencyProperty.Register("Y",
            typeof(double), typeof(PointMovableThumb), new UIPropertyMetadata(0d, OnYChanged));

        public static readonly DependencyProperty XProperty
            = DependencyProperty.Register("X",
            typeof(double), typeof(PointMovableThumb), new UIPropertyMetadata(0d, OnXChanged));

        /// <summary>
        /// The final translation in pixels; setting it directly also moves the handle, but the next
        /// change to Y or RegionOffsetY overwrites it.
        /// </summary>
        public static readonly DependencyProperty OffsetYProperty
            = DependencyProperty.Register("OffsetY",
            typeof(double), typeof(PointMovableThumb), new UIPropertyMetadata(0d, OnOffsetYChanged));

        public static readonly DependencyProperty OffsetXProperty
            = DependencyProperty.Register("OffsetX",
            typeof(double), typeof(PointMovableThumb), new UIPropertyMetadata(0d, OnOffsetXChanged));

        public static readonly DependencyProperty ReverseTransformProperty
            = DependencyProperty.Register("ReverseTransform",
            typeof(Transform), typeof(PointMovableThumb), new UIPropertyMetadata(null, OnReverseTransformChanged));

        /// <summary>
        /// Points the default style key at this type, so a theme style keyed to PointMovableThumb
        /// applies instead of the plain Thumb style.
        /// </summary>
        static PointMovableThumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PointMovableThumb),
                new FrameworkPropertyMetadata(typeof(PointMovableThumb)));
        }

        public PointMovableThumb(RegionControlChrome parentChrome)
        {
            transform = new TranslateTransform();

            this.RenderTransform = transform;
            this.RenderTransformOrigin = new Point(0.5, 0.5);

            this.parentChrome = parentChrome;

            // Both handlers hold the constructor-given chrome and the parent control; no other
            // wiring is needed for dragging to work.
            DragDelta += new DragDeltaEventHandler(OnDragDelta);
            DragStarted += new DragStartedEventHandler(OnDragStarted);
        }

        /// <summary>
        /// Selection on drag start happens only while the region is still being built; once
        /// complete, starting a drag leaves the selection as it is.
        /// </summary>
        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            if (!ParentControl.IsComplete)
            {
                parentChrome.SelectPoint(this.Point);
            }
        }

        private void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // The region comes from DataContext here, not from ParentControl; if DataContext is
            // not a RegionControl, or the region is not selected, the drag is ignored and the
            // point stays put.
            RegionControl parentControl = this.DataContext as RegionControl;

            if (parentControl != null && parentControl.IsSelected)
            {
                ImageViewer parentImageViewer = Windows.Controls.ImageViewer.FindImageViewer(parentControl);

                if (parentImageViewer != null && this.Point != null)
                {
                    // Lets the viewer scroll before the point moves, so a drag near the edge keeps
                    // the handle in view.
                    parentImageViewer.AutoScroll();

                    // Both checks are made before either move, so the vertical check sees the
                    // point as it was before any horizontal move in this same delta.
                    bool moveHorizontal = parentControl.CanMovePointHorizontal(this.Point, e.HorizontalChange);
                    bool moveVertical = parentControl.CanMovePointVertical(this.Point, e.VerticalChange);

                    if (moveHorizontal)
                        parentControl.MovePointHorizontal(this.Point, e.HorizontalChange);

                    if (moveVertical)
                        parentControl.MovePointVertical(this.Point, e.VerticalChange);

                    // Marked handled only when a move was attempted; ignored drags are left for
                    // other handlers.
                    e.Handled = true;
                }
            }
        }

        public RegionControl ParentControl
        {
            get { return (RegionControl)GetValue(ParentControlProperty); }
            set { SetValue(ParentControlProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public IPoint Point
        {
            get { return (IPoint)GetValue(PointProperty); }
            set { SetValue(PointProperty, value); }
        }

        /// <summary>
        /// Empty hook; the Point change has no effect of its own in this class.
        /// </summary>
        protected virtual void OnPointChanged(IPoint newValue, IPoint oldValue)
        {
        }

        /// <summary>
        /// Every static change callback follows this pattern: cast the sender, drop it silently if
        /// it is not a PointMovableThumb, and forward new and old values to the instance virtual
        /// method.
        /// </summary>
        private static void OnPointChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PointMovableThumb pointMovableThumb = sender as PointMovableThumb;

            if (pointMovableThumb != null)
            {
                pointMovableThumb.OnPointChanged((IPoint)e.NewValue, (IPoint)e.OldValue);
            }
        }

        public double RegionOffsetY
        {
            get { return (double)GetValue(RegionOffsetYProperty); }
            set { SetValue(RegionOffsetYProperty, value); }
        }

        protected virtual void OnRegionOffsetYChanged(double newValue, double oldValue)
        {
            // Recomputed from the current Y, not from newValue, so the result is the same
            // whichever of Y or RegionOffsetY changed last.
            this.OffsetY = Transform(Y) - RegionOffsetY;
        }

        private static void OnRegionOffsetYChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PointMovableThumb pointMovableThumb = sender as PointMovableThumb;

            if (pointMovableThumb != null)
            {
                pointMovableThumb.OnRegionOffsetYChanged((double)e.NewValue, (double)e.OldValue);
            }
        }

        public double RegionOffsetX
        {
            get { return (double)GetValue(RegionOffsetXProperty); }
            set { SetValue(RegionOffsetXProperty, value); }
        }

        protected virtual void OnRegionOffsetXChanged(double newValue, double oldValue)
        {
            this.OffsetX = Transform(X) - RegionOffsetX;
        }

        private static void OnRegionOffsetXChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PointMovableThumb pointMovableThumb = sender as PointMovableThumb;

            if (pointMovableThumb != null)
            {
                pointMovableThumb.OnRegionOffsetXChanged((double)e.NewValue, (double)e.OldValue);
            }
        }

        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        protected virtual void OnYChanged(double newValue, double oldValue)
        {
            // Moves the handle first, then tells the region to redraw.
            this.OffsetY = Transform(Y) - RegionOffsetY;

            if (ParentControl != null)
            {
                // Resets the region's current point to its last point and redraws, so the region
                // shape follows the new vertex position.
                ParentControl.CurrentPoint = ParentControl.LastPoint;
                ParentControl.RefreshVisual();
            }
        }

        private static void OnYChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PointMovableThumb pointMovableThumb = sender as PointMovableThumb;

            if (pointMovableThumb != null)
            {
                pointMovableThumb.OnYChanged((double)e.NewValue, (double)e.OldValue);
            }
        }

        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        protected virtual void OnXChanged(double newValue, double oldValue)
        {
            // Same as the Y path: transform, subtract the region offset, then refresh the parent
            // region if one is set.
            this.OffsetX = Transform(X) - RegionOffsetX;

            if (ParentControl != null)
            {
                ParentControl.CurrentPoint = ParentControl.LastPoint;
                ParentControl.RefreshVisual();
            }
        }

        private static void OnXChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PointMovableThumb pointMovableThumb = sender as PointMovableThumb;

            if (pointMovableThumb != null)
            {
                pointMovableThumb.OnXChanged((double)e.NewValue, (double)e.OldValue);
            }
        }

        public double OffsetY
        {
            get { return (double)GetValue(OffsetYProperty); }
            set { SetValue(OffsetYProperty, value); }
        }

        protected virtual void OnOffsetYChanged(double newValue, double oldValue)
        {
            // Moves the rendered handle without touching layout, so no measure or arrange pass is
            // triggered.
            transform.Y = newValue;
        }

        private static void OnOffsetYChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PointMovableThumb pointMovableThumb = sender as PointMovableThumb;

            if (pointMovableThumb != null)
            {
                pointMovableThumb.OnOffsetYChanged((double)e.NewValue, (double)e.OldValue);
            }
        }

        public double OffsetX
        {
            get { return (double)GetValue(OffsetXProperty); }
            set { SetValue(OffsetXProperty, value); }
        }

        protected virtual void OnOffsetXChanged(double newValue, double oldValue)
        {
            transform.X = newValue;
        }

        private static void OnOffsetXChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PointMovableThumb pointMovableThumb = sender as PointMovableThumb;

            if (pointMovableThumb != null)
            {
                pointMovableThumb.OnOffsetXChanged((double)e.NewValue, (double)e.OldValue);
            }
        }

        public Transform ReverseTransform
        {
            get { return (Transform)GetValue(ReverseTransformProperty); }
            set { SetValue(ReverseTransformProperty, value); }
        }

        /// <summary>
        /// Empty hook; ReverseTransform is only stored on the handle for bindings or templates to
        /// read.
        /// </summary>
        protected virtual void OnReverseTransformChanged(Transform newValue, Transform oldValue)
        {
        }

        private static void OnReverseTransformChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PointMovableThumb pointMovableThumb = sender as PointMovableThumb;

            if (pointMovableThumb != null)
            {
                pointMovableThumb.OnReverseTransformChanged((Transform)e.NewValue, (Transform)e.OldValue);
            }
        }

        /// <summary>
        /// Handling is skipped if an earlier handler already marked the key handled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!e.Handled)
            {
                // Delete acts only on the selected handle, and only before the region is complete;
                // a finished region keeps all its points.
                if (IsSelected && e.Key == Key.Delete)
                {
                    if (!ParentControl.IsComplete)
                    {
                        ParentControl.RemovePoint(Point);
                        e.Handled = true;
                    }
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                // Needs at least three points; with fewer, the double-click is left unhandled and
                // passes on.
                if (IsSelected && ParentControl.Points.Count() >= 3)
                {
                    ICommand completeCommand = ParentControl.CompleteCommand;

                    if (completeCommand != null && completeCommand.CanExecute(null))
                    {
                        completeCommand.Execute(null);
                    }

                    // Set even when the command is null or cannot execute, so a qualifying
                    // double-click never reaches other handlers.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Converts a coordinate through the parent viewer's transformer; when there is no parent,
        /// no viewer or no transformer, the value is returned unchanged, so 100 stays 100.
        /// </summary>
        private double Transform(double value)
        {
            ICoordinateTransformer coordinateTransformer
                = ParentControl != null && ParentControl.ParentImageViewer != null
                ? ParentControl.ParentImageViewer.CoordinateTransformer : null;

            return coordinateTransformer != null ? coordinateTransformer.Transform(ParentControl.ParentImageViewer, value) : value;
        }
    }
}
