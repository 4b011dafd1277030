/*
 * Lets the user place objects whose size the model factory sets, by dragging a fixed rectangle
 * over the image viewer. The base drag tool asks GetRectSize for the rectangle's size and calls
 * OnDragCompleted when the drag ends. OnDragCompleted converts the view-space rectangle to image
 * space and hands it to ModelFactory. It then appends the result to the viewer's ItemsSource and
 * selects it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Gradient.Windows.Controls
{
	/// <summary>
	/// Mouse tool for creating fixed-size rectangular objects such as sprite rectangles.
	/// </summary>
	public class CreateFixedObjectTool : DragFixedRectTool
	{
		#region Factory function dependency property

		/// <summary>
		/// Function that creates objects to add to the ItemsSource
		/// </summary>
		public ImageViewerModelFactory ModelFactory
		{
			get { return (ImageViewerModelFactory)GetValue(ModelFactoryProperty); }
			set { SetValue(ModelFactoryProperty, value); }
		}

		public static readonly DependencyProperty ModelFactoryProperty =
			DependencyProperty.Register("ModelFactory", typeof(ImageViewerModelFactory), typeof(CreateFixedObjectTool), new UIPropertyMetadata());

		#endregion

		#region Min width/height properties

		/// <summary>
		/// Both minimums are compared against the rectangle in view coordinates, before any reverse
		/// transform, and a rectangle smaller on either axis creates nothing.
		/// </summary>
		public double MinCreationWidth { get; set; }
		public double MinCreationHeight { get; set; }

		#endregion

		public CreateFixedObjectTool()
		{
			MinCreationWidth = 8.0;
			MinCreationHeight = 8.0;
		}

		protected override FrameworkElement GetChromeElement()
		{
			return new CreateRectToolChrome();
		}

		protected override IEnumerable<HotkeyGroup> ProvideDefaultHotkeys()
		{
			List<HotkeyGroup> list = new List<HotkeyGroup>();
			// Four groups cover every left/right pairing of Ctrl and Alt, so either physical key
			// on each side activates the tool with the Ctrl+Alt modifiers.
			list.Add(new HotkeyGroup(new[] { Key.LeftCtrl, Key.LeftAlt }, ModifierKeys.Control | ModifierKeys.Alt));
			list.Add(new HotkeyGroup(new[] { Key.RightCtrl, Key.LeftAlt }, ModifierKeys.Control | ModifierKeys.Alt));
			list.Add(new HotkeyGroup(new[] { Key.LeftCtrl, Key.RightAlt }, ModifierKeys.Control | ModifierKeys.Alt));
			list.Add(new HotkeyGroup(new[] { Key.RightCtrl, Key.RightAlt }, ModifierKeys.Control | ModifierKeys.Alt));
			return list;
		}

		protected override Size GetRectSize()
		{
			// Without a factory the size is Size.Empty, whose width and height are negative
			// infinity in WPF.
			if (ModelFactory == null) return Size.Empty;
			return ModelFactory.GetFixedObjectSize();
		}

		protected override void OnDragCompleted(RoutedEventArgs e)
		{
			if (CurrentRect.Width < MinCreationWidth || CurrentRect.Height < MinCreationHeight || ImageViewer == null)
				return;

			IList list = ImageViewer.ItemsSource as IList;
			if (ModelFactory == null) return;

			// Each coordinate is converted separately with TransformReverse, from view units to
			// image units. With DefaultCoordinateTransformer and a 300 DPI image, an X of 96
			// becomes 300.
			Object newObj = ModelFactory.CreateObject(
				ImageViewer.CoordinateTransformer.TransformReverse(ImageViewer, CurrentRect.X),
				ImageViewer.CoordinateTransformer.TransformReverse(ImageViewer, CurrentRect.Y),
				ImageViewer.CoordinateTransformer.TransformReverse(ImageViewer, CurrentRect.Width),
				ImageViewer.CoordinateTransformer.TransformReverse(ImageViewer, CurrentRect.Height));

			if (list != null && newObj != null)
			{
				list.Add(newObj);

				ImageViewerItem item = ImageViewer.ItemContainerGenerator.ContainerFromItem(newObj) as ImageViewerItem;
				if (item != null)
				{
					// deselect others unless holding down ctrl/shift
					if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightShift))
						ImageViewer.DeselectAll();

					if (item.IsSelectable)
						item.IsSelected = true;
				}
			}
		}
	}
}
