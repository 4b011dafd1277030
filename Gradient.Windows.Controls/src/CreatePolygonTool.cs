/*
 * Turns each left click on the workspace into a point in image coordinates and hands it to the
 * callback given at construction. Init records the viewer, switches the workspace cursor to a
 * crosshair and subscribes to mouse down and up. Terminate unsubscribes, restores the cursor and
 * clears the references. OnInit and OnTerminate are empty hooks for subclasses.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gradient.Windows.Controls
{
	/// <summary>
	/// Mouse tool that generates points when clicking inside the provided UIElement's bounds.
	/// This can be used for creating polygon-based objects.
	/// </summary>
	public class CreatePolygonTool : ImageViewerTool
	{
		private FrameworkElement workspace;

		private Func<Point, IPoint> createPointCallback;
		private Cursor previousCursor;

		#region ImageViewer dependency property
		public ImageViewer ImageViewer
		{
			get { return (ImageViewer)GetValue(ImageViewerProperty); }
			set { SetValue(ImageViewerProperty, value); }
		}

		public static readonly DependencyProperty ImageViewerProperty =
			DependencyProperty.Register("ImageViewer", typeof(ImageViewer), typeof(CreatePolygonTool), new UIPropertyMetadata());
		#endregion

		public CreatePolygonTool(Func<Point, IPoint> createPointCallback)
		{
			this.createPointCallback = createPointCallback;
		}

		public override bool SupportsSelection
		{
			get { return true; }
		}

		public override void Init(ImageViewer viewer, UIElement workspace)
		{
			ImageViewer = viewer;
			// The workspace has to be a FrameworkElement, since the next line reads its Cursor
			// through this cast.
			this.workspace = workspace as FrameworkElement;

			previousCursor = this.workspace.Cursor;
			this.workspace.Cursor = Cursors.Cross;

			workspace.MouseDown += OnWorkspaceMouseDown;
			workspace.MouseUp += OnWorkspaceMouseUp;

			OnInit(viewer, workspace);
		}

		public override void Terminate()
		{
			if (workspace != null)
			{
				workspace.MouseDown -= OnWorkspaceMouseDown;
				workspace.MouseUp -= OnWorkspaceMouseUp;
			}

			// OnTerminate runs while workspace and ImageViewer are still set, so subclasses can
			// still reach them during cleanup.
			OnTerminate();

			if (workspace != null)
				workspace.Cursor = previousCursor;

			workspace = null;

			ImageViewer = null;
		}

		protected virtual void OnTerminate()
		{
		}

		protected virtual void OnInit(ImageViewer viewer, UIElement workspace)
		{
		}

		private void OnWorkspaceMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.Handled || e.LeftButton != MouseButtonState.Pressed)
				return;

			// Capturing the mouse makes the matching MouseUp arrive at the workspace even if the
			// button is released outside it.
			workspace.CaptureMouse();

			Point p = e.GetPosition(workspace);
			ICoordinateTransformer transformer = ImageViewer.CoordinateTransformer;
			// With no transformer the raw workspace position is passed through unchanged.
			var transPoint = transformer != null ? new Point(
				transformer.TransformReverse(ImageViewer, p.X),
				transformer.TransformReverse(ImageViewer, p.Y)) : p;

			if (createPointCallback != null)
				createPointCallback(transPoint);

			e.Handled = true;
		}

		private void OnWorkspaceMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (e.Handled || !workspace.IsMouseCaptured)
				return;

			workspace.ReleaseMouseCapture();
		}
	}
}
