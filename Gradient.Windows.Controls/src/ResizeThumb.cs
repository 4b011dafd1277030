/*
 * Thumb that resizes every selected shape in an ImageViewer together, one edge at a time. The edge
 * is chosen by the thumb's own HorizontalAlignment and VerticalAlignment. Its DataContext is a
 * FrameworkElement inside the viewer: drag start forwards a left press to that element's item
 * container, and a drag with no movement also forwards the release, so it acts as a click. Each
 * drag delta is applied in two passes. The first asks every selected IResizableControl whether the
 * change is allowed on each axis, and the second applies the change only on the axes every shape
 * accepted, so one shape's limit blocks that axis for all of them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Gradient.Windows.Controls
{
    public class ResizeThumb : Thumb
    {
        /// <summary>
        /// True once any delta arrives in the current gesture; OnDragCompleted then skips the
        /// button-up forwarding.
        /// </summary>
        bool draged;

        #region IsParentSelected

        /// <summary>
        /// Bindable flag with a default of false; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty IsParentSelectedProperty = DependencyProperty.Register(
            "IsParentSelected", 
            typeof(bool), 
            typeof(ResizeThumb), 
            new UIPropertyMetadata(false));
		
        public bool IsParentSelected
        {
            get
            {
                return (bool)GetValue(IsParentSelectedProperty);
            }
            set
            {
                SetValue(IsParentSelectedProperty, value);
            }
        }
        #endregion
        static ResizeThumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ResizeThumb), new FrameworkPropertyMetadata(typeof(ResizeThumb)));
        }

        public ResizeThumb()
        {
            this.DragStarted += new DragStartedEventHandler(OnDragStarted);
            this.DragDelta += new DragDeltaEventHandler(OnDragDelta);
            this.DragCompleted += new DragCompletedEventHandler(OnDragCompleted);
        }

        /// <summary>
        /// Only a gesture without movement reaches the item: it gets the left release that matches
        /// the press sent in OnDragStarted.
        /// </summary>
        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (draged)
            {
                return;
            }

            FrameworkElement rc = DataContext as FrameworkElement;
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
        /// Resets the movement flag, then hands a left press to the ImageViewerItem whose item is
        /// the DataContext element's own DataContext. Any missing link stops here without handling
        /// the event.
        /// </summary>
        void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            draged = false;

            FrameworkElement rc = DataContext as FrameworkElement;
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

        void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement rc = DataContext as FrameworkElement;
            if (rc == null)
            {
                return;
            }

            ImageViewer viewer = FindImageViewer(rc);
            if (viewer == null)
            {
                return;
            }

            // Set before the resize, so even a delta that every shape rejects counts as movement
            // and suppresses the click forwarding.
            draged = true;

            viewer.AutoScroll();
            
            // Both axes start allowed. The first pass turns an axis off as soon as any selected
            // shape refuses it, and that axis is not asked again for later shapes.
            bool horizontalCanMove = true, verticalCanMove = true;

            foreach (var vitem in viewer.Items)
            {
                var item = viewer.ItemContainerGenerator.ContainerFromItem(vitem) as ImageViewerItem;
                if (item != null && item.IsSelected)
                {
                    var replacable = item.ShapeElement as IResizableControl;
                    if (replacable != null)
                    {
                        if (horizontalCanMove)
                        {
                            horizontalCanMove = TryMoveItemHorizontal(e, replacable, viewer);
                        }
                        if (verticalCanMove)
                        {
                            verticalCanMove = TryMoveItemVertical(e, replacable, viewer);
                        }
                    }
                }
            }

            // The second pass applies the same delta to every selected shape, skipping any axis
            // the first pass rejected. A selected container whose ShapeElement is not an
            // IResizableControl is left alone in both passes.
            foreach (var vitem in viewer.Items)
            {
                var item = viewer.ItemContainerGenerator.ContainerFromItem(vitem) as ImageViewerItem;
                if (item != null && item.IsSelected)
                {
                    var replacable = item.ShapeElement as IResizableControl;
                    if (replacable != null)
                    {
                        if (horizontalCanMove)
                        {
                            MoveItemHorizontal(e, replacable, viewer, horizontalCanMove);
                        }
                        if (verticalCanMove)
                        {
                            MoveItemVertical(e, replacable, viewer, verticalCanMove);
                        }
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Check-only wrappers: passing doChange as false means the shape is asked, not changed.
        /// </summary>
        bool TryMoveItemHorizontal(DragDeltaEventArgs e, IResizableControl rc, ImageViewer viewer)
        {
            return MoveItemHorizontal(e, rc, viewer, false);
        }

        bool TryMoveItemVertical(DragDeltaEventArgs e, IResizableControl rc, ImageViewer viewer)
        {
            return MoveItemVertical(e, rc, viewer, false);
        }

        /// <summary>
        /// Maps the thumb's vertical alignment to the edge being dragged. A top thumb dragged by a
        /// VerticalChange of -5 asks for height +5 and y -5, so the bottom edge stays put. A bottom
        /// thumb dragged by +5 asks for height +5 with y unchanged. Center or Stretch match no case
        /// and return true without any change.
        /// </summary>
        bool MoveItemVertical(DragDeltaEventArgs e, IResizableControl rect, ImageViewer viewer, bool doChange)
        {
            switch (VerticalAlignment)
            {
                case VerticalAlignment.Top:
                    if (!SetValidHeightAndY(rect, -e.VerticalChange, e.VerticalChange, viewer, doChange))
                    {
                        return false;
                    }
                    break;
                case VerticalAlignment.Bottom:
                    if (!SetValidHeightAndY(rect, e.VerticalChange, 0, viewer, doChange))
                    {
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Horizontal counterpart: a left thumb moved by a HorizontalChange of 8 gives width -8 and
        /// x +8, which keeps the right edge fixed. A right thumb gives width +8 and x 0. Other
        /// alignments do nothing and report success.
        /// </summary>
        bool MoveItemHorizontal(DragDeltaEventArgs e, IResizableControl rect, ImageViewer viewer, bool doChange)
        {
            switch (HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    if (!SetValidWidthAndX(rect, -e.HorizontalChange, e.HorizontalChange, viewer, doChange))
                    {
                        return false;
                    }
                    break;
                case HorizontalAlignment.Right:
                    if (!SetValidWidthAndX(rect, e.HorizontalChange, 0, viewer, doChange))
                    {
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// With doChange false, only CanResizeHeight is asked and its answer is returned. With
        /// doChange true, the resize is performed and true is returned without checking, relying on
        /// the first pass having approved it.
        /// </summary>
        bool SetValidHeightAndY(IResizableControl rect, double heightDelta, double yDelta, ImageViewer viewer, bool doChange)
        {
            if (doChange)
            {
                rect.ResizeHeight(heightDelta, yDelta);
                return true;
            }

            return rect.CanResizeHeight(heightDelta, yDelta);
        }

        /// <summary>
        /// Same check-or-apply split as SetValidHeightAndY, for width and x.
        /// </summary>
        bool SetValidWidthAndX(IResizableControl rect, double widthDelta, double xDelta, ImageViewer viewer, bool doChange)
        {
            if (doChange)
            {
                rect.ResizeWidth(widthDelta, xDelta);
                return true;
            }
            return rect.CanResizeWidth(widthDelta, xDelta);
        }

        Size GetWorkplaceSize(ImageViewer viewer)
        {
            return new Size(viewer.WorkspaceWidth, viewer.WorkspaceHeight);
        }

        /// <summary>
        /// Delegates the upward search to ImageViewer's static helper.
        /// </summary>
        ImageViewer FindImageViewer(UIElement item)
        {
            return ImageViewer.FindImageViewer(item);
        }

        #region ReverseTransform

        public static readonly DependencyProperty ReverseTransformProperty = DependencyProperty.Register(
            "ReverseTransform", 
            typeof(Transform), 
            typeof(ResizeThumb), 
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
        /// Forwards the typed values to the virtual hook, which does nothing here.
        /// </summary>
        static void OnReverseTransformChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ResizeThumb t = sender as ResizeThumb;
            if (t != null)
            {
                t.OnReverseTransformChanged((Transform)e.NewValue, (Transform)e.OldValue);
            }
        }
        #endregion
    }
}
