using System.Windows;
using System.Windows.Controls;

namespace Gradient.Windows.Controls
{
	/// <summary>
	/// Chrome to wrap the active rectangle in a <see cref="DragRectTool"/>. Used when creating objects.
	/// </summary>
	public class CreateRectToolChrome : Control
	{
		static CreateRectToolChrome()
		{
			// Makes the control take its default style from the theme style keyed by this type.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(CreateRectToolChrome), new FrameworkPropertyMetadata(typeof(CreateRectToolChrome)));
		}

		public CreateRectToolChrome()
		{
			// Left/top alignment stops the chrome from stretching to fill its container; its size
			// is set from the drag rectangle.
			HorizontalAlignment = HorizontalAlignment.Left;
			VerticalAlignment = VerticalAlignment.Top;
		}
	}
}
