/*
 * Draws a polygon region over an image viewer from a bindable collection of IPoint and lets the
 * region or single points be moved. RefreshVisual is where every path meets: Points changes, edits
 * inside an observable Points collection, a new parent viewer, RemovePoint and each move method
 * all call it. It maps the points to display space through the parent viewer's coordinate
 * transformer and finds their bounding box. It then shifts the control to the box's top-left with
 * a TranslateTransform and publishes the points relative to that corner, along with helper points
 * and line flags for the template. Selection drives ShowDecorator, and a nullable override can
 * take its place; together they decide whether an adorner, created lazily on the adorner layer and
 * removed on unload, is visible. Move requests are checked point by point in display coordinates
 * against the workspace bounds, and accepted values are written back through the reverse
 * transform.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Gradient.Windows.Controls
{
    /// <summary>
    /// Points keep untransformed coordinates. Visual output and move bounds use display coordinates
    /// from ParentImageViewer's coordinate transformer, or the raw values when there is no
    /// transformer.
    /// </summary>
    public class RegionControl : Control, IMovableControl
    {
        // a private field to store a reference to our adorner
        RegionControlAdorner adorner;

        /// <summary>
        /// Installed as RenderTransform in the constructor. RefreshVisual sets its X and Y to the
        /// region's top-left so the control sits over its points while PointCollection stays
        /// relative to that corner.
        /// </summary>
        private TranslateTransform translateTransform;

        #region Dependency Properties

        /// <summary>
        /// Selection affects only ShowDecorator; see OnIsSelectedChanged.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected",
            typeof(bool),
            typeof(RegionControl),
            new UIPropertyMetadata(false, OnIsSelectedChanged));
        /// <summary>
        /// Nullable three-way switch: null leaves adorner visibility to ShowDecorator, while true
        /// or false forces it in ShowAdorner and HideAdorner.
        /// </summary>
        public static readonly DependencyProperty ShowDecoratorOverrideProperty = DependencyProperty.Register(
            "ShowDecoratorOverride",
            typeof(bool?),
            typeof(RegionControl),
            new UIPropertyMetadata(null, OnShowDecoratorOverrideChanged));
        public static readonly DependencyProperty ShowDecoratorProperty = DependencyProperty.Register(
            "ShowDecorator",
            typeof(bool),
            typeof(RegionControl),
            new UIPropertyMetadata(false, OnShowDecoratorChanged));
        /// <summary>
        /// Written by RefreshVisual as the transformed minimum X of Points. OnWorkspaceMouseMove
        /// subtracts it (and OffsetY) to bring the cursor into the same local space as
        /// PointCollection.
        /// </summary>
        public static readonly DependencyProperty OffsetXProperty = DependencyProperty.Register(
            "OffsetX",
            typeof(double),
            typeof(RegionControl),
            new UIPropertyMetadata(0.0, OnOffsetXChanged));
        public static readonly DependencyProperty OffsetYProperty = DependencyProperty.Register(
            "OffsetY",
            typeof(double),
            typeof(RegionControl),
            new UIPropertyMetadata(0.0, OnOffsetYChanged));
        /// <summary>
        /// Bounding box in display coordinates, rebuilt by RefreshVisual from the offsets and the
        /// transformed extents.
        /// </summary>
        public static readonly DependencyProperty RectRegionProperty = DependencyProperty.Register(
            "RectRegion",
            typeof(Rect),
            typeof(RegionControl),
            new UIPropertyMetadata(new Rect(), OnRectRegionChanged));
        /// <summary>
        /// Its change callback moves the workspace MouseMove subscription and redraws.
        /// RefreshVisual, Transform and TransformReverse read this viewer's CoordinateTransformer.
        /// </summary>
        public static readonly DependencyProperty ParentImageViewerProperty = DependencyProperty.Register(
            "ParentImageViewer",
            typeof(ImageViewer),
            typeof(RegionControl),
            new UIPropertyMetadata(null, OnParentImageViewerChanged));
        public static readonly DependencyProperty CoordinateTransformerProperty = DependencyProperty.Register(
            "CoordinateTransformer",
            typeof(ICoordinateTransformer),
            typeof(RegionControl),
            new UIPropertyMetadata(null));
        public static readonly DependencyProperty PointThumbStyleProperty = DependencyProperty.Register(
            "PointThumbStyle",
            typeof(Style),
            typeof(RegionControl),
            new UIPropertyMetadata(null));
        /// <summary>
        /// Source points in untransformed coordinates. When the collection implements
        /// INotifyCollectionChanged, edits inside it also trigger RefreshVisual.
        /// </summary>
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(
            "Points",
            typeof(IEnumerable<IPoint>),
            typeof(RegionControl),
            new UIPropertyMetadata(null, OnPointsChanged));
        public static readonly DependencyProperty IsCompleteProperty = DependencyProperty.Register(
            "IsComplete",
            typeof(bool),
            typeof(RegionControl),
            new UIPropertyMetadata(false));
        public static readonly DependencyProperty CompleteCommandProperty = DependencyProperty.Register(
            "CompleteCommand",
            typeof(ICommand),
            typeof(RegionControl),
            new UIPropertyMetadata(null));
        public static readonly DependencyProperty PolygonOpacityProperty = DependencyProperty.Register(
            "PolygonOpacity",
            typeof(double),
            typeof(RegionControl),
            new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty ShowFirstLineProperty = DependencyProperty.Register(
            "ShowFirstLine",
            typeof(bool),
            typeof(RegionControl),
            new UIPropertyMetadata(false));
        public static readonly DependencyProperty ShowPredictionLineProperty = DependencyProperty.Register(
            "ShowPredictionLine",
            typeof(bool),
            typeof(RegionControl),
            new UIPropertyMetadata(false));
        public static readonly DependencyProperty ShowSecondPredictionLineProperty = DependencyProperty.Register(
            "ShowSecondPredictionLine",
            typeof(bool),
            typeof(RegionControl),
            new UIPropertyMetadata(false));
        /// <summary>
        /// Registered as an attached property, so the static Get and Set accessors below can store
        /// it on any DependencyObject.
        /// </summary>
        public static readonly DependencyProperty ShowPredictionLineOverrideProperty =
            DependencyProperty.RegisterAttached(
                "ShowPredictionLineOverride",
                typeof(bool?),
                typeof(RegionControl),
                new UIPropertyMetadata(null));
        public static readonly DependencyProperty PredictionLineBrushProperty = DependencyProperty.Register(
            "PredictionLineBrush",
            typeof(Brush),
            typeof(RegionControl),
            new UIPropertyMetadata(null));
        /// <summary>
        /// Points shifted so the bounding box's top-left is (0,0), matching the TranslateTransform
        /// offset.
        /// </summary>
        public static readonly DependencyProperty PointCollectionProperty = DependencyProperty.Register(
            "PointCollection",
            typeof(PointCollection),
            typeof(RegionControl),
            new UIPropertyMetadata(null, OnPointCollectionChanged));
        public static readonly DependencyProperty LastPointProperty = DependencyProperty.Register(
            "LastPoint",
            typeof(IPoint),
            typeof(RegionControl),
            new UIPropertyMetadata(null));
        /// <summary>
        /// Reset to LastPoint on each refresh that has points, then replaced on every workspace
        /// mouse move.
        /// </summary>
        public static readonly DependencyProperty CurrentPointProperty = DependencyProperty.Register(
            "CurrentPoint",
            typeof(IPoint),
            typeof(RegionControl),
            new UIPropertyMetadata(null));
        public static readonly DependencyProperty FirstPointProperty = DependencyProperty.Register(
            "FirstPoint",
            typeof(IPoint),
            typeof(RegionControl),
            new UIPropertyMetadata(null));
        public static readonly DependencyProperty SecondPointProperty = DependencyProperty.Register(
            "SecondPoint",
            typeof(IPoint),
            typeof(RegionControl),
            new UIPropertyMetadata(null));
        /// <summary>
        /// Read only by CanMoveHorizontal and CanMoveVertical; the Move methods do not check it.
        /// </summary>
        public static readonly DependencyProperty CanMoveProperty = DependencyProperty.Register(
            "CanMove",
            typeof(bool),
            typeof(RegionControl),
            new UIPropertyMetadata(true));

        #endregion

        static RegionControl()
        {
            // set the key to reference the style for this control
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(RegionControl),
                new FrameworkPropertyMetadata(typeof(RegionControl)));
        }

        public RegionControl()
        {
            translateTransform = new TranslateTransform();
            // Assigning the transform once lets RefreshVisual reposition the control by changing X
            // and Y without building a new transform.
            RenderTransform = translateTransform;

            // Assign some event handlers
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        #region Properties

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }


        protected virtual void OnIsSelectedChanged(bool newValue, bool oldValue)
        {
            // ShowDecorator's own change callback then updates the adorner. Setting an unchanged
            // value raises no change, so nothing further happens.
            ShowDecorator = newValue;
        }

        /// <summary>
        /// Static callbacks like this one ignore senders that are not RegionControl and forward
        /// typed values to the instance virtual.
        /// </summary>
        private static void OnIsSelectedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RegionControl control = sender as RegionControl;

            if (control != null)
            {
                control.OnIsSelectedChanged((bool)e.NewValue, (bool)e.OldValue);
            }
        }

        public bool? ShowDecoratorOverride
        {
            get { return (bool?)GetValue(ShowDecoratorOverrideProperty); }
            set { SetValue(ShowDecoratorOverrideProperty, value); }
        }


        protected virtual void OnShowDecoratorOverrideChanged(bool? newValue, bool? oldValue)
        {
            // Going back to null changes nothing now; the adorner keeps the override's last state
            // until ShowDecorator next changes or the control loads again.
            if (!newValue.HasValue)
            {
                return;
            }

            if (newValue.Value)
            {
                ShowAdorner();

            }
            else
            {
                HideAdorner();
            }
        }

        private static void OnShowDecoratorOverrideChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RegionControl control = sender as RegionControl;

            if (control != null)
            {
                control.OnShowDecoratorOverrideChanged((bool?)e.NewValue, (bool?)e.OldValue);
            }
        }

        public bool ShowDecorator
        {
            get { return (bool)GetValue(ShowDecoratorProperty); }
            set { SetValue(ShowDecoratorProperty, value); }
        }


        protected virtual void OnShowDecoratorChanged(bool newValue, bool oldValue)
        {
            // A set override wins over the new value. For example, override false with newValue
            // true still goes to HideAdorner, which hides.
            if (ShowDecoratorOverride.HasValue ? ShowDecoratorOverride.Value : newValue)
            {
                ShowAdorner();
            }
            else
            {
                HideAdorner();
            }
        }

        private static void OnShowDecoratorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RegionControl control = sender as RegionControl;

            if (control != null)
            {
                control.OnShowDecoratorChanged((bool)e.NewValue, (bool)e.OldValue);
            }
        }

        public double OffsetX
        {
            get { return (double)GetValue(OffsetXProperty); }
            set { SetValue(OffsetXProperty, value); }
        }


        /// <summary>
        /// Empty hook for subclasses; RefreshVisual sets OffsetX on every refresh that has points.
        /// </summary>
        protected virtual void OnOffsetXChanged(double newValue, double oldValue)
        {
        }

        private static void OnOffsetXChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RegionControl control = sender as RegionControl;

            if (control != null)
            {
                control.OnOffsetXChanged((double)e.NewValue, (double)e.OldValue);
            }
        }

        public double OffsetY
        {
            get { return (double)GetValue(OffsetYProperty); }
            set { SetValue(OffsetYProperty, value); }
        }


        protected virtual void OnOffsetYChanged(double newValue, double oldValue)
        {
        }

        private static void OnOffsetYChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RegionControl control = sender as RegionControl;

            if (control != null)
            {
                control.OnOffsetYChanged((double)e.NewValue, (double)e.OldValue);
            }
        }

        public Rect RectRegion
        {
            get { return (Rect)GetValue(RectRegionProperty); }
            set { SetValue(RectRegionProperty, value); }
        }


        protected virtual void OnRectRegionChanged(Rect newValue, Rect oldValue)
        {
        }

        private static void OnRectRegionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RegionControl control = sender as RegionControl;

            if (control != null)
            {
                control.OnRectRegionChanged((Rect)e.NewValue, (Rect)e.OldValue);
            }
        }

        public ImageViewer ParentImageViewer
        {
            get { return (ImageViewer)GetValue(ParentImageViewerProperty); }
            set { SetValue(ParentImageViewerProperty, value); }
        }


        protected virtual void OnParentImageViewerChanged(ImageViewer newValue, ImageViewer oldValue)
        {
            // Only the Workspace present at this moment is hooked, so mouse moves over it update
            // CurrentPoint.
            if (newValue != null && newValue.Workspace != null)
            {
                newValue.Workspace.MouseMove += OnWorkspaceMouseMove;
            }

            if (oldValue != null && oldValue.Workspace != null)
            {
                oldValue.Workspace.MouseMove -= OnWorkspaceMouseMove;
            }

            // A different viewer may bring a different transformer, so the region is recomputed.
            RefreshVisual();
        }

        private static void OnParentImageViewerChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RegionControl control = sender as RegionControl;

            if (control != null)
            {
                control.OnParentImageViewerChanged((ImageViewer)e.NewValue, (ImageViewer)e.OldValue);
            }
        }

        public ICoordinateTransformer CoordinateTransformer
        {
            get { return (ICoordinateTransformer)GetValue(CoordinateTransformerProperty); }
            set { SetValue(CoordinateTransformerProperty, value); }
        }

        public Style PointThumbStyle
        {
            get { return (Style)GetValue(PointThumbStyleProperty); }
            set { SetValue(PointThumbStyleProperty, value); }
        }

        public IEnumerable<IPoint> Points
        {
            get { return (IEnumerable<IPoint>)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        private static void OnPointsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RegionControl control = sender as RegionControl;

            if (control != null)
            {
                control.OnPointsChanged((IEnumerable<IPoint>)e.NewValue, (IEnumerable<IPoint>)e.OldValue);
            }
        }

        protected virtual void OnPointsChanged(IEnumerable<IPoint> newValue, IEnumerable<IPoint> oldValue)
        {
            // Only observable collections are watched. A plain list is redrawn only through a new
            // Points value or a call that runs RefreshVisual.
            if (newValue is INotifyCollectionChanged)
            {
                (newValue as INotifyCollectionChanged).CollectionChanged += OnPointsChanged;
            }

            if (oldValue is INotifyCollectionChanged)
            {
                (oldValue as INotifyCollectionChanged).CollectionChanged -= OnPointsChanged;
            }

            RefreshVisual();
        }

        private void OnPointsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RefreshVisual();
        }


        internal void RefreshVisual()
        {
            // Null or empty Points take the else branch, which zeroes the offsets and clears the
            // lines and helper points.
            if (Points != null && Points.Count() > 0)
            {
                // Uses the parent viewer's transformer, not this control's CoordinateTransformer
                // property. Without one, the identity lambda passes coordinates through unchanged.
                ICoordinateTransformer transformer = ParentImageViewer != null && ParentImageViewer.CoordinateTransformer != null ? ParentImageViewer.CoordinateTransformer : null;

                Func<double, double> transform = null;

                if (transformer != null)
                {
                    transform = (double x) => { return transformer.Transform(ParentImageViewer, x); };
                }
                else
                {
                    transform = (double x) => { return x; };
                }

                // The transform is applied to each raw minimum and maximum. Example with identity
                // transform and points (10,20), (30,5), (25,40): minX 10, minY 5, maxX 30, maxY
                // 40.
                double minX = transform(Points.Min(x => x.X));
                double minY = transform(Points.Min(x => x.Y));
                double maxX = transform(Points.Max(x => x.X));
                double maxY = transform(Points.Max(x => x.Y));

                // Continuing the example, the local points are (0,15), (20,0) and (15,35).
                List<Point> points = Points.Select(p => new Point(transform(p.X) - minX, transform(p.Y) - minY)).ToList();

                translateTransform.X = minX;
                translateTransform.Y = minY;

                OffsetX = minX;
                OffsetY = minY;
                // Built from the offsets just set, so the example gives Rect(10, 5, 20, 35).
                RectRegion = new Rect(OffsetX, OffsetY, maxX - minX, maxY - minY);

                PointCollection = new PointCollection(points);

                Point last = points.Last();
                // A new RegionPoint in local coordinates. CurrentPoint starts at the same object
                // until the mouse moves.
                LastPoint = new RegionPoint() { X = last.X, Y = last.Y };
                CurrentPoint = LastPoint;
                ShowPredictionLine = true;

                // Exactly two points turn on the first line. Any count above one turns on the
                // second prediction line, so three points give false and true.
                ShowFirstLine = points.Count == 2;
                ShowSecondPredictionLine = points.Count > 1;

                // With a single point, FirstPoint and SecondPoint keep whatever values they had
                // before.
                if (points.Count > 1)
                {
                    FirstPoint = new RegionPoint() {X = points[0].X, Y = points[0].Y};
                    SecondPoint = new RegionPoint() {X = points[1].X, Y = points[1].Y};
                }
            }
            else
            {
                translateTransform.X = 0;
                translateTransform.Y = 0;
                OffsetX = 0;
                OffsetY = 0;
                PointCollection = null;
                ShowPredictionLine = false;
                ShowFirstLine = false;
                ShowSecondPredictionLine = false;
                FirstPoint = null;
                SecondPoint = null;
            }
        }

        /// <summary>
        /// Does nothing when Points or point is null, or when Points is not an IList, such as a
        /// LINQ query result.
        /// </summary>
        internal void RemovePoint(IPoint point)
        {
            if (Points == null)
            {
                return;
            }

            if (point == null)
            {
                return;
            }

            var list = Points as System.Collections.IList;

            if (list == null)
            {
                return;
            }

            list.Remove(point);

            // Called explicitly because a non-observable IList raises no CollectionChanged.
            RefreshVisual();
        }

        private void OnWorkspaceMouseMove(object sender, MouseEventArgs e)
        {
            CurrentPoint = new RegionPoint();

            // The position is relative to the workspace and is not passed through the coordinate
            // transformer.
            Point mousePoint = e.GetPosition(ParentImageViewer.Workspace);

            // Example: mouse at (150, 80) with offsets (100, 50) gives CurrentPoint (50, 30),
            // local to the region like PointCollection.
            CurrentPoint.X = ((mousePoint.X - OffsetX));
            CurrentPoint.Y = ((mousePoint.Y - OffsetY));
        }

        public bool IsComplete
        {
            get { return (bool)GetValue(IsCompleteProperty); }
            set { SetValue(IsCompleteProperty, value); }
        }

        public ICommand CompleteCommand
        {
            get { return (ICommand)GetValue(CompleteCommandProperty); }
            set { SetValue(CompleteCommandProperty, value); }
        }

        public double PolygonOpacity
        {
            get { return (double)GetValue(PolygonOpacityProperty); }
            set { SetValue(PolygonOpacityProperty, value); }
        }

        public bool ShowFirstLine
        {
            get { return (bool)GetValue(ShowFirstLineProperty); }
            set { SetValue(ShowFirstLineProperty, value); }
        }

        public bool ShowPredictionLine
        {
            get { return (bool)GetValue(ShowPredictionLineProperty); }
            set { SetValue(ShowPredictionLineProperty, value); }
        }

        public bool ShowSecondPredictionLine
        {
            get { return (bool)GetValue(ShowSecondPredictionLineProperty); }
            set { SetValue(ShowSecondPredictionLineProperty, value); }
        }

        public static bool? GetShowPredictionLineOverride(DependencyObject obj)
        {
            return (bool?)obj.GetValue(ShowPredictionLineOverrideProperty);
        }

        public static void SetShowPredictionLineOverride(DependencyObject obj, bool? value)
        {
            obj.SetValue(ShowPredictionLineOverrideProperty, value);
        }

        public Brush PredictionLineBrush
        {
            get { return (Brush)GetValue(PredictionLineBrushProperty); }
            set { SetValue(PredictionLineBrushProperty, value); }

        }

        public PointCollection PointCollection
        {
            get { return (PointCollection)GetValue(PointCollectionProperty); }
            set { SetValue(PointCollectionProperty, value); }
        }

        protected virtual void OnPointCollectionChanged(PointCollection newValue, PointCollection oldValue)
        {
        }

        private static void OnPointCollectionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RegionControl control = sender as RegionControl;

            if (control != null)
            {
                control.OnPointCollectionChanged((PointCollection)e.NewValue, (PointCollection)e.OldValue);
            }
        }

        public IPoint LastPoint
        {
            get { return (IPoint)GetValue(LastPointProperty); }
            set { SetValue(LastPointProperty, value); }
        }

        public IPoint CurrentPoint
        {
            get { return (IPoint)GetValue(CurrentPointProperty); }
            set { SetValue(CurrentPointProperty, value); }
        }

        public IPoint FirstPoint
        {
            get { return (IPoint)GetValue(FirstPointProperty); }
            set { SetValue(FirstPointProperty, value); }
        }

        public IPoint SecondPoint
        {
            get { return (IPoint)GetValue(SecondPointProperty); }
            set { SetValue(SecondPointProperty, value); }
        }

        #endregion
        public bool CanMove
        {
            get { return (bool)GetValue(CanMoveProperty); }
            set { SetValue(CanMoveProperty, value); }
        }

        /// <summary>
        /// With the override set to true, this still makes the adorner visible. With no adorner
        /// created yet there is nothing to change.
        /// </summary>
        private void HideAdorner()
        {
            if (adorner == null)
            {
                return;
            }

            if (ShowDecoratorOverride.HasValue)
            {
                adorner.Visibility = ShowDecoratorOverride.Value ? Visibility.Visible : Visibility.Hidden;
            }
            else
            {
                adorner.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// GetAdornerLayer returns null when no ancestor provides an adorner layer, for example
        /// before the control is in the visual tree. Creation is then retried when OnLoaded calls
        /// this method.
        /// </summary>
        private void ShowAdorner()
        {
            if (adorner == null)
            {
                AdornerLayer aly = System.Windows.Documents.AdornerLayer.GetAdornerLayer(this);

                if (aly != null)
                {
                    adorner = new RegionControlAdorner(this);
                    aly.Add(adorner);
                }

            }

            if (adorner == null)
            {
                return;
            }

            if (ShowDecoratorOverride.HasValue)
            {
                adorner.Visibility = ShowDecoratorOverride.Value ? Visibility.Visible : Visibility.Hidden;
            }
            else
            {
                adorner.Visibility = ShowDecorator ? Visibility.Visible : Visibility.Hidden;
            }
        }


        #region Control event handlers
        /// <summary>
        /// Removing and clearing the adorner lets the next load create a new one on whatever
        /// adorner layer is found then.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (adorner != null)
            {
                AdornerLayer aly = System.Windows.Documents.AdornerLayer.GetAdornerLayer(this);

                if (aly != null)
                {
                    aly.Remove(adorner);
                }
                adorner = null;
            }
        }

        /// <summary>
        /// Applies the same override-or-ShowDecorator rule as OnShowDecoratorChanged, covering
        /// values set while no adorner layer was available.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (ShowDecoratorOverride.HasValue ? ShowDecoratorOverride.Value : ShowDecorator)
            {
                ShowAdorner();
            }
            else
            {
                HideAdorner();
            }
        }

        /// <summary>
        /// Returns false when no viewer is found above this control or CanMove is false. Otherwise
        /// it runs the per-point check with doChange false, so no point changes.
        /// </summary>
        public bool CanMoveHorizontal(double delta)
        {
            ImageViewer viewer = ImageViewer.FindImageViewer(this);

            if (viewer == null)
            {
                return false;
            }

            if (!CanMove)
            {
                return false;
            }

            return MoveValidX(delta, viewer, false);
        }

        public bool CanMoveVertical(double delta)
        {
            ImageViewer viewer = ImageViewer.FindImageViewer(this);

            if (viewer == null)
            {
                return false;
            }

            if (!CanMove)
            {
                return false;
            }

            return MoveValidY(delta, viewer, false);
        }

        /// <summary>
        /// MoveValidX with doChange true writes each point as soon as it passes and stops at the
        /// first point that would leave the workspace.
        /// </summary>
        public void MoveHorizontal(double delta)
        {
            ImageViewer viewer = ImageViewer.FindImageViewer(this);

            if (viewer == null)
            {
                return;
            }

            MoveValidX(delta, viewer, true);

            RefreshVisual();
        }

        public void MoveVertical(double delta)
        {
            ImageViewer viewer = ImageViewer.FindImageViewer(this);

            if (viewer == null)
            {
                return;
            }

            MoveValidY(delta, viewer, true);

            RefreshVisual();
        }

        /// <summary>
        /// Null Points count as a valid move; otherwise every point must pass, in enumeration
        /// order.
        /// </summary>
        private bool MoveValidY(double delta, ImageViewer viewer, bool doChange)
        {
            if (Points == null)
            {
                return true;
            }

            foreach (IPoint p in Points)
            {
                if (!MoveValidY(delta, viewer, p, doChange))
                {
                    return false;
                }
            }

            return true;
        }

        private bool MoveValidY(double delta, ImageViewer viewer, IPoint point, bool doChange)
        {
            // The point is moved in display space: its Y is transformed, shifted by delta and
            // checked against 0..WorkspaceHeight inclusive. For example, display Y 95, delta 10
            // and height 100 give 105, which fails.
            double movedValue = Transform(point.Y) + delta;

            if (movedValue < 0)
            {
                return false;
            }

            if (movedValue > viewer.WorkspaceHeight)
            {
                return false;
            }

            if (doChange)
            {
                // Only after both bounds pass is the display value mapped back with
                // TransformReverse and stored.
                point.Y = TransformReverse(movedValue);
            }

            return true;
        }

        private bool MoveValidX(double delta, ImageViewer viewer, bool doChange)
        {
            if (Points == null)
            {
                return true;
            }

            foreach (IPoint p in Points)
            {
                if (!MoveValidX(delta, viewer, p, doChange))
                {
                    return false;
                }
            }

            return true;
        }

        private bool MoveValidX(double delta, ImageViewer viewer, IPoint point, bool doChange)
        {
            // Same rule as the Y check, using WorkspaceWidth: transformed X plus delta must stay
            // within 0..WorkspaceWidth inclusive.
            double movedValue = Transform(point.X) + delta;

            if (movedValue < 0)
            {
                return false;
            }

            if (movedValue > viewer.WorkspaceWidth)
            {
                return false;
            }

            if (doChange)
            {
                point.X = TransformReverse(movedValue);
            }

            return true;
        }

        public bool CanMovePointHorizontal(IPoint point, double delta)
        {
            // Bounds come from the viewer found by FindImageViewer, while Transform uses
            // ParentImageViewer. point must not be null, since its X is read before the viewer
            // check.
            ImageViewer viewer = ImageViewer.FindImageViewer(this);

            double movedValue = Transform(point.X);

            if (viewer == null)
            {
                return false;
            }

            if ((movedValue + delta) < 0)
            {
                return false;
            }

            if ((movedValue + delta) > viewer.WorkspaceWidth)
            {
                return false;
            }

            return true;
        }

        public void MovePointHorizontal(IPoint point, double delta)
        {
            // The display-space delta itself goes through TransformReverse before being added to
            // the stored coordinate. No bounds check happens here.
            point.X += TransformReverse(delta);

            RefreshVisual();
        }

        public bool CanMovePointVertical(IPoint point, double delta)
        {
            ImageViewer viewer = ImageViewer.FindImageViewer(this);

            double movedValue = Transform(point.Y);

            if (viewer == null)
            {
                return false;
            }

            if ((movedValue + delta) < 0)
            {
                return false;
            }

            if ((movedValue + delta) > viewer.WorkspaceHeight)
            {
                return false;
            }

            return true;
        }

        public void MovePointVertical(IPoint point, double delta)
        {
            point.Y += TransformReverse(delta);
            RefreshVisual();
        }

        /// <summary>
        /// Maps a stored coordinate to display space through the parent viewer's transformer, or
        /// returns it unchanged when there is none. TransformReverse below maps in the opposite
        /// direction under the same rule.
        /// </summary>
        private double Transform(double coordinate)
        {
            if (ParentImageViewer == null || ParentImageViewer.CoordinateTransformer == null)
            {
                return coordinate;
            }
            else
            {
                return ParentImageViewer.CoordinateTransformer.Transform(ParentImageViewer, coordinate);
            }
        }

        private double TransformReverse(double coordinate)
        {
            if (ParentImageViewer == null || ParentImageViewer.CoordinateTransformer == null)
            {
                return coordinate;
            }
            else
            {
                return ParentImageViewer.CoordinateTransformer.TransformReverse(ParentImageViewer, coordinate);
            }
        }
        #endregion
    }
}
