/*
 * Thumb that forwards a plain click to the owning ImageViewerItem and auto-scrolls the viewer
 * while it is dragged. Its DataContext is expected to be a RegionControl inside an ImageViewer.
 * The drag handlers walk the visual tree up from that control to the viewer and look up the item
 * container for the control's data. The draged flag links the three handlers: drag start forwards
 * a left-button press, any movement sets the flag, and completion forwards the matching release
 * only when no movement happened.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Gradient.Windows.Controls
{
    public class RegionResizeThumb : Thumb
    {
        /// <summary>
        /// Reset by OnDragStarted and set by OnDragDelta; true means the gesture moved, so
        /// OnDragCompleted skips the button-up.
        /// </summary>
        bool draged;

        static RegionResizeThumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RegionResizeThumb), new FrameworkPropertyMetadata(typeof(RegionResizeThumb)));
        }

        public RegionResizeThumb()
        {
            this.DragStarted += new DragStartedEventHandler(OnDragStarted);
            this.DragDelta += new DragDeltaEventHandler(OnDragDelta);
            this.DragCompleted += new DragCompletedEventHandler(OnDragCompleted);
        }

        /// <summary>
        /// Ends a click that never moved: the item gets the left-button release that pairs with the
        /// press sent in OnDragStarted. Any missing link (no RegionControl, no data, no viewer or
        /// no container) returns without marking the event handled.
        /// </summary>
        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (draged)
            {
                return;
            }

            RegionControl rc = DataContext as RegionControl;
            if (rc == null || rc.DataContext == null)
            {
                return;
            }

            ImageViewer viewer = FindImageViewer(rc);
            if (viewer == null)
            {
                return;
            }

            ImageViewerItem item = viewer.ItemContainerGenerator.ContainerFromItem(rc.DataContext) as ImageViewerItem;
            if (item == null)
            {
                return;
            }

            item.HandleMouseButtonUp(MouseButton.Left);

            e.Handled = true;
        }

        /// <summary>
        /// Resets the flag first so a previous drag cannot suppress this gesture's button-up. It
        /// then sends the press to the item container that wraps the region's data.
        /// </summary>
        void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            draged = false;

            RegionControl rc = DataContext as RegionControl;
            if (rc == null || rc.DataContext == null)
            {
                return;
            }

            ImageViewer viewer = FindImageViewer(rc);
            if (viewer == null)
            {
                return;
            }

            ImageViewerItem item = viewer.ItemContainerGenerator.ContainerFromItem(rc.DataContext) as ImageViewerItem;
            if (item == null)
            {
                return;
            }

            item.HandleMouseButtonDown(MouseButton.Left);

            e.Handled = true;
        }

        /// <summary>
        /// Only scrolls the viewer and records that movement happened; the region's geometry is not
        /// changed here.
        /// </summary>
        void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            RegionControl rc = DataContext as RegionControl;
            if (rc == null)
            {
                return;
            }

            ImageViewer viewer = FindImageViewer(rc);
            if (viewer == null)
            {
                return;
            }

            viewer.AutoScroll();

            draged = true;
            
            e.Handled = true;
        }

        Size GetWorkplaceSize(ImageViewer viewer)
        {
            return new Size(viewer.WorkspaceWidth, viewer.WorkspaceHeight);
        }

        /// <summary>
        /// Walks VisualTreeHelper.GetParent upward, starting with item itself, until an ImageViewer
        /// is found. Returns null once it passes the root or a parent is not a UIElement.
        /// </summary>
        ImageViewer FindImageViewer(UIElement item)
        {
            if (item == null)
            {
                return null;
            }

            ImageViewer viewer = item as ImageViewer;
            if (viewer != null)
            {
                return viewer;
            }

            return FindImageViewer(VisualTreeHelper.GetParent(item) as UIElement);
        }


        #region ReverseTransform

        public static readonly DependencyProperty ReverseTransformProperty = DependencyProperty.Register(
            "ReverseTransform", 
            typeof(Transform), 
            typeof(RegionResizeThumb), 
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

        protected virtual void OnReverseTransformChanged(Transform newValue, Transform oldValue)
        {

        }

        /// <summary>
        /// Forwards the typed values to the virtual hook, which does nothing in this class.
        /// </summary>
        static void OnReverseTransformChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RegionResizeThumb t = sender as RegionResizeThumb;
            if (t != null)
            {
                t.OnReverseTransformChanged((Transform)e.NewValue, (Transform)e.OldValue);
            }
        }
        #endregion
    }
}
