/*
 * Lets the user draw a rectangle of any size on the image viewer and turns it into a new model
 * object. OnInit and OnTerminate bracket the tool's use: the first swaps the drag source's cursor
 * for a crosshair and remembers the old one, and the second restores it, so they work as a pair.
 * When the base drag tool reports completion, the rectangle is checked against the minimum size
 * and converted to image coordinates. It is then passed to ModelFactory, the result is optionally
 * added to ItemsSource, and then selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Gradient.Windows.Controls
{
	/// <summary>
	/// Mouse tool for creating objects such as sprite rectangles.
	/// </summary>
	public class CreateObjectTool : DragRectTool
	{
		/// <summary>
		/// Set in OnInit and read back in OnTerminate; dragSource stays assigned between the two so
		/// the restore reaches the same element whose cursor was changed.
		/// </summary>
		private Cursor previousCursor;
		private FrameworkElement dragSource;

		#region AddObjectToItemsSource dependency property

		/// <summary>
		/// Specifies whether newly created objects should be automatically added to the ImageViewer.ItemsSource
		/// </summary>
		public bool AddObjectToItemsSource
		{
			get { return (bool)GetValue(AddObjectToItemsSourceProperty); }
			set { SetValue(AddObjectToItemsSourceProperty, value); }
		}

		/// <summary>
		/// Defaults to true; when false the factory is still called but the new object is not
		/// inserted into ItemsSource.
		/// </summary>
		public static readonly DependencyProperty AddObjectToItemsSourceProperty =
			DependencyProperty.Register("AddObjectToItemsSource", typeof(bool), typeof(CreateObjectTool), new UIPropertyMetadata(true));

		#endregion

		#region ModelFactory dependency property

		/// <summary>
		/// Gets or sets the function that creates objects to add to the ItemsSource
		/// </summary>
		public ImageViewerModelFactory ModelFactory
		{
			get { return (ImageViewerModelFactory)GetValue(ModelFactoryProperty); }
			set { SetValue(ModelFactoryProperty, value); }
		}

		public static readonly DependencyProperty ModelFactoryProperty =
			DependencyProperty.Register("ModelFactory", typeof(ImageViewerModelFactory), typeof(CreateObjectTool), new UIPropertyMetadata());

		#endregion

		#region MinCreationWidth/Height properties

		/// <summary>
		/// Gets or sets the minimum creation width, in ImageViewer pixels
		/// </summary>
		public double MinCreationWidth { get; set; }
		/// <summary>
		/// Gets or sets the minimum creation height, in ImageViewer pixels
		/// </summary>
		public double MinCreationHeight { get; set; }

		#endregion

		public CreateObjectTool()
		{
			// A drag narrower or shorter than 4 view pixels, such as a 3 by 40 drag, is discarded
			// without calling the factory.
			MinCreationWidth = 4.0;
			MinCreationHeight = 4.0;
		}

		protected override void OnInit(ImageViewer viewer, UIElement workspace)
		{
			base.OnInit(viewer, workspace);

			dragSource = GetDragSource();
			previousCursor = dragSource.Cursor;
			dragSource.Cursor = Cursors.Cross;
		}

		protected override void OnTerminate()
		{
			base.OnTerminate();

			dragSource.Cursor = previousCursor;
		}

		protected override IEnumerable<HotkeyGroup> ProvideDefaultHotkeys()
		{
			List<HotkeyGroup> list = new List<HotkeyGroup>();
			list.Add(new HotkeyGroup(new[] { Key.LeftCtrl, Key.LeftAlt }, ModifierKeys.Control | ModifierKeys.Alt));
			list.Add(new HotkeyGroup(new[] { Key.RightCtrl, Key.LeftAlt }, ModifierKeys.Control | ModifierKeys.Alt));
			list.Add(new HotkeyGroup(new[] { Key.LeftCtrl, Key.RightAlt }, ModifierKeys.Control | ModifierKeys.Alt));
			list.Add(new HotkeyGroup(new[] { Key.RightCtrl, Key.RightAlt }, ModifierKeys.Control | ModifierKeys.Alt));
			return list;
		}

		protected override FrameworkElement GetChromeElement()
		{
			return new CreateRectToolChrome();
		}

		public override bool SupportsSelection
		{
			get { return true; }
		}

		protected override void OnDragCompleted(DragCompletedEventArgs e)
		{
			// The ImageViewer null test sits before any viewer access, so a tool without a viewer
			// returns here without creating anything.
			if (CurrentRect.Width < MinCreationWidth || CurrentRect.Height < MinCreationHeight || ImageViewer == null)
				return;

			IList list = ImageViewer.ItemsSource as IList;
			if (ModelFactory == null) return;

			Object newObj = ModelFactory.CreateObject(
				ImageViewer.CoordinateTransformer.TransformReverse(ImageViewer, CurrentRect.X),
				ImageViewer.CoordinateTransformer.TransformReverse(ImageViewer, CurrentRect.Y),
				ImageViewer.CoordinateTransformer.TransformReverse(ImageViewer, CurrentRect.Width),
				ImageViewer.CoordinateTransformer.TransformReverse(ImageViewer, CurrentRect.Height));

			if (list != null && newObj != null)
			{
				if (this.AddObjectToItemsSource)
					list.Add(newObj);

				// The container lookup runs even when the object was not added; if no
				// ImageViewerItem exists for it, the current selection is left untouched.
				ImageViewerItem item = ImageViewer.ItemContainerGenerator.ContainerFromItem(newObj) as ImageViewerItem;
				if (item != null)
				{
					// deselect others unless holding down ctrl/shift
					if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightShift))
						ImageViewer.DeselectAll();

					// An object whose container reports IsSelectable false is created but not
					// selected, even though other items may already have been deselected above.
					if (item.IsSelectable)
						item.IsSelected = true;
				}
			}
		}
	}
}
