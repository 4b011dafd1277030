/*
 * Turns mouse drags on an image viewer's workspace into scrolling, and clears or keeps the
 * viewer's selection when a drag starts. Init hooks the workspace's mouse events and swaps in a
 * hand cursor, and Terminate unhooks them and restores the cursor, so the two must be called as a
 * pair. A left-button press captures the mouse and raises IsDragging, moves report the offset from
 * the press point to OnDragDelta, and release ends the capture. Subclasses hook in through OnInit,
 * OnTerminate, OnDragStarted, OnDragDelta and OnDragCompleted.
 */
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections.Generic;
using System.ComponentModel.Composition;


namespace Gradient.Windows.Controls
{
    public class MoveSelectTool : ImageViewerTool
    {
        // fiels
        private FrameworkElement workspace;
        /// <summary>
        /// Press position in workspace coordinates; every drag delta is measured from this point,
        /// not from the previous move.
        /// </summary>
        private Point originThumbPoint;
        /// <summary>
        /// Last pointer position relative to the main window (or the workspace as fallback), used
        /// only to detect whether the pointer really moved.
        /// </summary>
        private Point currentThumbPoint;
        private ImageViewer imageViewer;
        /// <summary>
        /// Workspace cursor saved by Init so Terminate can put it back after the hand cursor.
        /// </summary>
        private Cursor previousCursor;

        /// <summary>
        /// Item containers that were already selected when the press happened with Ctrl held;
        /// rebuilt on every press.
        /// </summary>
        private List<ImageViewerItem> selectedItems;

        /// <summary>
        /// Defaults to false; set true on a left press and false on release.
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register(
            "IsDragging", typeof(bool), typeof(MoveSelectTool), new UIPropertyMetadata(false));

        public MoveSelectTool()
        {
            DisplayName = "Move image or select areas";
            this.selectedItems = new List<ImageViewerItem>();
            this.ImageViewerItemCursor = Cursors.Arrow;
        }

        protected override IEnumerable<HotkeyGroup> ProvideDefaultHotkeys()
        {
            var list = new List<HotkeyGroup>();
            // Four groups cover every left/right pairing of Ctrl and Shift, all mapping to the
            // Ctrl+Shift modifier combination.
            list.Add(new HotkeyGroup(new[] { Key.LeftCtrl, Key.LeftShift }, ModifierKeys.Control | ModifierKeys.Shift));
            list.Add(new HotkeyGroup(new[] { Key.RightCtrl, Key.LeftShift }, ModifierKeys.Control | ModifierKeys.Shift));
            list.Add(new HotkeyGroup(new[] { Key.LeftCtrl, Key.RightShift }, ModifierKeys.Control | ModifierKeys.Shift));
            list.Add(new HotkeyGroup(new[] { Key.RightCtrl, Key.RightShift }, ModifierKeys.Control | ModifierKeys.Shift));
            return list;
        }

        public override bool SupportsSelection
        {
            get { return true; }
        }

        public override void Init(ImageViewer viewer, UIElement workspace)
        {
            this.imageViewer = viewer;
            this.workspace = workspace as FrameworkElement;
            workspace.MouseDown += OnWorkspaceMouseDown;
            workspace.MouseMove += OnWorkspaceMouseMove;
            workspace.MouseUp += OnWorkspaceMouseUp;
            // The cursor is saved before the hand cursor is set, so Terminate restores the cursor
            // that was there before.
            this.previousCursor = this.workspace.Cursor;
            this.workspace.Cursor = Cursors.Hand;
            this.OnInit(viewer, workspace);
        }

        public override void Terminate()
        {
            if (this.workspace != null)
            {
                this.workspace.MouseDown -= OnWorkspaceMouseDown;
                this.workspace.MouseMove -= OnWorkspaceMouseMove;
                this.workspace.MouseUp -= OnWorkspaceMouseUp;
                this.workspace.Cursor = this.previousCursor;
            }
            // OnTerminate runs before the viewer and workspace references are cleared, so
            // overrides can still use them.
            this.OnTerminate();
            this.workspace = null;
            this.imageViewer = null;
        }

        protected virtual void OnTerminate()
        {
        }

        protected virtual void OnInit(ImageViewer viewer, UIElement workspace)
        {
        }

        private void OnWorkspaceMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            // Capturing keeps move and up events coming to the workspace even when the pointer
            // leaves it mid-drag.
            this.workspace.CaptureMouse();

            this.IsDragging = true;

            this.originThumbPoint = e.GetPosition(this.workspace);
            this.currentThumbPoint = e.GetPosition(GetScreenWindow());

            this.OnDragStarted(new DragStartedEventArgs(this.originThumbPoint.X, this.originThumbPoint.Y));

            // Marking the press as handled stops later MouseDown handlers that check Handled from
            // acting on it.
            e.Handled = true;

            selectedItems.Clear();

            // With Ctrl held the current selection is kept and recorded; otherwise it is cleared,
            // but only when the viewer allows deselecting on press.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                foreach (var item in this.imageViewer.Items)
                {
                    // Items with no generated container yield null and are skipped.
                    ImageViewerItem imageViewerItem = this.imageViewer.ItemContainerGenerator.ContainerFromItem(item) as ImageViewerItem;
                    if (imageViewerItem != null)
                    {
                        if (imageViewerItem.IsSelected)
                        {
                            this.selectedItems.Add(imageViewerItem);
                        }
                    }
                }
            }
            else if(this.imageViewer.DeselectOnMouseDown)
            {
                this.imageViewer.DeselectAll();
            }
        }

        private void OnWorkspaceMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            // An up event that does not end a drag started by this tool is ignored.
            if (!this.workspace.IsMouseCaptured || !this.IsDragging)
            {
                return;
            }
            this.workspace.ReleaseMouseCapture();
            this.IsDragging = false;

            this.OnDragCompleted();
        }

        private void OnWorkspaceMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            if (!this.workspace.IsMouseCaptured || !this.IsDragging)
            {
                return;
            }
            Point currentPosition = e.GetPosition(this.workspace);
            Point screenCurrentPoint = e.GetPosition(GetScreenWindow());
            // Comparing window-relative positions means a delta is raised only when the pointer
            // moves relative to the window, not when the workspace shifts under a still pointer.
            if (screenCurrentPoint != this.currentThumbPoint)
            {
                this.currentThumbPoint = screenCurrentPoint;
                // E.g. a press at (100, 50) and a pointer now at (130, 40) give a change of (30,
                // -10).
                this.OnDragDelta(new DragDeltaEventArgs(currentPosition.X - this.originThumbPoint.X, currentPosition.Y - this.originThumbPoint.Y));
            }
        }

        private UIElement GetScreenWindow()
        {
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                return Application.Current.MainWindow;
            }
            // Falls back to the workspace when there is no application or main window.
            return this.workspace;
        }

        protected virtual void OnDragStarted(DragStartedEventArgs e)
        {
        }

        protected virtual void OnDragDelta(DragDeltaEventArgs e)
        {
            // The viewer scrolls opposite to the pointer change, so the image follows the mouse: a
            // change of (30, -10) scrolls by (-30, 10).
            this.imageViewer.Scroll(-e.HorizontalChange, -e.VerticalChange);
        }

        protected virtual void OnDragCompleted()
        {
        }

        public bool IsDragging
        {
            get
            {
                return (bool)GetValue(IsDraggingProperty);
            }
            set
            {
                SetValue(IsDraggingProperty, value);
            }
        }
    }
}
