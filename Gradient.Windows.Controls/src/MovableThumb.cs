/*
 * Thumb that drags every selected item of the ImageViewer reached through its DataContext.
 * DragStarted forwards a left button press to the item container of the thumb's element.
 * DragCompleted forwards the matching release only when no delta occurred, so a press and release
 * without movement acts as a click. Each delta first asks every selected movable item whether it
 * can move on each axis, then moves all of them on the axes every item allowed. On the first delta
 * with Ctrl+Alt held, the selected items are cloned into the ItemsSource list, and the copies are
 * selected and dragged instead.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Gradient.Windows.Controls
{
    public class MovableThumb : Thumb
    {
        static MovableThumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MovableThumb),
                new FrameworkPropertyMetadata(typeof(MovableThumb)));
        }
        
        /// <summary>
        /// Offset subtracted from each delta's reported change before an item is moved. It is zero
        /// except after a copy, when it holds the last change seen.
        /// </summary>
        private Point deltaSize = new Point(0, 0);
        /// <summary>
        /// Set by any delta that finds a viewer. It is cleared only in OnDragStarted and decides
        /// whether OnDragCompleted forwards the release.
        /// </summary>
        private bool draged;
        /// <summary>
        /// Limits copying to at most once per drag; it is reset at the start and end of each drag.
        /// </summary>
        private bool copyied;

        public MovableThumb()
        {
            DragStarted += OnDragStarted;
            DragDelta += OnDragDelta;
            DragCompleted += OnDragCompleted;
        }

        /// <summary>
        /// Copy state is reset before the early return so the next drag starts from zero even after
        /// a move.
        /// </summary>
        private void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            copyied = false;
            deltaSize = new Point(0, 0);

            if (draged)
            {
                return;
            }

            // The thumb's DataContext must be a FrameworkElement whose own DataContext is the data
            // item, because the item container is looked up from that item.
            FrameworkElement element = this.DataContext as FrameworkElement;
            if (element == null || element.DataContext == null)
            {
                return;
            }

            ImageViewer viewer = ImageViewer.FindImageViewer(element);
            if (viewer == null)
            {
                return;
            }

            ImageViewerItem viewerItem = viewer.ItemContainerGenerator.ContainerFromItem(
                element.DataContext) as ImageViewerItem;
            if (viewerItem == null)
            {
                return;
            }

            viewerItem.HandleMouseButtonUp(MouseButton.Left);
            e.Handled = true;
        }

        /// <summary>
        /// All three flags are reset first, so nothing from the previous drag carries into this
        /// one.
        /// </summary>
        private void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            draged = false;
            copyied = false;
            deltaSize = new Point(0, 0);

            FrameworkElement element = this.DataContext as FrameworkElement;
            if (element == null || element.DataContext == null)
            {
                return;
            }

            ImageViewer viewer = ImageViewer.FindImageViewer(element);
            if (viewer == null)
            {
                return;
            }

            ImageViewerItem viewerItem = viewer.ItemContainerGenerator.ContainerFromItem(
                element.DataContext) as ImageViewerItem;
            if (viewerItem == null)
            {
                return;
            }

            // The press is passed to the item's own handler as a left button down, and the Thumb
            // event is marked handled.
            viewerItem.HandleMouseButtonDown(MouseButton.Left);
            e.Handled = true;
        }

        private void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Unlike start and completion, the element's DataContext is not needed here, because
            // the items moved are taken from the viewer's selection.
            FrameworkElement element = this.DataContext as FrameworkElement;
            if (element == null)
            {
                return;
            }

            ImageViewer viewer = ImageViewer.FindImageViewer(element);
            if (viewer == null)
            {
                return;
            }

            draged = true;
            viewer.AutoScroll();
            // Raises CommandManager.RequerySuggested so that commands re-evaluate CanExecute while
            // items move.
            CommandManager.InvalidateRequerySuggested();

            // If CopyItems returns false because the source is not an IList or nothing selected is
            // cloneable, the originals are moved instead. copyied stays false, so later deltas try
            // the copy again.
            if (((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) &&
                ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt) &&
                !copyied &&
                CopyItems(viewer))
            {
                e.Handled = true;
                copyied = true;
                // The copies are not moved on this delta; the current change is recorded so that
                // later moves are measured from here.
                deltaSize = new Point(e.HorizontalChange, e.VerticalChange);
                return;
            }

            // First pass: an axis is turned off as soon as any selected movable item refuses it,
            // and later items are not checked for that axis. The group therefore moves together on
            // an axis or not at all.
            bool horizontal = true, vertical = true;
            foreach (object item in viewer.Items)
            {
                ImageViewerItem viewerItem = viewer.ItemContainerGenerator.ContainerFromItem(item) as ImageViewerItem;
                if (viewerItem != null && viewerItem.IsSelected)
                {
                    IMovableControl movable = viewerItem.ShapeElement as IMovableControl;
                    if (movable != null)
                    {
                        if (horizontal && !TryMoveItemHorizontal(e, movable, viewer))
                        {
                            horizontal = false;
                        }
                        if (vertical && !TryMoveItemVertical(e, movable, viewer))
                        {
                            vertical = false;
                        }
                    }
                }
            }

            // Second pass: every selected movable item is moved on each axis the first pass left
            // enabled.
            foreach (object item in viewer.Items)
            {
                ImageViewerItem viewerItem = viewer.ItemContainerGenerator.ContainerFromItem(item) as ImageViewerItem;
                if (viewerItem != null && viewerItem.IsSelected)
                {
                    IMovableControl movable = viewerItem.ShapeElement as IMovableControl;
                    if (movable != null)
                    {
                        if (horizontal)
                        {
                            MoveItemHorizontal(e, movable, viewer, true);
                        }
                        if (vertical)
                        {
                            MoveItemVertical(e, movable, viewer, true);
                        }
                    }
                }
            }

            // After a copy, each move uses this event's change minus the previous one. For
            // example, a copy made at (10,5) followed by a delta of (12,5) moves the copies by
            // (2,0), and deltaSize then becomes (12,5).
            if (copyied)
            {
                deltaSize = new Point(e.HorizontalChange, e.VerticalChange);
            }

            e.Handled = true;
        }

        private bool CopyItems(ImageViewer viewer)
        {
            // The clones are appended to ItemsSource, so it must be an IList; otherwise no copy is
            // made.
            var method = viewer.ItemsSource as System.Collections.IList;
            if (viewer.ItemsSource == null || method == null)
            {
                return false;
            }

            var sources = new System.Collections.Generic.List<System.ICloneable>();

            foreach (object item in viewer.Items)
            {
                ImageViewerItem viewerItem = viewer.ItemContainerGenerator.ContainerFromItem(item) as ImageViewerItem;
                if (viewerItem != null && viewerItem.IsSelected)
                {
                    IMovableControl movable = viewerItem.ShapeElement as IMovableControl;
                    if (movable != null)
                    {
                        // Only selected items whose shape is an IMovableControl and whose
                        // DataContext is ICloneable are copied.
                        var src = viewerItem.DataContext as System.ICloneable;
                        if (src != null)
                        {
                            sources.Add(src);
                        }
                    }
                }
            }

            if (sources.Count == 0)
            {
                return false;
            }

            // Clearing the selection before adding means only the copies end up selected, and the
            // originals stay where they were.
            viewer.DeselectAll();

            // ToList runs Clone once per source, so the same instances are both added to the list
            // and selected.
            var copies = sources.Select(i => i.Clone()).ToList();
            copies.ForEach(i => method.Add(i));
            viewer.Select(copies);
            return true;
        }

        /// <summary>
        /// Both Try helpers pass doChange false, so they only ask the item and never move it.
        /// </summary>
        private bool TryMoveItemHorizontal(DragDeltaEventArgs e, IMovableControl movable, ImageViewer viewer)
        {
            return MoveItemHorizontal(e, movable, viewer, false);
        }

        private bool TryMoveItemVertical(DragDeltaEventArgs e, IMovableControl movable, ImageViewer viewer)
        {
            return MoveItemVertical(e, movable, viewer, false);
        }

        /// <summary>
        /// When doChange is true the item is moved unconditionally and the method returns true;
        /// otherwise it returns CanMoveVertical. For example, a VerticalChange of 12 with
        /// deltaSize.Y of 5 gives an offset of 7.
        /// </summary>
        private bool MoveItemVertical(DragDeltaEventArgs e, IMovableControl movable, ImageViewer viewer, bool doChange)
        {
            if (doChange)
            {
                movable.MoveVertical(e.VerticalChange - deltaSize.Y);
                return true;
            }
            else
            {
                return movable.CanMoveVertical(e.VerticalChange - deltaSize.Y);
            }
        }

        private bool MoveItemHorizontal(DragDeltaEventArgs e, IMovableControl movable, ImageViewer viewer, bool doChange)
        {
            if (doChange)
            {
                movable.MoveHorizontal(e.HorizontalChange - deltaSize.X);
                return true;
            }
            else
            {
                return movable.CanMoveHorizontal(e.HorizontalChange - deltaSize.X);
            }
        }
    }
}
