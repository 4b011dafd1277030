/*
 * Rubber-band selection tool that recomputes, on each drag step, which ImageViewer item containers
 * the dragged rectangle touches, selecting those and deselecting the rest. Holding Ctrl at drag
 * start snapshots the containers already selected, so they stay selected and are left out of the
 * recomputation. The tool swaps the workspace cursor to an arrow on init and restores the saved
 * cursor on terminate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Media;

namespace Gradient.Windows.Controls
{
    public class SelectionTool : DragRectTool
    {
        /// <summary>
        /// Containers that were selected when a Ctrl drag began; emptied at every drag start.
        /// </summary>
        List<ImageViewerItem> selectedItems;
        Cursor previousCursor;
        FrameworkElement workspace;

        public SelectionTool()
        {
            selectedItems = new List<ImageViewerItem>();
            DisplayName = "Selection";
        }

        protected override void OnInit(ImageViewer viewer, UIElement workspace)
        {
            base.OnInit(viewer, workspace);
            this.workspace = workspace as FrameworkElement;
            this.previousCursor = this.workspace.Cursor;
            this.workspace.Cursor = Cursors.Arrow;
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
            if (workspace != null)
            {
                workspace.Cursor = previousCursor;
            }
        }

        /// <summary>
        /// A single hotkey group of left Ctrl with left Shift, requiring both the Control and Shift
        /// modifiers.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<HotkeyGroup> ProvideDefaultHotkeys()
        {
            List<HotkeyGroup> keys = new List<HotkeyGroup>();
            keys.Add(new HotkeyGroup(new Key[] { Key.LeftCtrl, Key.LeftShift }, ModifierKeys.Control | ModifierKeys.Shift));
            return keys;
        }

        public override bool SupportsSelection
        {
            get { return true; }
        }

        protected override void OnDragStarted(DragStartedEventArgs e)
        {
            base.OnDragStarted(e);
            selectedItems.Clear();

            // Ctrl extends the existing selection. Without it, the viewer's DeselectOnMouseDown
            // setting decides whether the existing selection is dropped.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                foreach (var item in ImageViewer.Items)
                {
                    var element = ImageViewer.ItemContainerGenerator.ContainerFromItem(item) as ImageViewerItem;
                    if (element != null && element.IsSelected)
                    {
                        selectedItems.Add(element);
                    }
                }
            }
            else if (ImageViewer.DeselectOnMouseDown)
            {
                ImageViewer.DeselectAll();
            }
        }

        protected override void OnDragDelta(DragDeltaEventArgs e)
        {
            base.OnDragDelta(e);
            var rectGeometry = new RectangleGeometry(CurrentRect);

            foreach (var item in ImageViewer.Items)
            {
                var element = ImageViewer.ItemContainerGenerator.ContainerFromItem(item) as ImageViewerItem;
                // Each non-snapshot container is deselected before its hit test, so one the
                // rectangle no longer touches stays deselected. The test callback reselects it if
                // the geometry meets it.
                if (element != null && !selectedItems.Contains(element))
                {
                    element.IsSelected = false;
                    VisualTreeHelper.HitTest(element, null, HitResult, new GeometryHitTestParameters(rectGeometry));

                }
            }
        }
        /// <summary>
        /// Any overlap (fully inside, fully containing or crossing) selects; Empty or NotCalculated
        /// deselects. The hit visual's DataContext may itself be a FrameworkElement, in which case
        /// that element's own DataContext is the viewer item used to find the container. Only
        /// selectable containers change. Stop ends the test after the first hit inside the element.
        /// </summary>
        private HitTestResultBehavior HitResult(HitTestResult result)
        {
            var intersectionResult = ((GeometryHitTestResult)result).IntersectionDetail;
            bool isSelected = false;
            switch (intersectionResult)
            {
                case IntersectionDetail.FullyInside:
                case IntersectionDetail.FullyContains:
                case IntersectionDetail.Intersects:
                    isSelected = true;
                    break;
            }
            var viewElement = result.VisualHit as FrameworkElement;
            if (viewElement != null && viewElement.DataContext != null)
            {
                var dataElement = viewElement.DataContext;
                var viewDataElement = dataElement as FrameworkElement;
                if (viewDataElement != null)
                {
                    dataElement = viewDataElement.DataContext;
                }
                if (dataElement != null)
                {
                    var item = ImageViewer.ItemContainerGenerator.ContainerFromItem(dataElement) as ImageViewerItem;
                    if (item != null && item.IsSelectable)
                    {
                        item.IsSelected = isSelected;
                    }
                }
            }

            return HitTestResultBehavior.Stop;
        }
    }
}
