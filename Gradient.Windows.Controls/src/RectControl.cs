#region Using Directives

using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;

#endregion

namespace Gradient.Windows.Controls
{
	/// <summary>
	/// Represents a rectangle object that is overlayed on the image.
	/// </summary>
	public class RectControl : ContentControl, IMovableControl, IResizableControl, INeedsCoordinateUpdate, IRotatableControl
	{
		/// <summary>
		/// Created only once the control is under an adorner layer, and dropped on unload so the
		/// next load builds a new one in whatever layer the control then has.
		/// </summary>
		private RectControlAdorner adorner;

		public static readonly DependencyProperty ToolBarPlacementProperty = DependencyProperty.Register("ToolBarPlacement", typeof(ToolBarPlacement), typeof(RectControl),
			new UIPropertyMetadata(ToolBarPlacement.Inside));

		public static readonly DependencyProperty ParentImageViewerProperty = DependencyProperty.Register("ParentImageViewer", typeof(ImageViewer), typeof(RectControl),
			new UIPropertyMetadata(null, OnParentImageViewerChanged));

		public static readonly DependencyProperty ResizeThumbStyleProperty = DependencyProperty.Register("ResizeThumbStyle", typeof(Style), typeof(RectControl),
			new UIPropertyMetadata(null));

		/// <summary>
		/// When this or ParentImageViewer is null, UpdateCoordinates copies X, Y, RectWidth and
		/// RectHeight into the Actual values unchanged.
		/// </summary>
		public static readonly DependencyProperty CoordinateTransformerProperty = DependencyProperty.Register("CoordinateTransformer", typeof(ICoordinateTransformer),
			typeof(RectControl), new UIPropertyMetadata(null));

		/// <summary>
		/// Whole-pixel area, so moves truncate the delta and rotations round the result to
		/// integers.
		/// </summary>
		public static readonly DependencyProperty MirrorRectProperty = DependencyProperty.Register("MirrorRect", typeof(Int32Rect), typeof(RectControl),
			new UIPropertyMetadata(new Int32Rect()));

		/// <summary>
		/// X, Y, RectWidth and RectHeight are source coordinates, and each change recomputes all
		/// four Actual values through UpdateCoordinates.
		/// </summary>
		public static readonly DependencyProperty XProperty = DependencyProperty.Register("X", typeof(double), typeof(RectControl),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsParentArrange | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnXChanged));

		public static readonly DependencyProperty YProperty = DependencyProperty.Register("Y", typeof(double), typeof(RectControl),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnYChanged));

		public static readonly DependencyProperty RectWidthProperty = DependencyProperty.Register("RectWidth", typeof(double), typeof(RectControl),
			new UIPropertyMetadata(0.0, OnRectWidthChanged));

		public static readonly DependencyProperty RectHeightProperty = DependencyProperty.Register("RectHeight", typeof(double), typeof(RectControl),
			new UIPropertyMetadata(0.0, OnRectHeightChanged));

		/// <summary>
		/// Derived by UpdateCoordinates, so a value set here is overwritten on the next change to
		/// X, Y, RectWidth, RectHeight or ParentImageViewer.
		/// </summary>
		public static readonly DependencyProperty ActualXProperty = DependencyProperty.Register("ActualX", typeof(double), typeof(RectControl),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsParentArrange | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty ActualYProperty = DependencyProperty.Register("ActualY", typeof(double), typeof(RectControl),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsParentArrange | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty ActualRectWidthProperty = DependencyProperty.Register("ActualRectWidth", typeof(double), typeof(RectControl),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsParentArrange | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty ActualRectHeightProperty = DependencyProperty.Register("ActualRectHeight", typeof(double), typeof(RectControl),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsParentArrange | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(RectControl),
			new UIPropertyMetadata(false, OnIsSelectedChanged));

		public static readonly DependencyProperty ShowDecoratorProperty = DependencyProperty.Register("ShowDecorator", typeof(bool), typeof(RectControl),
			new UIPropertyMetadata(false, OnShowDecoratorChanged));

		public static readonly DependencyProperty CanMoveProperty = DependencyProperty.Register("CanMove", typeof(bool), typeof(RectControl),
			new UIPropertyMetadata(true));

		public static readonly DependencyProperty BorderOpacityProperty = DependencyProperty.Register("BorderOpacity", typeof(double), typeof(RectControl),
			new UIPropertyMetadata(0.0));

		/// <summary>
		/// Degrees. Rotate keeps it in the range 0 to 360 as long as each step is within plus or
		/// minus 360, and any change asks the viewer to refresh its opacity mask.
		/// </summary>
		public static readonly DependencyProperty RotationProperty = DependencyProperty.Register("Rotation", typeof(double), typeof(RectControl),
			new UIPropertyMetadata(0.0, OnRotationChanged));

		public static readonly DependencyProperty ToolBarElementProperty = DependencyProperty.Register("ToolBarElement", typeof(object), typeof(RectControl),
			new UIPropertyMetadata(null));

		public static readonly DependencyProperty ToolBarVisibilityProperty = DependencyProperty.Register("ToolBarVisibility", typeof(ToolBarVisibility), typeof(RectControl),
			new UIPropertyMetadata(ToolBarVisibility.OnMouseOver));

		#region Constructors

		/// <summary>
		/// Static contrustor for RectControl class.
		/// </summary>
		static RectControl()
		{
			// Without this the default style keyed by RectControl is not found in the theme
			// resources, and the control renders with no template.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(RectControl), new FrameworkPropertyMetadata(typeof(RectControl)));
		}

		/// <summary>
		/// Contrustor for RectControl class.
		/// </summary>
		public RectControl()
		{
			// The adorner needs an adorner layer above the control, which only exists once the
			// control is in the visual tree, so it is added on Loaded and removed on Unloaded.
			Unloaded += OnUnloaded;
			Loaded += OnLoaded;
		}

		#endregion

		#region Dependency Properties

		/// <summary>
		/// Gets or sets tool bar placement property.
		/// </summary>
		public ToolBarPlacement ToolBarPlacement
		{
			get { return (ToolBarPlacement)GetValue(ToolBarPlacementProperty); }
			set { SetValue(ToolBarPlacementProperty, value); }
		}

		/// <summary>
		/// Gets or sets parent image viewer property.
		/// </summary>
		public ImageViewer ParentImageViewer
		{
			get { return (ImageViewer)GetValue(ParentImageViewerProperty); }
			set { SetValue(ParentImageViewerProperty, value); }
		}

		/// <summary>
		/// Generates the property changed callback when parent image viewer property was changed.
		/// </summary>
		/// <param name="newValue">new value</param>
		/// <param name="oldValue">old value</param>
		protected virtual void OnParentImageViewerChanged(ImageViewer newValue, ImageViewer oldValue)
		{
			// A new or removed viewer switches between transformed and copied coordinates.
			UpdateCoordinates();
		}

		private static void OnParentImageViewerChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var control = sender as RectControl;
			if (control != null)
				control.OnParentImageViewerChanged((ImageViewer)e.NewValue, (ImageViewer)e.OldValue);
		}

		/// <summary>
		/// Gets or sets resize thumb style.
		/// </summary>
		public Style ResizeThumbStyle
		{
			get { return (Style)GetValue(ResizeThumbStyleProperty); }
			set { SetValue(ResizeThumbStyleProperty, value); }
		}

		/// <summary>
		/// Gets or sets coordinate transformer property.
		/// The property determines the transformer that transfrom X, Y, RectWidth, RectHeight
		/// to ActualX, ActualY, ActualRectWidth, ActualRectHeight.
		/// </summary>
		public ICoordinateTransformer CoordinateTransformer
		{
			get { return (ICoordinateTransformer)GetValue(CoordinateTransformerProperty); }
			set { SetValue(CoordinateTransformerProperty, value); }
		}

		/// <summary>
		/// Gets or sets mirror rect property.
		/// The property determines the area inside the rect control to be mirrored.
		/// </summary>
		public Int32Rect MirrorRect
		{
			get { return (Int32Rect)GetValue(MirrorRectProperty); }
			set { SetValue(MirrorRectProperty, value); }
		}

		/// <summary>
		/// Gets or sets X property.
		/// </summary>
		public double X
		{
			get { return (double)GetValue(XProperty); }
			set { SetValue(XProperty, value); }
		}

		/// <summary>
		/// Generates the property changed callback when X property was changed.
		/// </summary>
		/// <param name="newValue">new value</param>
		/// <param name="oldValue">old value</param>
		protected virtual void OnXChanged(double newValue, double oldValue)
		{
			UpdateCoordinates();
		}

		private static void OnXChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var control = sender as RectControl;
			if (control != null)
				control.OnXChanged((double)e.NewValue, (double)e.OldValue);
		}

		/// <summary>
		/// Gets or sets Y property.
		/// </summary>
		public double Y
		{
			get { return (double)GetValue(YProperty); }
			set { SetValue(YProperty, value); }
		}

		/// <summary>
		/// Generates the property changed callback when Y property was changed.
		/// </summary>
		/// <param name="newValue">new value</param>
		/// <param name="oldValue">old value</param>
		protected virtual void OnYChanged(double newValue, double oldValue)
		{
			UpdateCoordinates();
		}

		private static void OnYChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var control = sender as RectControl;
			if (control != null)
				control.OnYChanged((double)e.NewValue, (double)e.OldValue);
		}

		/// <summary>
		/// Gets or sets Width property.
		/// </summary>
		public double RectWidth
		{
			get { return (double)GetValue(RectWidthProperty); }
			set { SetValue(RectWidthProperty, value); }
		}

		/// <summary>
		/// Generates the property changed callback when Width property was changed.
		/// </summary>
		/// <param name="newValue">new value</param>
		/// <param name="oldValue">old value</param>
		protected virtual void OnRectWidthChanged(double newValue, double oldValue)
		{
			UpdateCoordinates();
		}

		private static void OnRectWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var control = sender as RectControl;
			if (control != null)
				control.OnRectWidthChanged((double)e.NewValue, (double)e.OldValue);
		}

		/// <summary>
		/// Gets or sets Height property.
		/// </summary>
		public double RectHeight
		{
			get { return (double)GetValue(RectHeightProperty); }
			set { SetValue(RectHeightProperty, value); }
		}

		/// <summary>
		/// Generates the property changed callback when Height property was changed.
		/// </summary>
		/// <param name="newValue">new value</param>
		/// <param name="oldValue">old value</param>
		protected virtual void OnRectHeightChanged(double newValue, double oldValue)
		{
			UpdateCoordinates();
		}

		private static void OnRectHeightChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var control = sender as RectControl;
			if (control != null)
				control.OnRectHeightChanged((double)e.NewValue, (double)e.OldValue);
		}

		/// <summary>
		/// Gets or sets ActualX property.
		/// </summary>
		public double ActualX
		{
			get { return (double)GetValue(ActualXProperty); }
			set { SetValue(ActualXProperty, value); }
		}

		/// <summary>
		/// Gets or sets ActualY property.
		/// </summary>
		public double ActualY
		{
			get { return (double)GetValue(ActualYProperty); }
			set { SetValue(ActualYProperty, value); }
		}

		/// <summary>
		/// Gets or sets ActualRectWidth property.
		/// </summary>
		public double ActualRectWidth
		{
			get { return (double)GetValue(ActualRectWidthProperty); }
			set { SetValue(ActualRectWidthProperty, value); }
		}

		/// <summary>
		/// Gets or sets ActualRectHeight property.
		/// </summary>
		public double ActualRectHeight
		{
			get { return (double)GetValue(ActualRectHeightProperty); }
			set { SetValue(ActualRectHeightProperty, value); }
		}

		/// <summary>
		/// Gets or sets IsSelected property. True to indicate this object is selected.
		/// </summary>
		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}

		/// <summary>
		/// Generates the property changed callback when IsSelected property was changed.
		/// </summary>
		/// <param name="newValue">new value</param>
		/// <param name="oldValue">old value</param>
		protected virtual void OnIsSelectedChanged(bool newValue, bool oldValue)
		{
		}

		private static void OnIsSelectedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var control = sender as RectControl;
			if (control != null)
				control.OnIsSelectedChanged((bool)e.NewValue, (bool)e.OldValue);
		}

		/// <summary>
		/// Gets or sets ShowDecorator property. True to indicate the decorator is shown.
		/// </summary>
		public bool ShowDecorator
		{
			get { return (bool)GetValue(ShowDecoratorProperty); }
			set { SetValue(ShowDecoratorProperty, value); }
		}

		/// <summary>
		/// Generates the property changed callback when ShowDecorator property was changed.
		/// </summary>
		/// <param name="newValue">new value</param>
		/// <param name="oldValue">old value</param>
		protected virtual void OnShowDecoratorChanged(bool newValue, bool oldValue)
		{
			// Before the control is loaded ShowAdorner may find no adorner layer and do nothing;
			// OnLoaded then creates the adorner.
			if (newValue)
				ShowAdorner();
			else
				HideAdorner();
		}

		private static void OnShowDecoratorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var control = sender as RectControl;
			if (control != null)
				control.OnShowDecoratorChanged((bool)e.NewValue, (bool)e.OldValue);
		}

		/// <summary>
		/// Gets or sets CanMove property. True to indicate this object is movable,
		/// false to indicate this object is not movable.
		/// 
		/// Setting to false will prevent users from moving this object via mouse
		/// interactions.
		/// </summary>
		public bool CanMove
		{
			get { return (bool)GetValue(CanMoveProperty); }
			set { SetValue(CanMoveProperty, value); }
		}

		/// <summary>
		/// Gets or sets BorderOpacity property.
		/// </summary>
		public double BorderOpacity
		{
			get { return (double)GetValue(BorderOpacityProperty); }
			set { SetValue(BorderOpacityProperty, value); }
		}

		/// <summary>
		/// Gets or sets Rotation property.
		/// </summary>
		public double Rotation
		{
			get { return (double)GetValue(RotationProperty); }
			set { SetValue(RotationProperty, value); }
		}

		/// <summary>
		/// Generates the property changed callback when Rotation property was changed.
		/// </summary>
		/// <param name="newValue">new value</param>
		/// <param name="oldValue">old value</param>
		protected virtual void OnRotationChanged(double newValue, double oldValue)
		{
			if (ParentImageViewer != null)
			{
				ParentImageViewer.RefreshOpacityMask();
			}
		}

		private static void OnRotationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var control = sender as RectControl;
			if (control != null)
				control.OnRotationChanged((double)e.NewValue, (double)e.OldValue);
		}

		/// <summary>
		/// Gets or sets ToolBarElement property.
		/// </summary>
		public object ToolBarElement
		{
			get { return GetValue(ToolBarElementProperty); }
			set { SetValue(ToolBarElementProperty, value); }
		}

		/// <summary>
		/// Gets or sets ToolBarVisibility property.
		/// </summary>
		public ToolBarVisibility ToolBarVisibility
		{
			get { return (ToolBarVisibility)GetValue(ToolBarVisibilityProperty); }
			set { SetValue(ToolBarVisibilityProperty, value); }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Updates the management coordinates by using the coordinate transfomer.
		/// Without a parent image viewer or a transformer the original coordinates are used.
		/// </summary>
		public void UpdateCoordinates()
		{
			// Every setter of the source coordinates lands here, so a full Rotate runs this four
			// times.
			if (ParentImageViewer == null || CoordinateTransformer == null)
			{
				ActualX = X;
				ActualY = Y;
				ActualRectWidth = RectWidth;
				ActualRectHeight = RectHeight;
			}
			else
			{
				// The same scalar transform is used for positions and for sizes, one value at a
				// time.
				ActualX = CoordinateTransformer.Transform(ParentImageViewer, X);
				ActualY = CoordinateTransformer.Transform(ParentImageViewer, Y);
				ActualRectWidth = CoordinateTransformer.Transform(ParentImageViewer, RectWidth);
				ActualRectHeight = CoordinateTransformer.Transform(ParentImageViewer, RectHeight);
				// Refresh the opacity mask.
				ParentImageViewer.RefreshOpacityMask();
			}
		}

		#endregion

		private void HideAdorner()
		{
			// Hidden rather than removed, so the same adorner and chrome are reused when it is
			// shown again.
			if (adorner != null)
				adorner.Visibility = Visibility.Hidden;
		}

		private void ShowAdorner()
		{
			if (adorner == null)
			{
				// Null while no ancestor provides an adorner layer, in which case nothing is
				// created.
				var adornerLayer = AdornerLayer.GetAdornerLayer(this);
				if (adornerLayer != null)
				{
					adorner = new RectControlAdorner(this);
					adornerLayer.Add(adorner);
					if (ShowDecorator)
						adorner.Visibility = Visibility.Visible;
					else
						adorner.Visibility = Visibility.Hidden;
				}
			}
			else
				adorner.Visibility = Visibility.Visible;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			if (ShowDecorator)
				ShowAdorner();
			else
				HideAdorner();
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			if (adorner != null)
			{
				var adornerLayer = AdornerLayer.GetAdornerLayer(this);
				if (adornerLayer != null)
					adornerLayer.Remove(adorner);
				// Cleared even if the layer is gone, so a later load never reuses an adorner
				// detached from its layer.
				adorner = null;
			}
			// The viewer recomputes its mask once this control has left the tree.
			if (ParentImageViewer != null)
				ParentImageViewer.RefreshOpacityMask();
		}

		#region IMovableControl Members

		public bool CanMoveHorizontal(double delta)
		{
			// Returns false when moving is turned off or no viewer is found for this control.
			if (!CanMove)
				return false;

			var viewer = ImageViewer.FindImageViewer(this);
			if (viewer == null)
				return false;
			// With doChange false this only asks; X is left as it is.
			return SetValidX(X + delta, viewer, false);
		}

		public bool CanMoveVertical(double delta)
		{
			if (!CanMove)
				return false;

			var viewer = ImageViewer.FindImageViewer(this);
			if (viewer == null)
				return false;
			return SetValidY(Y + delta, viewer, false);
		}

		public void MoveHorizontal(double delta)
		{
			var viewer = ImageViewer.FindImageViewer(this);
			if (viewer != null)
			{
				// The delta is truncated toward zero so X and MirrorRect move by the same whole
				// count, for example 3.7 becomes 3 and -3.7 becomes -3.
				SetValidX(X + (int)delta, viewer, true);
				MoveMirrorRect(MirrorRect.X + (int)delta, MirrorRect.Y);
			}
		}

		public void MoveVertical(double delta)
		{
			var viewer = ImageViewer.FindImageViewer(this);
			if (viewer != null)
			{
				SetValidY(Y + (int)delta, viewer, true);
				MoveMirrorRect(MirrorRect.X, MirrorRect.Y + (int)delta);
			}
		}

		/// <summary>
		/// A newWidth of 0.0 means use ActualWidth, so an explicit zero width cannot be passed
		/// through.
		/// </summary>
		private bool SetValidX(double x, ImageViewer viewer, bool doChange, double newWidth = 0.0)
		{
			newWidth = (newWidth == 0.0) ? ActualWidth : newWidth;
			if (doChange)
				X = x;

			return true;
		}

		private bool SetValidY(double y, ImageViewer viewer, bool doChange, double newHeight = 0.0)
		{
			newHeight = (newHeight == 0.0) ? ActualHeight : newHeight;
			if (doChange)
				Y = y;

			return true;
		}

		#endregion

		#region IResizableControl Members

		public bool CanResizeWidth(double widthDelta, double xDelta)
		{
			var viewer = ImageViewer.FindImageViewer(this);
			if (viewer == null)
				return false;
			// Both the new width and the new X must pass before a resize is reported as possible.
			return SetValidWidth(RectWidth + widthDelta, viewer, false) &&
				   SetValidX(X + xDelta, viewer, false);
		}

		public bool CanResizeHeight(double heightDelta, double yDelta)
		{
			var viewer = ImageViewer.FindImageViewer(this);
			if (viewer == null)
				return false;
			return SetValidHeight(RectHeight + heightDelta, viewer, false) &&
				   SetValidY(Y + yDelta, viewer, false);
		}

		public void ResizeWidth(double widthDelta, double xDelta)
		{
			var viewer = ImageViewer.FindImageViewer(this);
			if (viewer == null)
				return;
			// Width is set before X, for example a left-edge drag of widthDelta 10 and xDelta -10
			// keeps the right edge still. Each setter runs UpdateCoordinates, so between the two
			// calls the Actual values hold the new width with the old X.
			SetValidWidth(RectWidth + widthDelta, viewer, true);
			SetValidX(X + xDelta, viewer, true);
		}

		public void ResizeHeight(double heightDelta, double yDelta)
		{
			var viewer = ImageViewer.FindImageViewer(this);
			if (viewer == null)
				return;
			SetValidHeight(RectHeight + heightDelta, viewer, true);
			SetValidY(Y + yDelta, viewer, true);
		}

		private bool SetValidWidth(double width, ImageViewer viewer, bool doChange, double newX = 0.0)
		{
			newX = (newX == 0.0) ? ActualX : newX;
			if (doChange)
				RectWidth = width;

			return true;
		}
		private bool SetValidHeight(double height, ImageViewer viewer, bool doChange, double newY = 0.0)
		{
			newY = (newY == 0.0) ? ActualY : newY;
			if (doChange)
				RectHeight = height;

			return true;
		}

		#endregion

		#region IRotatableControl Members

		/// <summary>
		/// Determines whether control can rotate as specified angle delta.
		/// </summary>
		/// <param name="angle">angle delta.</param>
		/// <returns></returns>
		public bool CanRotate(double angle)
		{
			// The check uses the bounding box after rotation, not the current rect.
			var r = GetRotatedRect(angle);

			// With a transformer, each neighbouring extent passed alongside a coordinate is
			// converted first.
			if (CoordinateTransformer == null)
			{
				return SetValidX(r.X, ParentImageViewer, false, r.Width) &&
					SetValidY(r.Y, ParentImageViewer, false, r.Height) &&
					SetValidWidth(r.Width, ParentImageViewer, false, r.X) &&
					SetValidHeight(r.Height, ParentImageViewer, false, r.Y);
			}
			else
			{
				return SetValidX(r.X, ParentImageViewer, false, CoordinateTransformer.Transform(ParentImageViewer, r.Width)) &&
						SetValidY(r.Y, ParentImageViewer, false, CoordinateTransformer.Transform(ParentImageViewer, r.Height)) &&
						SetValidWidth(r.Width, ParentImageViewer, false, CoordinateTransformer.Transform(ParentImageViewer, r.X)) &&
						SetValidHeight(r.Height, ParentImageViewer, false, CoordinateTransformer.Transform(ParentImageViewer, r.Y));
			}
		}

		/// <summary>
		/// Rotates this control along with the specified angle delta.
		/// </summary>
		/// <param name="angle">angle for rotation.</param>
		public void Rotate(double angle)
		{
			// Computed before anything changes, because it reads the current X, Y and size.
			var r = GetRotatedRect(angle);

			// Rotate the mirror rect (the area for thumbnail)
			RotateMirrorRect(angle);

			// The mirror rect above was rotated about the centre given by X, Y and size before
			// these assignments. The bounding box keeps that centre, so only the position and
			// extent change here.
			X = r.X;
			Y = r.Y;
			RectWidth = r.Width;
			RectHeight = r.Height;
			// Stores the sum normalized, for example 350 plus 20 gives 10, and 0 minus 30 gives
			// 330.
			Rotation = NormalizeAngle(Rotation + angle);
		}

		/// <summary>
		/// Rotates the mirror rect (the area for the thumbnail).
		/// </summary>
		/// <param name="angle">angle for rotation.</param>
		private void RotateMirrorRect(double angle)
		{
			// Rect gives floating-point maths for the rotation, and the result is turned back into
			// whole pixels below.
			var r = new Rect(MirrorRect.X, MirrorRect.Y, MirrorRect.Width, MirrorRect.Height);
			var matrix = new Matrix();
			// Rotated about the centre of the control, not of the mirror area, so the area keeps
			// its place relative to the control.
			matrix.RotateAt(angle, X + RectWidth / 2, Y + RectHeight / 2);
			r.Transform(matrix);

			// Math.Round rounds halves to the nearest even number, so 2.5 becomes 2 and 3.5
			// becomes 4.
			MirrorRect = new Int32Rect((int)Math.Round(r.X), (int)Math.Round(r.Y),
				(int)Math.Round(r.Width), (int)Math.Round(r.Height));
		}

		/// <summary>
		/// Moves the mirror rect (the area for the thumbnail).
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		private void MoveMirrorRect(int x, int y)
		{
			// Width and height are kept; only the position moves.
			MirrorRect = new Int32Rect(x, y, 
				MirrorRect.Width, MirrorRect.Height);
		}

		/// <summary>
		/// Gets the result rect skipping after rotation as a specified angle delta.
		/// </summary>
		/// <param name="angle">angle to rotate.</param>
		/// <returns></returns>
		private Rect GetRotatedRect(double angle)
		{
			// Rect.Transform yields the axis-aligned bounding box of the rotated corners. For
			// example a 100 by 40 rect at 0,0 rotated 90 degrees about its centre 50,20 becomes 40
			// by 100 at 30,-30.
			var r = new Rect(X, Y, RectWidth, RectHeight);
			var m = new Matrix();
			m.RotateAt(angle, X + RectWidth / 2, Y + RectHeight / 2);
			r.Transform(m);
			return r;
		}

		private double NormalizeAngle(double angle)
		{
			// Corrects one wrap only: 370 becomes 10 and -30 becomes 330.
			if (angle >= 360.0)
				angle = angle - 360;
			if (angle < 0.0)
				angle = 360 + angle;

			return angle;
		}
		#endregion
	}

	/// <summary>
	/// Hosts a single RectControlChrome drawn above the RectControl in the adorner layer.
	/// </summary>
	public class RectControlAdorner : Adorner
	{
		private VisualCollection visuals;
		private RectControlChrome chrome;

		public RectControlAdorner(RectControl designerItem)
			: base(designerItem)
		{
			// Keeps the chrome edges on whole device pixels when the viewer is zoomed.
			SnapsToDevicePixels = true;
			chrome = new RectControlChrome();
			chrome.ParentControl = designerItem;
			// Lets bindings in the chrome template resolve against the adorned RectControl.
			chrome.DataContext = designerItem;
			// Making this adorner the parent lets the chrome be rendered and hit-tested as its
			// visual child.
			visuals = new VisualCollection(this);
			visuals.Add(chrome);
		}

		public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
		{
			GeneralTransform result = base.GetDesiredTransform(transform);
			MatrixTransform t = transform as MatrixTransform;
			if (t != null)
			{
				Matrix m = t.Matrix;
				// Undoes the horizontal and vertical scale of the adorned element, so a zoom of 2
				// gives 0.5 and the chrome keeps its screen size. If the transform is not a
				// MatrixTransform, the previous ReverseTransform stays.
				ScaleTransform s = new ScaleTransform(1 / m.M11, 1 / m.M22);
				chrome.ReverseTransform = s;
			}
			return result;
		}

		protected override int VisualChildrenCount
		{
			get
			{
				// Must match what GetVisualChild returns, or WPF will not render the chrome.
				return visuals.Count;
			}
		}

		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			// The chrome always fills the full size of the adorned element.
			chrome.Arrange(new Rect(arrangeBounds));
			return arrangeBounds;
		}

		protected override Visual GetVisualChild(int index)
		{
			return visuals[index];
		}
	}

	public class RectControlChrome: Control
	{
		/// <summary>
		/// Thickness is a struct, so each chrome gets its own copy of this default.
		/// </summary>
		private static Thickness DefaultDecoratorMargin = new Thickness(0.0);

		public static readonly DependencyProperty DecoratorMarginProperty = DependencyProperty.Register(
			"DecoratorMargin", typeof(Thickness), typeof(RectControlChrome),
			new UIPropertyMetadata(DefaultDecoratorMargin, (sender, e) =>
			{
				var self = sender as RectControlChrome;
				if (self != null)
					self.OnDecoratorMarginChanged((Thickness)e.NewValue, (Thickness)e.OldValue);
			}));

		public static readonly DependencyProperty ParentControlProperty = DependencyProperty.Register(
			"ParentControl", typeof(RectControl), typeof(RectControlChrome),
			new UIPropertyMetadata(null));

		public static readonly DependencyProperty ReverseTransformProperty = DependencyProperty.Register(
			"ReverseTransform", typeof(Transform), typeof(RectControlChrome),
			new UIPropertyMetadata(null, (sender, e) =>
			{
				var self = sender as RectControlChrome;
				if (self != null)
					self.OnReverseTransformChanged((Transform)e.NewValue, (Transform)e.OldValue);
			}));

		static RectControlChrome()
		{
			// Lets the default style keyed by RectControlChrome supply its template.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(RectControlChrome), new FrameworkPropertyMetadata(typeof(RectControlChrome)));
		}

		#region Dependency Properties

		/// <summary>
		/// Gets or sets decorator margin property.
		/// </summary>
		public Thickness DecoratorMargin
		{
			get { return (Thickness)GetValue(DecoratorMarginProperty); }
			set { SetValue(DecoratorMarginProperty, value); }
		}

		/// <summary>
		/// Generates the property changed callback when DecoratorMarginProperty property was changed.
		/// </summary>
		/// <param name="newValue">new value</param>
		/// <param name="oldValue">old value</param>
		protected virtual void OnDecoratorMarginChanged(Thickness newValue, Thickness oldValue)
		{
		}

		/// <summary>
		/// Gets or sets parent control property.
		/// </summary>
		public RectControl ParentControl
		{
			get { return (RectControl)GetValue(ParentControlProperty); }
			set { SetValue(ParentControlProperty, value); }
		}

		/// <summary>
		/// Gets or sets reverse transform property.
		/// </summary>
		public Transform ReverseTransform
		{
			get { return (Transform)GetValue(ReverseTransformProperty); }
			set { SetValue(ReverseTransformProperty, value); }
		}

		/// <summary>
		/// Generates the property changed callback when ReverseTransformProperty property was changed.
		/// </summary>
		/// <param name="newValue">new value</param>
		/// <param name="oldValue">old value</param>
		protected virtual void OnReverseTransformChanged(Transform newValue, Transform oldValue)
		{
		}

		#endregion
	}
}
