/*
 * Tool that pans the ImageViewer by dragging on the workspace. Init hooks the workspace mouse
 * events and shows a hand cursor. A left press that no other handler has consumed captures the
 * mouse and records the origin. Each move raises a drag delta measured from that origin in
 * workspace coordinates, but only when the pointer has moved relative to the main window. By
 * default the delta scrolls the viewer by the negated offset. Release ends the drag, and Terminate
 * unhooks the handlers and restores the cursor. Subclasses can hook in through the virtual On
 * methods.
 */
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Gradient.Windows.Controls
{
    public class MoveImageTool : ImageViewerTool
    {
        /// <summary>
        /// Press point in workspace coordinates; every delta is measured from it.
        /// </summary>
        private Point originThumbPoint;
        /// <summary>
        /// Last pointer position relative to the main window, or to the workspace if there is no
        /// main window.
        /// </summary>
        private Point currentThumbPoint;
        private ImageViewer imageViewer;
        private Cursor previousCursor;

        public MoveImageTool()
        {
            DisplayName = "Move image";
        }

        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register(
            "IsDragging",
            typeof(bool),
            typeof(MoveImageTool),
            new UIPropertyMetadata(false));

        public bool IsDragging
        {
            get { return (bool)GetValue(IsDraggingProperty); }
            set { SetValue(IsDraggingProperty, value); }
        }

        protected override IEnumerable<HotkeyGroup> ProvideDefaultHotkeys()
        {
            var groups = new List<HotkeyGroup>();
            // The four groups cover each pairing of left or right Ctrl with left or right Shift,
            // and all of them use the Ctrl+Shift modifiers.
            groups.Add(new HotkeyGroup(new[] { Key.LeftCtrl, Key.LeftShift }, ModifierKeys.Control | ModifierKeys.Shift));
            groups.Add(new HotkeyGroup(new[] { Key.RightCtrl, Key.LeftShift }, ModifierKeys.Control | ModifierKeys.Shift));
            groups.Add(new HotkeyGroup(new[] { Key.LeftCtrl, Key.RightShift }, ModifierKeys.Control | ModifierKeys.Shift));
            groups.Add(new HotkeyGroup(new[] { Key.RightCtrl, Key.RightShift }, ModifierKeys.Control | ModifierKeys.Shift));
            return groups;
        }

        public override void Init(ImageViewer viewer, UIElement workspace)
        {
            imageViewer = viewer;
            // The workspace must be a FrameworkElement, because the cursor lines below go through
            // this cast result.
            this.workspace = workspace as FrameworkElement;

            workspace.MouseDown += OnWorkspaceMouseDown;
            workspace.MouseMove += OnWorkspaceMouseMove;
            workspace.MouseUp += OnWorkspaceMouseUp;

            // The existing cursor is saved so that Terminate can put it back.
            previousCursor = this.workspace.Cursor;
            this.workspace.Cursor = Cursors.Hand;

            // OnInit runs after the handlers are attached and the cursor is set.
            OnInit(viewer, workspace);
        }

        public override void Terminate()
        {
            // The null check lets Terminate run safely when Init was never called; OnTerminate
            // runs after the handlers are removed and the cursor is restored.
            if (workspace != null)
            {
                workspace.MouseDown -= OnWorkspaceMouseDown;
                workspace.MouseMove -= OnWorkspaceMouseMove;
                workspace.MouseUp -= OnWorkspaceMouseUp;
                workspace.Cursor = previousCursor;
            }

            OnTerminate();

            workspace = null;
            imageViewer = null;
        }

        protected virtual void OnTerminate()
        {
        }

        private FrameworkElement workspace;

        protected virtual void OnInit(ImageViewer viewer, UIElement workspace)
        {
        }

        private void OnWorkspaceMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Presses already handled elsewhere are ignored, so they do not start panning.
            if (e.Handled)
            {
                return;
            }

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            // Capture keeps move and release events coming to the workspace while the pointer is
            // outside it.
            workspace.CaptureMouse();
            this.IsDragging = true;

            originThumbPoint = e.GetPosition(workspace);
            currentThumbPoint = e.GetPosition(GetScreenWindow());
            OnDragStarted(new DragStartedEventArgs(originThumbPoint.X, originThumbPoint.Y));
            e.Handled = true;
        }

        private void OnWorkspaceMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            // A release without capture or an active drag is ignored. Unlike the press handler,
            // this does not mark the event handled.
            if (!workspace.IsMouseCaptured || !this.IsDragging)
            {
                return;
            }

            workspace.ReleaseMouseCapture();
            this.IsDragging = false;
            OnDragCompleted();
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

            if (!workspace.IsMouseCaptured || !this.IsDragging)
            {
                return;
            }

            Point workspacePoint = e.GetPosition(workspace);
            Point windowPoint = e.GetPosition(GetScreenWindow());
            // A delta is raised only when the window-relative position changes; a change relative
            // to the workspace alone does not trigger one.
            if (windowPoint != currentThumbPoint)
            {
                currentThumbPoint = windowPoint;
                // The offset is cumulative from the press. For example, a press at (100,50) and a
                // move to (130,40) give (30,-10).
                OnDragDelta(new DragDeltaEventArgs(workspacePoint.X - originThumbPoint.X, workspacePoint.Y - originThumbPoint.Y));
            }
        }

        /// <summary>
        /// Falls back to the workspace when there is no application or main window.
        /// </summary>
        private UIElement GetScreenWindow()
        {
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                return Application.Current.MainWindow;
            }
            return this.workspace;
        }

        protected virtual void OnDragStarted(DragStartedEventArgs e)
        {
        }

        protected virtual void OnDragDelta(DragDeltaEventArgs e)
        {
            // With the example offset (30,-10), this calls Scroll(-30, 10).
            imageViewer.Scroll(-e.HorizontalChange, -e.VerticalChange);
        }

        protected virtual void OnDragCompleted()
        {
        }
    }
}
