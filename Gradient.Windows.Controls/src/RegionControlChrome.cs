/*
 * Draws one draggable thumb for every point of a region and tracks which point is selected. A
 * change to the Points property moves the collection-change subscription to the new value, so
 * edits to an observable collection trigger the same rebuild as replacing the whole collection.
 * Each rebuild clears the template's PART_Panel grid and creates a fresh PointMovableThumb for
 * every point. Each thumb is bound to its point's X and Y, to OffsetX and OffsetY of the data
 * context, and to this control's ReverseTransform. The selected point is kept in a field so the
 * selection survives each rebuild, and nothing is drawn until OnApplyTemplate has found the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Gradient.Windows.Controls
{
    public class RegionControlChrome : Control
    {
        /// <summary>
        /// Template part found in OnApplyTemplate; it stays null until then, so RefreshVisual and
        /// SelectPoint do no visual work before the template is applied.
        /// </summary>
        Grid panel;
        /// <summary>
        /// Last point passed to SelectPoint, remembered so RefreshVisual can reselect the matching
        /// new thumb after the old thumbs are discarded.
        /// </summary>
        IPoint selectedPoint;
        #region Points

        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(
            "Points", 
            typeof(IEnumerable<IPoint>), 
            typeof(RegionControlChrome), 
            new UIPropertyMetadata(null, OnPointsChanged));
		
        public IEnumerable<IPoint> Points
        {
            get
            {
                return (IEnumerable<IPoint>)GetValue(PointsProperty);
            }
            set
            {
                SetValue(PointsProperty, value);
            }
        }

        /// <summary>
        /// Moves the collection-change subscription from the old collection to the new one, so only
        /// the current Points value can trigger rebuilds, then rebuilds at once. A collection that
        /// does not raise change events is redrawn only when the property itself is replaced.
        /// </summary>
        protected virtual void OnPointsChanged(IEnumerable<IPoint> newValue, IEnumerable<IPoint> oldValue)
        {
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

        /// <summary>
        /// An add selects the first added point; remove, replace, move and reset clear the
        /// selection. The selection is set before the rebuild, so RefreshVisual re-applies it to
        /// the new thumb for that point.
        /// </summary>
        void OnPointsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewItems.Count > 0)
            {
                SelectPoint(e.NewItems[0] as IPoint);
            }
            else
            {
                SelectPoint(null);
            }
            RefreshVisual();
        }

        /// <summary>
        /// Rebuilds every thumb from scratch rather than patching the panel. A null or empty Points
        /// collection takes the else branch, which empties the panel and clears the selection.
        /// </summary>
        void RefreshVisual()
        {
            if (Points != null && Points.Count() > 0 && panel != null)
            {
                panel.Children.Clear();
                foreach (var point in Points)
                {
                    var thumb = new PointMovableThumb(this);
                    if (ParentControl != null && ParentControl.PointThumbStyle != null)
                    {
                        thumb.Style = ParentControl.PointThumbStyle;
                    }
                    // The thumb shares the chrome's DataContext, which is where the OffsetX and
                    // OffsetY bindings below are resolved; X, Y and ReverseTransform get explicit
                    // sources instead.
                    thumb.DataContext = DataContext;
                    thumb.Point = point;
                    thumb.ParentControl = ParentControl;

                    BindingOperations.SetBinding(
                        thumb, PointMovableThumb.RegionOffsetXProperty, new Binding("OffsetX"));
                    BindingOperations.SetBinding(
                        thumb, PointMovableThumb.RegionOffsetYProperty, new Binding("OffsetY"));

                    BindingOperations.SetBinding(
                        thumb,
                        PointMovableThumb.XProperty,
                        new Binding("X") { Source = point });

                    BindingOperations.SetBinding(
                        thumb, 
                        PointMovableThumb.YProperty, 
                        new Binding("Y") { Source = point });

                    BindingOperations.SetBinding(
                        thumb, 
                        PointMovableThumb.ReverseTransformProperty, 
                        new Binding("ReverseTransform") { Source = this });

                    
                    // Top-left alignment keeps the grid from stretching or centering the thumb in
                    // its cell.
                    thumb.VerticalAlignment = VerticalAlignment.Top;
                    thumb.HorizontalAlignment = HorizontalAlignment.Left;

                    panel.Children.Add(thumb);

                    // Called after each add, so the thumb for the remembered point is selected as
                    // soon as it exists. selectedPoint is passed back in unchanged, so the
                    // remembered value stays the same.
                    SelectPoint(selectedPoint);
                }
            }
            else if (panel != null)
            {
                panel.Children.Clear();
                SelectPoint(null);
            }
        }

        /// <summary>
        /// Clears IsSelected on every thumb, then sets it and gives keyboard focus to the thumb
        /// whose Point is the same instance as selectedPoint; passing null leaves none selected.
        /// The field is updated even when no panel exists yet, so the choice takes effect once
        /// thumbs are built.
        /// </summary>
        internal void SelectPoint(IPoint selectedPoint)
        {
            if (panel != null)
            {
                foreach (var thumb in panel.Children.OfType<PointMovableThumb>())
                {
                    thumb.IsSelected = false;
                    if (thumb.Point == selectedPoint)
                    {
                        thumb.IsSelected = true;
                        thumb.Focus();
                    }
                }
            }
            this.selectedPoint = selectedPoint;
        }

        /// <summary>
        /// Static change callback registered in the PointsProperty metadata; it forwards the typed
        /// new and old values to the instance overload.
        /// </summary>
        static void OnPointsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RegionControlChrome c = sender as RegionControlChrome;
            if (c != null)
            {
                c.OnPointsChanged((IEnumerable<IPoint>)e.NewValue, (IEnumerable<IPoint>)e.OldValue);
            }
        }

        #endregion

        #region ReverseTransform

        public static readonly DependencyProperty ReverseTransformProperty = DependencyProperty.Register(
            "ReverseTransform", 
            typeof(Transform), 
            typeof(RegionControlChrome), 
            new UIPropertyMetadata(null, OnReverseTransformChanged));
		
        public Transform ReverseTransform
        {
            get
            {
                return (Transform)GetValue(ReverseTransformProperty);
            }
            set
            {
                SetValue(ReverseTransformProperty, value);
            }
        }

        /// <summary>
        /// Empty hook; a derived class can override it to react when ReverseTransform changes.
        /// Thumbs built by RefreshVisual bind to this property directly.
        /// </summary>
        protected virtual void OnReverseTransformChanged(Transform newValue, Transform oldValue)
        {

        }

        static void OnReverseTransformChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RegionControlChrome c = sender as RegionControlChrome;
            if (c != null)
            {
                c.OnReverseTransformChanged((Transform)e.NewValue, (Transform)e.OldValue);
            }
        }
        #endregion

        #region ParentControl

        public static readonly DependencyProperty ParentControlProperty = DependencyProperty.Register(
            "ParentControl", 
            typeof(RegionControl), 
            typeof(RegionControlChrome), 
            new UIPropertyMetadata(null));
		
        public RegionControl ParentControl
        {
            get
            {
                return (RegionControl)GetValue(ParentControlProperty);
            }
            set
            {
                SetValue(ParentControlProperty, value);
            }
        }

        #endregion

        static RegionControlChrome()
        {
            // Makes WPF look up the default style keyed by this type, whose template supplies
            // PART_Panel.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RegionControlChrome), new FrameworkPropertyMetadata(typeof(RegionControlChrome)));
         }

        public override void OnApplyTemplate()
        {
            // A missing part, or one that is not a Grid, leaves panel null and no thumbs are
            // shown. The refresh that follows is needed because Points may have been set before
            // the template existed.
            panel = GetTemplateChild("PART_Panel") as Grid;
            RefreshVisual();
            base.OnApplyTemplate();
        }
    }
}
