/*
 * A zoomable, scrollable image workspace that shows front, back and mask images and hosts
 * selectable item containers (ImageViewerItem) drawn over them. Image sizes define the workspace
 * extent, and the scale mode, Ctrl+wheel, commands or ZoomTo turn that extent into a Zoom that is
 * clamped between MinZoom and MaxZoom. Scroll changes then keep the point under the view centre or
 * the pointer fixed and republish the visible area as ViewportRect. Selection is mirrored both
 * ways between the MultiSelector's SelectedItems and the bindable ActualSelectedItems and
 * SelectedItem, with the base class's update guard preventing feedback loops. Tools are
 * initialised on the template's workspace part and can be switched by hotkeys read from an
 * external input element. An overlay opacity mask can be built from the rectangles of the item
 * containers.
 */
using Gradient.Windows.Input;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Windows.Threading;

namespace Gradient.Windows.Controls
{
    /// <summary>
    /// The visual state names listed here must match the ImageViewMode member names, because
    /// OnViewModeChanged and OnApplyTemplate pass ViewMode.ToString() straight to
    /// VisualStateManager.GoToState.
    /// </summary>
    [TemplateVisualState(Name = "ShowFrontImage", GroupName = "ImageVisibilityStates")]
    [TemplateVisualState(Name = "ShowMaskImage", GroupName = "ImageVisibilityStates")]
    [TemplateVisualState(Name = "ShowBackImage", GroupName = "ImageVisibilityStates")]
    [TemplateVisualState(Name = "ShowFrontImageOnBackImage", GroupName = "ImageVisibilityStates")]
    [TemplateVisualState(Name = "ShowFrontImageOnBackImageTransparent", GroupName = "ImageVisibilityStates")]
    [TemplateVisualState(Name = "FlipImages", GroupName = "ImageVisibilityStates")]
    public class ImageViewer : MultiSelector
    {
        /// <summary>
        /// Template part "PART_Workspace"; tools are initialised on it, and it stays null until
        /// OnApplyTemplate finds it.
        /// </summary>
        private UIElement workspacePart;
        /// <summary>
        /// Template part "PART_WorkspaceParent"; clicks on it go to OnWorkspaceMouseDown for
        /// deselection and focus.
        /// </summary>
        private FrameworkElement workspaceParentPart;
        /// <summary>
        /// Template part "PART_ScrollViewer". Scroll, ZoomTo and MakeSingleSelection dereference it
        /// without a check, so they need the template to be applied first.
        /// </summary>
        private ScrollViewer scrollViewer;
        /// <summary>
        /// Created on demand by SetAutoScrollTimer and set back to null by StopAutoScrollTimer, so
        /// a non-null value means auto-scrolling is running.
        /// </summary>
        private DispatcherTimer autoScrollTimer;
        /// <summary>
        /// When true, the next real scroll change re-centres the view after an extent change.
        /// ZoomTo clears it for one event so its own offsets are not overwritten, and OnScrolled
        /// sets it again afterwards.
        /// </summary>
        private bool centerScroll = true;
        /// <summary>
        /// Starts false and is true only after UpdateZoomFromScaleMode has run. While it is true, a
        /// Zoom change that did not come from the scale mode switches ScaleMode to FitToZoom.
        /// </summary>
        private bool canChangeScaleMode = false;

        /// <summary>
        /// Template part "FrontImage"; its rendered size sets the bounds of the generated opacity
        /// mask, and no mask is built while it is null.
        /// </summary>
        private Image frontImage;
        private FrameworkElement opacityMaskElement;
        /// <summary>
        /// True while the current tool was chosen by holding its hotkey, so releasing the keys
        /// returns to DefaultTool. OnCurrentToolChanged clears it on every real tool change.
        /// </summary>
        private bool isCurrentToolHotkeySelected = false;

        #region ActualSelectedItems
        /// <summary>
        /// Bindable copy of the selection. OnSelectionChanged replaces it with a new list on each
        /// change, and setting it from outside replaces the whole selection.
        /// </summary>
        public static readonly DependencyProperty ActualSelectedItemsProperty =
            DependencyProperty.Register("ActualSelectedItems", typeof(IEnumerable), typeof(ImageViewer), new UIPropertyMetadata(null, OnActualSelectedItemsChanged));

        public IEnumerable ActualSelectedItems
        {
            get { return (IEnumerable)GetValue(ActualSelectedItemsProperty); }
            set { SetValue(ActualSelectedItemsProperty, value); }
        }

        /// <summary>
        /// If the change came from OnSelectionChanged itself, the update guard is active and the
        /// method returns at once. Otherwise it clears the selection and adds each new item, so
        /// setting null just leaves nothing selected.
        /// </summary>
        protected virtual void OnActualSelectedItemsChanged(IEnumerable newValue, IEnumerable oldValue)
        {
            if (IsUpdatingSelectedItems)
            {
                return;
            }
            DeselectAll();
            Select(newValue);
        }

        private static void OnActualSelectedItemsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer o = sender as ImageViewer;

            if (o != null)
            {
                o.OnActualSelectedItemsChanged((IEnumerable)e.NewValue, (IEnumerable)e.OldValue);
            }
        }
        #endregion

        #region SelectedItem
        /// <summary>
        /// Single-item mirror of the selection. It is kept in sync by this control only when
        /// IsMultiSelectionEnabled is false.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(ImageViewer), new UIPropertyMetadata(null, OnSelectedItemChanged));

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// Any external change clears the current selection first. The new item is selected only if
        /// its container has already been generated; without one, nothing stays selected and
        /// SelectedItem keeps the value it was given.
        /// </summary>
        protected virtual void OnSelectedItemChanged(object newValue, object oldValue)
        {
            if (newValue == oldValue || IsUpdatingSelectedItems)
            {
                return;
            }
            DeselectAll();
            if (newValue == null)
            {
                return;
            }
            ImageViewerItem itemContainer = ItemContainerGenerator.ContainerFromItem(newValue) as ImageViewerItem;
            if (itemContainer != null)
            {
                MakeSingleSelection(itemContainer);
            }
        }

        private static void OnSelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer o = sender as ImageViewer;

            if (o != null)
            {
                o.OnSelectedItemChanged(e.NewValue, e.OldValue);
            }
        }
        #endregion

        #region DeselectOnMouseDown
        /// <summary>
        /// When true, a left press that reaches the control or the workspace parent unhandled
        /// clears the selection.
        /// </summary>
        public static readonly DependencyProperty DeselectOnMouseDownProperty =
            DependencyProperty.Register("DeselectOnMouseDown", typeof(bool), typeof(ImageViewer), new UIPropertyMetadata(true));

        public bool DeselectOnMouseDown
        {
            get { return (bool)GetValue(DeselectOnMouseDownProperty); }
            set { SetValue(DeselectOnMouseDownProperty, value); }
        }
        #endregion

        #region FrontImageEffect
        public static readonly DependencyProperty FrontImageEffectProperty =
            DependencyProperty.Register("FrontImageEffect", typeof(Effect), typeof(ImageViewer), new UIPropertyMetadata(null));

        public Effect FrontImageEffect
        {
            get { return (Effect)GetValue(FrontImageEffectProperty); }
            set { SetValue(FrontImageEffectProperty, value); }
        }
        #endregion

        #region IsMultiSelectionEnabled
        /// <summary>
        /// Off means single selection: Ctrl+click clears before toggling, and SelectedItem tracks
        /// the selected item.
        /// </summary>
        public static readonly DependencyProperty IsMultiSelectionEnabledProperty =
            DependencyProperty.Register("IsMultiSelectionEnabled", typeof(bool), typeof(ImageViewer), new UIPropertyMetadata(true));

        public bool IsMultiSelectionEnabled
        {
            get { return (bool)GetValue(IsMultiSelectionEnabledProperty); }
            set { SetValue(IsMultiSelectionEnabledProperty, value); }
        }
        #endregion

        #region AvailableTools

        /// <summary>
        /// Only the ImageViewerTool entries of this sequence are looked at by CheckToolHotkeys;
        /// other objects are ignored.
        /// </summary>
        public static readonly DependencyProperty AvailableToolsProperty =
            DependencyProperty.Register("AvailableTools", typeof(IEnumerable), typeof(ImageViewer), new UIPropertyMetadata(null));

        public IEnumerable AvailableTools
        {
            get { return (IEnumerable)GetValue(AvailableToolsProperty); }
            set { SetValue(AvailableToolsProperty, value); }
        }

        /// <summary>
        /// Tool restored by Escape and by releasing a tool hotkey.
        /// </summary>
        public static readonly DependencyProperty DefaultToolProperty =
            DependencyProperty.Register("DefaultTool", typeof(ImageViewerTool), typeof(ImageViewer), new UIPropertyMetadata(null));

        public ImageViewerTool DefaultTool
        {
            get { return (ImageViewerTool)GetValue(DefaultToolProperty); }
            set { SetValue(DefaultToolProperty, value); }
        }

        /// <summary>
        /// If nothing sets it before Loaded, the Loaded handler assigns a new SelectionTool.
        /// </summary>
        public static readonly DependencyProperty CurrentToolProperty =
            DependencyProperty.Register("CurrentTool", typeof(ImageViewerTool), typeof(ImageViewer), new UIPropertyMetadata(null, OnCurrentToolChanged));

        public ImageViewerTool CurrentTool
        {
            get { return (ImageViewerTool)GetValue(CurrentToolProperty); }
            set { SetValue(CurrentToolProperty, value); }
        }

        /// <summary>
        /// Terminates the outgoing tool before the new one is initialised. If the template is not
        /// applied yet, Init is deferred to OnApplyTemplate. Clearing the hotkey flag here means
        /// CheckToolHotkeys must set it after it assigns CurrentTool.
        /// </summary>
        protected virtual void OnCurrentToolChanged(ImageViewerTool newValue, ImageViewerTool oldValue)
        {
            if (oldValue == newValue)
            {
                return;
            }
            if (oldValue != null)
            {
                oldValue.Terminate();
            }
            if (newValue != null && workspacePart != null)
            {
                newValue.Init(this, workspacePart);
            }
            isCurrentToolHotkeySelected = false;
        }

        private static void OnCurrentToolChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer o = sender as ImageViewer;
            if (o != null)
            {
                o.OnCurrentToolChanged((ImageViewerTool)e.NewValue, (ImageViewerTool)e.OldValue);
            }
        }
        #endregion

        #region WorkspaceHeight

        /// <summary>
        /// Unzoomed workspace height, taken by OnImageSourceChanged from the tallest image; the
        /// coerce callback turns negative values into 0.
        /// </summary>
        public static readonly DependencyProperty WorkspaceHeightProperty =
            DependencyProperty.Register("WorkspaceHeight", typeof(double), typeof(ImageViewer), new UIPropertyMetadata(0.0, OnWorkspaceHeightChanged, OnWorkspaceHeightCoerce));

        public double WorkspaceHeight
        {
            get { return (double)GetValue(WorkspaceHeightProperty); }
            set { SetValue(WorkspaceHeightProperty, value); }
        }

        protected virtual void OnWorkspaceHeightChanged(double newValue, double oldValue)
        { }

        /// <summary>
        /// For example, -5 becomes 0.0 and 300 stays 300.
        /// </summary>
        private double OnWorkspaceHeightCoerce(double value)
        {
            if (value < 0.0)
            {
                return 0.0;
            }
            return value;
        }

        private static object OnWorkspaceHeightCoerce(DependencyObject sender, object value)
        {
            ImageViewer o = sender as ImageViewer;
            if (o == null)
            {
                return value;
            }
            return o.OnWorkspaceHeightCoerce((double)value);
        }

        private static void OnWorkspaceHeightChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer o = sender as ImageViewer;
            if (o != null)
            {
                o.OnWorkspaceHeightChanged((double)e.NewValue, (double)e.OldValue);
            }
        }
        #endregion

        #region WorkspaceWidth

        /// <summary>
        /// Unzoomed workspace width, taken from the widest image; negative values are coerced to 0.
        /// </summary>
        public static readonly DependencyProperty WorkspaceWidthProperty =
            DependencyProperty.Register("WorkspaceWidth", typeof(double), typeof(ImageViewer), new UIPropertyMetadata(0.0, OnWorkspaceWidthChanged, OnWorkspaceWidthCoerce));

        public double WorkspaceWidth
        {
            get { return (double)GetValue(WorkspaceWidthProperty); }
            set { SetValue(WorkspaceWidthProperty, value); }
        }

        protected virtual void OnWorkspaceWidthChanged(double newValue, double oldValue)
        { }

        private double OnWorkspaceWidthCoerce(double value)
        {
            if (value < 0.0)
            {
                return 0.0;
            }
            return value;
        }

        private static object OnWorkspaceWidthCoerce(DependencyObject sender, object value)
        {
            ImageViewer o = sender as ImageViewer;
            if (o == null)
            {
                return value;
            }
            return o.OnWorkspaceWidthCoerce((double)value);
        }

        private static void OnWorkspaceWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer o = sender as ImageViewer;
            if (o != null)
            {
                o.OnWorkspaceWidthChanged((double)e.NewValue, (double)e.OldValue);
            }
        }
        #endregion

        public static readonly DependencyProperty ItemsVisibilityProperty =
            DependencyProperty.Register("ItemsVisibility", typeof(Visibility), typeof(ImageViewer), new UIPropertyMetadata(Visibility.Visible));

        public Visibility ItemsVisibility
        {
            get { return (Visibility)GetValue(ItemsVisibilityProperty); }
            set { SetValue(ItemsVisibilityProperty, value); }
        }

        /// <summary>
        /// Reciprocal of Zoom, kept up to date by OnZoomChanged; for example, Zoom 0.5 gives 2.
        /// </summary>
        public static readonly DependencyProperty ReverseZoomProperty =
            DependencyProperty.Register("ReverseZoom", typeof(double), typeof(ImageViewer), new FrameworkPropertyMetadata(1.0, 
                FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

        public double ReverseZoom
        {
            get { return (double)GetValue(ReverseZoomProperty); }
            set { SetValue(ReverseZoomProperty, value); }
        }

        #region RotateItemLeftCommand
        /// <summary>
        /// Replaced on each Loaded with a RelayCommand that rotates the selected shapes by -90
        /// degrees.
        /// </summary>
        public static readonly DependencyProperty RotateItemLeftCommandProperty =
            DependencyProperty.Register("RotateItemLeftCommand", typeof(ICommand), typeof(ImageViewer), new UIPropertyMetadata(null));

        public ICommand RotateItemLeftCommand
        {
            get { return (ICommand)GetValue(RotateItemLeftCommandProperty); }
            set { SetValue(RotateItemLeftCommandProperty, value); }
        }
        #endregion

        #region RotateItemRightCommand
        public static readonly DependencyProperty RotateItemRightCommandProperty =
            DependencyProperty.Register("RotateItemRightCommand", typeof(ICommand), typeof(ImageViewer), new UIPropertyMetadata(null));

        public ICommand RotateItemRightCommand
        {
            get { return (ICommand)GetValue(RotateItemRightCommandProperty); }
            set { SetValue(RotateItemRightCommandProperty, value); }
        }
        #endregion

        #region ZoomCommand
        /// <summary>
        /// Replaced on each Loaded with a RelayCommand over ZoomToRect, whose parameter must be a
        /// boxed Int32Rect.
        /// </summary>
        public static readonly DependencyProperty ZoomCommandProperty =
            DependencyProperty.Register("ZoomCommand", typeof(ICommand), typeof(ImageViewer), new UIPropertyMetadata(null, OnZoomCommandChanged));

        public ICommand ZoomCommand
        {
            get { return (ICommand)GetValue(ZoomCommandProperty); }
            set { SetValue(ZoomCommandProperty, value); }
        }

        private static void OnZoomCommandChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) { }
        #endregion

        /// <summary>
        /// The coerce callback clamps this to [MinZoom, MaxZoom]. Changing MinZoom or MaxZoom later
        /// does not re-coerce the current value, because neither of them has a change callback.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof(double), typeof(ImageViewer), new FrameworkPropertyMetadata(1.0, 
                FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, OnZoomChanged, OnZoomCoerce));

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

		/// <summary>
		/// A non-positive value leaves ReverseZoom unchanged, which avoids dividing by zero. The
		/// ViewportRect refresh follows, since the visible area in workspace units shrinks as Zoom
		/// grows.
		/// </summary>
		protected virtual void OnZoomChanged(double newValue, double oldValue)
		{
			if (newValue > 0)
			{
				ReverseZoom = 1 / newValue;
			}
            // Zoom set by UpdateZoomFromScaleMode arrives here with the flag false, so the scale
            // mode is kept. Any other zoom, such as from the wheel or ZoomTo, marks the mode
            // FitToZoom.
            if (canChangeScaleMode)
            {
                ScaleMode = ImageScaleMode.FitToZoom;
            }
			RefreshViewportRect();
		}

        /// <summary>
        /// With the defaults 0.1 and 2.0, a value of 0.05 becomes 0.1 and 3 becomes 2.0. The
        /// MinZoom test comes first, so if MinZoom exceeds MaxZoom, low values get MinZoom and high
        /// values get MaxZoom.
        /// </summary>
        private double OnZoomCoerce(double value)
        {
            if (value < MinZoom)
            {
                return MinZoom;
            }

            if (value > MaxZoom)
            {
                return MaxZoom;
            }

            return value;
        }

        private static object OnZoomCoerce(DependencyObject sender, object value)
        {
            ImageViewer o = sender as ImageViewer;
            if (o == null) return value;
            return o.OnZoomCoerce((double)value);
        }

        private static void OnZoomChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer o = sender as ImageViewer;
            if (o != null)
            {
                o.OnZoomChanged((double)e.NewValue, (double)e.OldValue);
            }
        }

        #region CanZoom
        public static readonly DependencyProperty CanZoomProperty =
            DependencyProperty.Register("CanZoom", typeof(bool), typeof(ImageViewer), new UIPropertyMetadata(true));

        public bool CanZoom
        {
            get { return (bool)GetValue(CanZoomProperty); }
            set { SetValue(CanZoomProperty, value); }
        }
        #endregion

        /// <summary>
        /// Turns image pixel values into workspace units for ZoomToRect; zoom-to-rect is disabled
        /// while this is null.
        /// </summary>
        public static readonly DependencyProperty CoordinateTransformerProperty =
            DependencyProperty.Register("CoordinateTransformer", typeof(ICoordinateTransformer), typeof(ImageViewer), new UIPropertyMetadata(null, OnCoordinateTransformerChanged));

        public ICoordinateTransformer CoordinateTransformer
        {
            get { return (ICoordinateTransformer)GetValue(CoordinateTransformerProperty); }
            set { SetValue(CoordinateTransformerProperty, value); }
        }

        protected virtual void OnCoordinateTransformerChanged(ICoordinateTransformer newValue, ICoordinateTransformer oldValue) { }

        private static void OnCoordinateTransformerChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer o = sender as ImageViewer;
            if (o != null)
            {
                o.OnCoordinateTransformerChanged((ICoordinateTransformer)e.NewValue, (ICoordinateTransformer)e.OldValue);
            }
        }       

        #region MinZoom
        public static readonly DependencyProperty MinZoomProperty =
            DependencyProperty.Register("MinZoom", typeof(double), typeof(ImageViewer), new UIPropertyMetadata(0.1));

        public double MinZoom
        {
            get { return (double)GetValue(MinZoomProperty); }
            set { SetValue(MinZoomProperty, value); }
        }
        #endregion

        #region MaxZoom
        public static readonly DependencyProperty MaxZoomProperty =
            DependencyProperty.Register("MaxZoom", typeof(double), typeof(ImageViewer), new UIPropertyMetadata(2.0));

        public double MaxZoom
        {
            get { return (double)GetValue(MaxZoomProperty); }
            set { SetValue(MaxZoomProperty, value); }
        }
        #endregion

        #region ViewportRectProperty
        /// <summary>
        /// Visible area in unzoomed workspace units, recomputed by RefreshViewportRect after every
        /// zoom and scroll.
        /// </summary>
        public static readonly DependencyProperty ViewportRectProperty =
            DependencyProperty.Register("ViewportRect", typeof(Rect), typeof(ImageViewer), new UIPropertyMetadata(new Rect()));

        public Rect ViewportRect
        {
            get { return (Rect)GetValue(ViewportRectProperty); }
            set { SetValue(ViewportRectProperty, value); }
        }
        #endregion

        #region BackImageSource

        /// <summary>
        /// The back, mask and front image sources share one change callback, which resizes the
        /// workspace from all three.
        /// </summary>
        public static readonly DependencyProperty BackImageSourceProperty =
            DependencyProperty.Register("BackImageSource", typeof(ImageSource), typeof(ImageViewer), new UIPropertyMetadata(null, OnImageSourceChanged));

        public ImageSource BackImageSource
        {
            get { return (ImageSource)GetValue(BackImageSourceProperty); }
            set { SetValue(BackImageSourceProperty, value); }
        }
        #endregion

        #region MaskImageSource

        public static readonly DependencyProperty MaskImageSourceProperty =
            DependencyProperty.Register("MaskImageSource", typeof(ImageSource), typeof(ImageViewer), new UIPropertyMetadata(null, OnImageSourceChanged));

        public ImageSource MaskImageSource
        {
            get { return (ImageSource)GetValue(MaskImageSourceProperty); }
            set { SetValue(MaskImageSourceProperty, value); }
        }
        #endregion

        public static readonly DependencyProperty FrontImageSourceProperty =
            DependencyProperty.Register("FrontImageSource", typeof(ImageSource), typeof(ImageViewer), new UIPropertyMetadata(null, OnImageSourceChanged));

        public ImageSource FrontImageSource
        {
            get { return (ImageSource)GetValue(FrontImageSourceProperty); }
            set { SetValue(FrontImageSourceProperty, value); }
        }

        /// <summary>
        /// Brush with no callback; it is only stored here for the template to use.
        /// </summary>
        public static readonly DependencyProperty FrontOpacityMaskProperty =
            DependencyProperty.Register("FrontOpacityMask", typeof(Brush), typeof(ImageViewer), new UIPropertyMetadata(null));

        public Brush FrontOpacityMask
        {
            get { return (Brush)GetValue(FrontOpacityMaskProperty); }
            set { SetValue(FrontOpacityMaskProperty, value); }
        }

        public static readonly DependencyProperty ItemsRotationProperty =
            DependencyProperty.Register("ItemsRotation", typeof(double), typeof(ImageViewer), new UIPropertyMetadata(0.0));

        public double ItemsRotation
        {
            get { return (double)GetValue(ItemsRotationProperty); }
            set { SetValue(ItemsRotationProperty, value); }
        }

        #region Masking
        /// <summary>
        /// Overlay mask slot written by ShowOpacityMask and HideOpacityMask; it is null while mask
        /// generation is off.
        /// </summary>
        public static readonly DependencyProperty WorkspaceOpacityMaskProperty =
            DependencyProperty.Register("WorkspaceOpacityMask", typeof(Brush), typeof(ImageViewer), new UIPropertyMetadata(null));

        public Brush WorkspaceOpacityMask
        {
            get { return (Brush)GetValue(WorkspaceOpacityMaskProperty); }
            set { SetValue(WorkspaceOpacityMaskProperty, value); }
        }

        public static readonly DependencyProperty OverlayOpacityMaskProperty =
            DependencyProperty.Register("OverlayOpacityMask", typeof(Brush), typeof(ImageViewer), new UIPropertyMetadata(null));

        public Brush OverlayOpacityMask
        {
            get { return (Brush)GetValue(OverlayOpacityMaskProperty); }
            set { SetValue(OverlayOpacityMaskProperty, value); }
        }
        #endregion

        #region ViewMode

        /// <summary>
        /// Each change switches to the visual state of the same name with transitions;
        /// OnApplyTemplate applies the current mode without them.
        /// </summary>
        public static readonly DependencyProperty ViewModeProperty =
            DependencyProperty.Register("ViewMode", typeof(ImageViewMode), typeof(ImageViewer), new UIPropertyMetadata(ImageViewMode.ShowFrontImage, OnViewModeChanged));

        public ImageViewMode ViewMode
        {
            get { return (ImageViewMode)GetValue(ViewModeProperty); }
            set { SetValue(ViewModeProperty, value); }
        }

        protected virtual void OnViewModeChanged(ImageViewMode newValue, ImageViewMode oldValue)
        {
            VisualStateManager.GoToState(this, newValue.ToString(), true);
        }

        private static void OnViewModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer o = sender as ImageViewer;
            if (o != null)
            {
                o.OnViewModeChanged((ImageViewMode)e.NewValue, (ImageViewMode)e.OldValue);
            }
        }
        #endregion

        #region ScaleMode

        /// <summary>
        /// Any mode other than None recomputes Zoom at once. Manual zooming turns the mode into
        /// FitToZoom, which has no case in GetZoomFromScaleMode and so keeps the current Zoom.
        /// </summary>
        public static readonly DependencyProperty ScaleModeProperty =
            DependencyProperty.Register("ScaleMode", typeof(ImageScaleMode), typeof(ImageViewer), new UIPropertyMetadata(ImageScaleMode.FitToWindow, OnScaleModeChanged));

        public ImageScaleMode ScaleMode
        {
            get { return (ImageScaleMode)GetValue(ScaleModeProperty); }
            set { SetValue(ScaleModeProperty, value); }
        }

        protected virtual void OnScaleModeChanged(ImageScaleMode newValue, ImageScaleMode oldValue)
        {
            if (newValue != ImageScaleMode.None)
            {
                UpdateZoomFromScaleMode(newValue);
            }
        }

        private static void OnScaleModeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer o = sender as ImageViewer;
            if (o != null)
            {
                o.OnScaleModeChanged((ImageScaleMode)e.NewValue, (ImageScaleMode)e.OldValue);
            }
        }
        #endregion

        /// <summary>
        /// Element whose key presses drive the tool hotkeys. It is read on Loaded and Unloaded, so
        /// changing it while loaded leaves the handlers on the old element.
        /// </summary>
        public static readonly DependencyProperty InputSourceProperty =
            DependencyProperty.Register("InputSource", typeof(FrameworkElement), typeof(ImageViewer), new UIPropertyMetadata(null));

        public FrameworkElement InputSource
        {
            get { return (FrameworkElement)GetValue(InputSourceProperty); }
            set { SetValue(InputSourceProperty, value); }
        }

        public static readonly DependencyProperty EnableToolHotkeysProperty =
            DependencyProperty.Register("EnableToolHotkeys", typeof(bool), typeof(ImageViewer), new UIPropertyMetadata(false));

        public bool EnableToolHotkeys
        {
            get { return (bool)GetValue(EnableToolHotkeysProperty); }
            set { SetValue(EnableToolHotkeysProperty, value); }
        }

        /// <summary>
        /// Multiplies the Ctrl+wheel zoom step; for example, a factor of 2 doubles the step per
        /// notch.
        /// </summary>
        public static readonly DependencyProperty MouseWheelZoomFactorProperty =
            DependencyProperty.Register("MouseWheelZoomFactor", typeof(double), typeof(ImageViewer), new UIPropertyMetadata(1.0));

        public double MouseWheelZoomFactor
        {
            get { return (double)GetValue(MouseWheelZoomFactorProperty); }
            set { SetValue(MouseWheelZoomFactorProperty, value); }
        }

        #region Opacity mask generation
        /// <summary>
        /// Switching this on builds the overlay mask from the item rectangles, and switching it off
        /// clears the mask.
        /// </summary>
        public static readonly DependencyProperty GenerateOpacityMaskFromContainersProperty =
            DependencyProperty.Register("GenerateOpacityMaskFromContainers", typeof(bool), typeof(ImageViewer), new UIPropertyMetadata(false, OnGenerateOpacityMaskFromContainersChanged));

        public bool GenerateOpacityMaskFromContainers
        {
            get { return (bool)GetValue(GenerateOpacityMaskFromContainersProperty); }
            set { SetValue(GenerateOpacityMaskFromContainersProperty, value); }
        }

        protected virtual void OnGenerateOpacityMaskFromContainersChanged(bool newValue, bool oldValue)
        {
            RefreshOpacityMask();
        }

        private static void OnGenerateOpacityMaskFromContainersChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer o = sender as ImageViewer;
            if (o != null)
            {
                o.OnGenerateOpacityMaskFromContainersChanged((bool)e.NewValue, (bool)e.OldValue);
            }
        }

        /// <summary>
        /// When true, the mask keeps only the item areas (Intersect) instead of the image minus the
        /// items (Exclude).
        /// </summary>
        public static readonly DependencyProperty ReverseGeneratedOpacityMaskProperty =
            DependencyProperty.Register("ReverseGeneratedOpacityMask", typeof(bool), typeof(ImageViewer), new UIPropertyMetadata(false, OnReverseGeneratedOpacityMaskChanged));

        public bool ReverseGeneratedOpacityMask
        {
            get { return (bool)GetValue(ReverseGeneratedOpacityMaskProperty); }
            set { SetValue(ReverseGeneratedOpacityMaskProperty, value); }
        }

        protected virtual void OnReverseGeneratedOpacityMaskChanged(bool newValue, bool oldValue)
        {
            RefreshOpacityMask();
        }

        private static void OnReverseGeneratedOpacityMaskChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer o = sender as ImageViewer;
            if (o != null)
            {
                o.OnReverseGeneratedOpacityMaskChanged((bool)e.NewValue, (bool)e.OldValue);
            }
        }

        /// <summary>
        /// Default is black at alpha 128 of 255, about half opacity.
        /// </summary>
        public static readonly DependencyProperty OpacityMaskBrushProperty =
            DependencyProperty.Register("OpacityMaskBrush", typeof(Brush), typeof(ImageViewer), new UIPropertyMetadata(new SolidColorBrush(Color.FromArgb(128, 0, 0, 0))));

        public Brush OpacityMaskBrush
        {
            get { return (Brush)GetValue(OpacityMaskBrushProperty); }
            set { SetValue(OpacityMaskBrushProperty, value); }
        }
        #endregion

        /// <summary>
        /// Exposes the template's scroll viewer for binding; set at the end of OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty InternalScrollViewerProperty =
            DependencyProperty.Register("InternalScrollViewer", typeof(ScrollViewer), typeof(ImageViewer), new UIPropertyMetadata(null));

        public ScrollViewer InternalScrollViewer
        {
            get { return (ScrollViewer)GetValue(InternalScrollViewerProperty); }
            set { SetValue(InternalScrollViewerProperty, value); }
        }

        public static readonly DependencyProperty ImageVisibilityProperty =
            DependencyProperty.Register("ImageVisibility", typeof(Visibility), typeof(ImageViewer), new UIPropertyMetadata(Visibility.Visible));

        public Visibility ImageVisibility
        {
            get { return (Visibility)GetValue(ImageVisibilityProperty); }
            set { SetValue(ImageVisibilityProperty, value); }
        }

        public static readonly DependencyProperty InnerBackgroundProperty =
            DependencyProperty.Register("InnerBackground", typeof(Brush), typeof(ImageViewer), new UIPropertyMetadata(null));

        public Brush InnerBackground
        {
            get { return (Brush)GetValue(InnerBackgroundProperty); }
            set { SetValue(InnerBackgroundProperty, value); }
        }

        /// <summary>
        /// Setting a service registers this viewer with it. Setting null registers nothing.
        /// </summary>
        public static readonly DependencyProperty HotkeyServiceProperty =
            DependencyProperty.Register("HotkeyService", typeof(IHotkeyService), typeof(ImageViewer), new UIPropertyMetadata(null, OnHotkeyServiceChanged));

        public IHotkeyService HotkeyService
        {
            get { return (IHotkeyService)GetValue(HotkeyServiceProperty); }
            set { SetValue(HotkeyServiceProperty, value); }
        }

        protected virtual void OnHotkeyServiceChanged(IHotkeyService newValue, IHotkeyService oldValue)
        {
            if (newValue != null)
            {
                newValue.RegisterImageViewer(this);
            }
        }

        private static void OnHotkeyServiceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer o = sender as ImageViewer;
            if (o != null)
            {
                o.OnHotkeyServiceChanged((IHotkeyService)e.NewValue, (IHotkeyService)e.OldValue);
            }
        }

        /// <summary>
        /// Overriding the default style key makes the theme style keyed by ImageViewer apply to
        /// this control.
        /// </summary>
        static ImageViewer()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageViewer), new FrameworkPropertyMetadata(typeof(ImageViewer)));
            // Class handlers serve every instance, so they are registered once.
            EventManager.RegisterClassHandler(typeof(ImageViewer), System.Windows.Controls.Primitives.Selector.SelectedEvent, new RoutedEventHandler(OnItemSelected));
            // Selection events raised by the item containers bubble up to these handlers, which
            // forward them to NotifyIsItemSelectedChanged.
            EventManager.RegisterClassHandler(typeof(ImageViewer), System.Windows.Controls.Primitives.Selector.UnselectedEvent, new RoutedEventHandler(OnItemUnselected));
        }

        public ImageViewer()
        {

            // Wheel input is caught in the preview phase, so Ctrl+wheel zooms before the inner
            // scroll viewer can scroll; handled events are not received.
            AddHandler(UIElement.PreviewMouseWheelEvent, new MouseWheelEventHandler(OnMouseWheel));
            // Every resize refits Zoom to the active scale mode. None and FitToZoom have no case
            // in GetZoomFromScaleMode, so they keep the current Zoom.
            SizeChanged += new SizeChangedEventHandler((sender, e) => UpdateZoomFromScaleMode(ScaleMode));

            // The Loaded work runs each time the control enters a tree. The commands are rebuilt
            // every time, and key handlers are attached only to the InputSource present at that
            // moment.
            Loaded += delegate
            {
                if (CurrentTool == null)
                {
                    CurrentTool = new SelectionTool();
                }
                if (GenerateOpacityMaskFromContainers)
                {
                    ShowOpacityMask();
                }

                if (InputSource != null)
                {
                    InputSource.PreviewKeyDown += new KeyEventHandler(OnKeyStateChanged);
                    InputSource.PreviewKeyUp += new KeyEventHandler(OnKeyStateChanged);
                }

                ZoomCommand = new RelayCommand(ZoomToRect, CanZoomToRect);
                RotateItemLeftCommand = new RelayCommand(RotateItemLeft, CanRotateItemLeft);
                RotateItemRightCommand = new RelayCommand(RotateItemRight, CanRotateItemRight);
            };
            Unloaded += delegate
            {
                if (InputSource != null)
                {
                    // Removal works with a new delegate instance because delegates compare equal
                    // by target and method.
                    InputSource.PreviewKeyDown -= new KeyEventHandler(OnKeyStateChanged);
                    InputSource.PreviewKeyUp -= new KeyEventHandler(OnKeyStateChanged);
                }
            };

            // When container generation finishes, the mask can finally be built, because
            // ShowOpacityMask waits for ContainersGenerated.
            ItemContainerGenerator.StatusChanged += new EventHandler(OnItemContainerGeneratorStatusChanged);
        }


        /// <summary>
        /// Both key down and key up re-evaluate hotkeys, so releasing a held tool key returns to
        /// the default tool.
        /// </summary>
        private void OnKeyStateChanged(object sender, KeyEventArgs e)
        {
            CheckToolHotkeys();
        }

        /// <summary>
        /// Null until the template has been applied.
        /// </summary>
        public UIElement Workspace
        {
            get { return workspacePart; }
        }

        public UIElement WorkspaceParent
        {
            get { return workspaceParentPart; }
        }

        internal ImageViewerItem CurrentHitItem { get; set; }

        /// <summary>
        /// Returns true when at least one gathered shape reports it can rotate by -90; an empty
        /// list gives false.
        /// </summary>
        private bool CanRotateItemLeft(object item)
        {
            var items = GetRotateItems(item);
            bool can = true;
            foreach (IRotatableControl rotateItem in items)
            {
                if (rotateItem.CanRotate(-90))
                {
                    can = false;
                }
            }
            return !can;
        }

        /// <summary>
        /// Rotates each selected rotatable shape, and the command parameter's shape, by -90 degrees
        /// where that shape allows it.
        /// </summary>
        private void RotateItemLeft(object item)
        {
            RotateItem(item, -90);
        }

        /// <summary>
        /// Same rule as the left case with +90: true if any gathered shape can rotate, false if
        /// none or none are gathered.
        /// </summary>
        private bool CanRotateItemRight(object item)
        {
            var items = GetRotateItems(item);
            bool can = true;
            foreach (IRotatableControl rotateItem in items)
            {
                if (rotateItem.CanRotate(90))
                {
                    can = false;
                }
            }
            return !can;
        }

        private void RotateItemRight(object item)
        {
            RotateItem(item, 90);
        }

        /// <summary>
        /// Shapes that refuse the angle are skipped, so a mixed selection rotates only the ones
        /// that can.
        /// </summary>
        private void RotateItem(object item, double angle)
        {
            var items = GetRotateItems(item);
            foreach (IRotatableControl rotateItem in items)
            {
                if (rotateItem.CanRotate(angle))
                {
                    rotateItem.Rotate(angle);
                }
            }
        }

        /// <summary>
        /// Gathers the rotatable shape of every selected container whose container is generated.
        /// The shape for the command parameter is added even when it is not selected, but only
        /// once.
        /// </summary>
        private List<IRotatableControl> GetRotateItems(object item)
        {
            var items = Items.OfType<object>().Select(i => new { item = i, container = ItemContainerGenerator.ContainerFromItem(i) as ImageViewerItem })
                .Where(a => a.container != null && a.container.IsSelected).Select(a => a.container).Where(s => s.ShapeElement != null && s.ShapeElement is IRotatableControl).Select(s => s.ShapeElement as IRotatableControl).ToList();

            if (item != null)
            {
                var selectedItem = ItemContainerGenerator.ContainerFromItem(item) as ImageViewerItem;
                var rotatableItem = selectedItem == null ? null : selectedItem.ShapeElement as IRotatableControl;
                if (rotatableItem != null)
                {
                    if (!items.Contains(rotatableItem))
                    {
                        items.Add(rotatableItem);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Copying into a new List makes the value differ by reference on every change, so the
        /// ActualSelectedItems callback and bindings fire. The update guard makes that callback
        /// return early instead of reselecting.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!IsUpdatingSelectedItems)
            {
                BeginUpdateSelectedItems();
                ActualSelectedItems = SelectedItems == null ? null : new List<object>(SelectedItems.OfType<object>());
                EndUpdateSelectedItems();
            }
        }

        /// <summary>
        /// Items that are not selectable ignore Ctrl+click.
        /// </summary>
        private void MakeToggleSelection(ImageViewerItem item)
        {
            if (item.IsSelectable)
            {
                item.IsSelected = !item.IsSelected;
            }
        }

        /// <summary>
        /// Replaces the selection with this one container's item. The item is only added and
        /// focused when the container belongs to this control.
        /// </summary>
        private void MakeSingleSelection(ImageViewerItem item)
        {
            if (!IsUpdatingSelectedItems)
            {
                BeginUpdateSelectedItems();
                SelectedItems.Clear();
                if (ItemsControl.ItemsControlFromItemContainer(item) == this)
                {
                    object obj = ItemContainerGenerator.ItemFromContainer(item);
                    if (obj != null)
                    {
                        SelectedItems.Add(obj);
                    }
                    // The scroll viewer is switched off only for the length of the Focus call and
                    // switched back on right after.
                    scrollViewer.IsEnabled = false;
                    item.Focus();
                    scrollViewer.IsEnabled = true;
                }
                EndUpdateSelectedItems();

                // In single-selection mode the bindable SelectedItem follows the new item; in
                // multi-selection mode it is left as it was.
                object newSelectedItem = ItemContainerGenerator.ItemFromContainer(item);
                if (newSelectedItem != SelectedItem && !IsMultiSelectionEnabled)
                {
                    SelectedItem = newSelectedItem;
                }
            }
        }

        /// <summary>
        /// Adds each item to SelectedItems without clearing first. A null sequence, or a call made
        /// during another update, does nothing.
        /// </summary>
        public void Select(IEnumerable items)
        {
            if (items == null || IsUpdatingSelectedItems)
            {
                return;
            }

            BeginUpdateSelectedItems();
            foreach (object item in items)
            {
                SelectedItems.Add(item);
            }
            EndUpdateSelectedItems();
        }

        /// <summary>
        /// Skipped during an ongoing update, so calls made from selection callbacks do not clear
        /// the selection being built.
        /// </summary>
        public void DeselectAll()
        {
            if (IsUpdatingSelectedItems)
            {
                return;
            }
            BeginUpdateSelectedItems();
            SelectedItems.Clear();
            EndUpdateSelectedItems();
        }

        /// <summary>
        /// Only left clicks count. Ctrl toggles the item, clearing first in single-selection mode.
        /// No modifier selects only this item. Shift alone, or Ctrl+Shift together, changes nothing
        /// here. Other modifiers such as Alt do not block these cases.
        /// </summary>
        internal void NotifyItemClicked(ImageViewerItem item, MouseButton mouseButton)
        {
            if (mouseButton != MouseButton.Left)
            {
                return;
            }

            bool bothModifiersPressed = (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift);
            if (!bothModifiersPressed)
            {
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    if (!IsMultiSelectionEnabled)
                    {
                        DeselectAll();
                    }
                    MakeToggleSelection(item);
                }
                else if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
                {
                    MakeSingleSelection(item);
                }
            }
        }

        /// <summary>
        /// Marks the routed event handled so it stops here. It adds or removes the item's data
        /// object to match the container's IsSelected, and in single-selection mode it sets
        /// SelectedItem to that object or null.
        /// </summary>
        private void NotifyIsItemSelectedChanged(ImageViewerItem item, bool selected, RoutedEventArgs args)
        {
            if (item == null)
            {
                return;
            }
            args.Handled = true;
            if (!IsUpdatingSelectedItems || ItemsControl.ItemsControlFromItemContainer(item) == this)
            {
                object obj = ItemContainerGenerator.ItemFromContainer(item);
                if (obj != null)
                {
                    if (item.IsSelected)
                    {
                        SelectedItems.Add(obj);
                    }
                    else
                    {
                        SelectedItems.Remove(obj);
                    }
                    if (!IsMultiSelectionEnabled)
                    {
                        SelectedItem = selected ? obj : null;
                    }
                }
            }
        }

        private static void OnItemSelected(object sender, RoutedEventArgs e)
        {
            (sender as ImageViewer).NotifyIsItemSelectedChanged(e.OriginalSource as ImageViewerItem, true, e);
        }

        private static void OnItemUnselected(object sender, RoutedEventArgs e)
        {
            (sender as ImageViewer).NotifyIsItemSelectedChanged(e.OriginalSource as ImageViewerItem, false, e);
        }

        /// <summary>
        /// Handler on the workspace parent: an unhandled left press clears the selection (when
        /// enabled), and an unhandled right press focuses the control.
        /// </summary>
        private void OnWorkspaceMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled && e.LeftButton == MouseButtonState.Pressed && DeselectOnMouseDown)
            {
                DeselectAll();
            }
            else if (!e.Handled && e.RightButton == MouseButtonState.Pressed && !IsFocused)
            {
                Focus();
            }
        }

        /// <summary>
        /// Presses on the control outside the workspace follow the same left-press rule before the
        /// base handling runs.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (!e.Handled && e.LeftButton == MouseButtonState.Pressed && DeselectOnMouseDown)
            {
                DeselectAll();
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Called during drags: when the pointer is within 8 px of an edge, it scrolls 10 px toward
        /// that edge, one axis per call, checking bottom, top, right and left in that order. For
        /// example, with ActualHeight 400, Y=395 exceeds 392 and scrolls down. While scrolling, a
        /// 50 ms timer calls this again, and the timer stops once the pointer leaves the margins.
        /// </summary>
        public void AutoScroll()
        {
            bool scrolling = false;
            double scrollMargin = 8;

            if (workspacePart != null && scrollViewer != null)
            {
                Point mouseDragPostion = Mouse.GetPosition(this);

                if (mouseDragPostion.Y > ActualHeight - scrollMargin)
                {
                    scrolling = true;
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 10);
                }
                else if (mouseDragPostion.Y < scrollMargin)
                {
                    scrolling = true;
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 10);
                }
                else if (mouseDragPostion.X > ActualWidth - scrollMargin)
                {
                    scrolling = true;
                    scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + 10);
                }
                else if (mouseDragPostion.X < scrollMargin)
                {
                    scrolling = true;
                    scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - 10);
                }
            }

            if (scrolling)
            {
                SetAutoScrollTimer();
            }
            else
            {
                StopAutoScrollTimer();
            }
        }

        /// <summary>
        /// The timer and its Tick handler are created only when none exists, so repeated calls do
        /// not stack handlers.
        /// </summary>
        private void SetAutoScrollTimer()
        {
            if (autoScrollTimer == null)
            {
                autoScrollTimer = new DispatcherTimer();
                autoScrollTimer.Interval = TimeSpan.FromMilliseconds(50);
                autoScrollTimer.Tick += (sender, args) => { AutoScroll(); };
            }
            autoScrollTimer.Start();
        }

        /// <summary>
        /// Dropping the timer reference makes the next SetAutoScrollTimer build a new one.
        /// </summary>
        private void StopAutoScrollTimer()
        {
            if (autoScrollTimer == null)
            {
                return;
            }
            autoScrollTimer.Stop();
            autoScrollTimer = null;
        }

        /// <summary>
        /// Deltas are in scroll viewer (zoomed) units; positive values move right and down.
        /// </summary>
        public void Scroll(double deltaX, double deltaY)
        {
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + deltaX);
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + deltaY);
        }

        /// <summary>
        /// Unhooks the previous workspace's handler before looking up the new parts. It then
        /// initialises the current tool on the new workspace, builds the mask if no OpacityMask is
        /// set, and applies the current view state without transition.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (workspacePart != null)
            {
                workspacePart.MouseDown -= OnWorkspaceMouseDown;
            }

            base.OnApplyTemplate();

            workspaceParentPart = GetTemplateChild("PART_WorkspaceParent") as FrameworkElement;
            workspacePart = GetTemplateChild("PART_Workspace") as UIElement;

            if (workspaceParentPart != null)
            {
                workspaceParentPart.MouseDown += OnWorkspaceMouseDown;
            }

            scrollViewer = GetTemplateChild("PART_ScrollViewer") as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged += OnScrolled;
            }

            if (workspacePart != null && CurrentTool != null)
            {
                CurrentTool.Init(this, workspacePart);
            }

            frontImage = GetTemplateChild("FrontImage") as Image;
            opacityMaskElement = GetTemplateChild("OpacityMaskElement") as FrameworkElement;
            if (OpacityMask == null && GenerateOpacityMaskFromContainers)
            {
                ShowOpacityMask();
            }

            VisualStateManager.GoToState(this, ViewMode.ToString(), false);

            InternalScrollViewer = scrollViewer;
        }

        /// <summary>
        /// Every non-ImageViewerItem item is wrapped in a new ImageViewerItem; items that already
        /// are ImageViewerItem serve as their own containers.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ImageViewerItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ImageViewerItem;
        }

        /// <summary>
        /// Called whenever the items, the generator status or the mask options change, so the
        /// overlay matches the current setting.
        /// </summary>
        internal void RefreshOpacityMask()
        {
            if (GenerateOpacityMaskFromContainers)
            {
                ShowOpacityMask();
            }
            else
            {
                HideOpacityMask();
            }
        }

        private void OnItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            RefreshOpacityMask();
        }

        /// <summary>
        /// Before the front image part exists or the containers are generated, this does nothing;
        /// the generator's StatusChanged event calls it again later.
        /// </summary>
        private void ShowOpacityMask()
        {
            if (frontImage == null || ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            OverlayOpacityMask = GenerateOpacityMask();
        }

        private void HideOpacityMask()
        {
            OverlayOpacityMask = null;
        }

        /// <summary>
        /// Builds a geometry the size of the rendered front image and combines it with the
        /// rectangles of the loaded RectControl shapes. Only items from ItemsSource are included.
        /// Exclude leaves the image minus the item areas, and Intersect leaves only the item areas.
        /// The result is painted solid black, which is fully opaque in an opacity mask.
        /// </summary>
        private Brush GenerateOpacityMask()
        {
            CombinedGeometry combinedGeometry = new CombinedGeometry();
            RectangleGeometry maskGeometry = new RectangleGeometry(new Rect(0, 0, frontImage.ActualWidth, frontImage.ActualHeight));
            GeometryGroup itemGeometries = new GeometryGroup();
            // Nonzero fill lets overlapping item rectangles count as one covered area instead of
            // cancelling out.
            itemGeometries.FillRule = FillRule.Nonzero;

            foreach (object obj in ItemsSource ?? new object[0])
            {
                ImageViewerItem container = ItemContainerGenerator.ContainerFromItem(obj) as ImageViewerItem;
                if (container == null || !container.IsLoaded)
                {
                    continue;
                }

                RectControl rc = container.ShapeElement as RectControl;
                if (rc != null)
                {
                    RectangleGeometry g = new RectangleGeometry(new Rect(rc.ActualX, rc.ActualY, rc.ActualRectWidth, rc.ActualRectHeight));
                    itemGeometries.Children.Add(g);
                }
            }

            GeometryCombineMode combineMode = ReverseGeneratedOpacityMask ? GeometryCombineMode.Intersect : GeometryCombineMode.Exclude;

            // A DrawingBrush stretches its drawing's bounds over the target. The four 1×1 corner
            // squares give the intersected geometry the full image bounds, so the item areas stay
            // at their true positions.
            if (combineMode == GeometryCombineMode.Intersect)
            {
                int cornerMaskSize = 1;
                itemGeometries.Children.Add(new RectangleGeometry(new Rect(0, 0, cornerMaskSize, cornerMaskSize)));
                itemGeometries.Children.Add(new RectangleGeometry(new Rect(frontImage.ActualWidth - cornerMaskSize, 0, cornerMaskSize, cornerMaskSize)));
                itemGeometries.Children.Add(new RectangleGeometry(new Rect(0, frontImage.ActualHeight - cornerMaskSize, cornerMaskSize, cornerMaskSize)));
                itemGeometries.Children.Add(new RectangleGeometry(new Rect(frontImage.ActualWidth - cornerMaskSize, frontImage.ActualHeight - cornerMaskSize, cornerMaskSize, cornerMaskSize)));
            }
            combinedGeometry.Geometry1 = maskGeometry;
            combinedGeometry.Geometry2 = itemGeometries;
            combinedGeometry.GeometryCombineMode = combineMode;
            return new DrawingBrush(new GeometryDrawing(Brushes.Black, new Pen(Brushes.Black, 0), combinedGeometry));
        }

        /// <summary>
        /// After an image source change, asks each generated shape that implements
        /// INeedsCoordinateUpdate to recompute its coordinates; it does nothing when ItemsSource is
        /// null.
        /// </summary>
        private void RefreshContainers()
        {
            if (ItemsSource == null)
            {
                return;
            }

            foreach (object obj in ItemsSource)
            {
                ImageViewerItem container = ItemContainerGenerator.ContainerFromItem(obj) as ImageViewerItem;
                if (container != null)
                {
                    INeedsCoordinateUpdate rc = container.ShapeElement as INeedsCoordinateUpdate;
                    if (rc != null)
                    {
                        rc.UpdateCoordinates();
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the current Zoom, which is returned unchanged when there is no scroll
        /// viewer, any size is zero, or the mode has no case. Room for scroll bars (twice the
        /// system size) is subtracted unless their attached visibility on this control is Disabled.
        /// The result is clamped to [MinZoom, MaxZoom].
        /// </summary>
        private double GetZoomFromScaleMode(ImageScaleMode scaleMode, double contentWidth, double contentHeight)
        {
            double result = Zoom;

            if (scrollViewer == null)
            {
                return result;
            }

            double vsbSpace = (ScrollViewer.GetHorizontalScrollBarVisibility(this) == ScrollBarVisibility.Disabled) ? 0 : SystemParameters.VerticalScrollBarWidth * 2;
            double hsbSpace = (ScrollViewer.GetVerticalScrollBarVisibility(this) == ScrollBarVisibility.Disabled) ? 0 : SystemParameters.HorizontalScrollBarHeight * 2;
            double availableWidth = scrollViewer.ActualWidth - vsbSpace;
            double availableHeight = scrollViewer.ActualHeight - hsbSpace;

            if (availableWidth == 0 || availableHeight == 0 || contentWidth == 0 || contentHeight == 0)
            {
                return result;
            }

            switch (scaleMode)
            {
                case ImageScaleMode.FitToWidth:
                    result = availableWidth / contentWidth;
                    break;
                case ImageScaleMode.FitToHeight:
                    result = availableHeight / contentHeight;
                    break;
                case ImageScaleMode.FitToWindow:
                    double heightRatio = availableHeight / contentHeight;
                    double widthRatio = availableWidth / contentWidth;
                    // Takes the height ratio unless it would make the content too wide. For
                    // example, with 800×600 available and 1600×900 content, the height ratio is
                    // 0.667, but 1600×0.667≈1067 exceeds 800, so the width ratio 0.5 is used.
                    result = contentWidth * heightRatio > availableWidth ? widthRatio : heightRatio;
                    break;
                case ImageScaleMode.FitTo100Percent:
                    BitmapSource focusedImageSource = FrontImageSource as BitmapSource;
                    if (focusedImageSource == null) result = 1;
                    else
                    {
                        // Makes one image pixel cover one device pixel. For example, a 1500 px
                        // image at 96 DPI has Width 1500; on a 150% display the factor is 1/1.5,
                        // so the actual width is 1000 and Zoom becomes 0.667.
                        double actualWidth = ((double)focusedImageSource.PixelWidth) * GetDpiFactor();
                        double originalWidth = focusedImageSource.Width;
                        result = (actualWidth / originalWidth);
                    }
                    break;
                default:
                    break;
            }

            if (result > MaxZoom)
            {
                result = MaxZoom;
            }
            else if (result < MinZoom)
            {
                result = MinZoom;
            }

            return result;
        }

        /// <summary>
        /// Uses the main window's device transform, so the main window must already have a
        /// presentation source; the result is 1.0 at 96 DPI.
        /// </summary>
        private double GetDpiFactor()
        {
            Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            return 1.0 / m.M11;
        }

        /// <summary>
        /// The flag is lowered around the assignment so OnZoomChanged keeps the current ScaleMode,
        /// and raised afterwards so later manual zooms switch to FitToZoom.
        /// </summary>
        private void UpdateZoomFromScaleMode(ImageScaleMode scaleMode)
        {
            canChangeScaleMode = false;
            Zoom = GetZoomFromScaleMode(scaleMode, WorkspaceWidth, WorkspaceHeight);
            canChangeScaleMode = true;
        }

        /// <summary>
        /// The command parameter must be a boxed Int32Rect, and both a front image and a coordinate
        /// transformer must be present.
        /// </summary>
        private bool CanZoomToRect(object o)
        {
            return o is Int32Rect && FrontImageSource != null && CoordinateTransformer != null;
        }

        /// <summary>
        /// Each component is converted separately from image pixels to workspace units before
        /// zooming to the resulting rectangle.
        /// </summary>
        private void ZoomToRect(object o)
        {
            Int32Rect zoomRect = (Int32Rect)o;
            double transformedX = CoordinateTransformer.Transform(this, zoomRect.X);
            double transformedY = CoordinateTransformer.Transform(this, zoomRect.Y);
            double transformedWidth = CoordinateTransformer.Transform(this, zoomRect.Width);
            double transformedHeight = CoordinateTransformer.Transform(this, zoomRect.Height);
            ZoomTo(new Rect(transformedX, transformedY, transformedWidth, transformedHeight));
        }

        /// <summary>
        /// Fits the rectangle to the view with FitToWindow, then chooses offsets that centre it.
        /// For example, with an 800×600 view and rect (200,100,400,300), Zoom is 2, the horizontal
        /// offset is 400−(400−400)=400 and the vertical offset is 200−(300−300)=200. A rect at the
        /// origin keeps both offsets at 0.
        /// </summary>
        public void ZoomTo(Rect zoomRect)
        {
            double vsbSpace = (ScrollViewer.GetHorizontalScrollBarVisibility(this) == ScrollBarVisibility.Disabled) ? 0 : SystemParameters.VerticalScrollBarWidth * 2;
            double hsbSpace = (ScrollViewer.GetVerticalScrollBarVisibility(this) == ScrollBarVisibility.Disabled) ? 0 : SystemParameters.HorizontalScrollBarHeight * 2;
            double availableWidth = scrollViewer.ActualWidth - vsbSpace;
            double availableHeight = scrollViewer.ActualHeight - hsbSpace;

            double newVerticalOffset = 0;
            double newHorizontalOffset = 0;

            double newZoom = GetZoomFromScaleMode(ImageScaleMode.FitToWindow, zoomRect.Width, zoomRect.Height);

            if (zoomRect.X > 0 || zoomRect.Y > 0)
            {
                newVerticalOffset = zoomRect.Y * newZoom;
                newHorizontalOffset = zoomRect.X * newZoom;

                newVerticalOffset -= (availableHeight / 2) - (zoomRect.Height / 2) * newZoom;
                newHorizontalOffset -= (availableWidth / 2) - (zoomRect.Width / 2) * newZoom;
            }

            Zoom = newZoom;
            // Stops the extent change caused by the new Zoom from being re-centred by OnScrolled,
            // which would override the offsets set below.
            centerScroll = false;
            scrollViewer.ScrollToHorizontalOffset(newHorizontalOffset);
            scrollViewer.ScrollToVerticalOffset(newVerticalOffset);
        }

        /// <summary>
        /// Events that change neither extent nor offset are ignored. The re-centring flag is
        /// restored after every real change, so a ZoomTo suppresses centring for one event only.
        /// </summary>
        private void OnScrolled(object sender, ScrollChangedEventArgs e)
        {
            if (e.ExtentHeightChange == 0 && e.ExtentWidthChange == 0 && e.HorizontalChange == 0 && e.VerticalChange == 0)
            {
                return;
            }

            if (centerScroll)
            {
                ScrollCentered(e);
            }
            centerScroll = true;
            RefreshViewportRect();
        }

        /// <summary>
        /// Only extent changes, which come from zooming, are re-centred. With Ctrl held, as during
        /// wheel zoom, the pointer stays fixed; otherwise the view centre does.
        /// </summary>
        public void ScrollCentered(ScrollChangedEventArgs eventArgs)
        {
            if (eventArgs.ExtentHeightChange != 0 || eventArgs.ExtentWidthChange != 0)
            {
                Point center = (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) ? Mouse.GetPosition(scrollViewer) : new Point(scrollViewer.ActualWidth / 2, scrollViewer.ActualHeight / 2);
                ScrollCentered(eventArgs, center);
            }
        }

        /// <summary>
        /// Keeps the content point under the given view point in the same place. For example, with
        /// offset 200, point x 400 and an extent that grows from 1000 to 2000, the ratio is
        /// 600/1000=0.6, so the new offset is 1200−400=800. Offsets are not allowed below 0.
        /// </summary>
        public void ScrollCentered(ScrollChangedEventArgs eventArgs, Point center)
        {
            if (eventArgs.ExtentHeightChange != 0 || eventArgs.ExtentWidthChange != 0)
            {
                Point mousePosition = center;


                double newHorizontalOffset = eventArgs.HorizontalOffset + mousePosition.X;
                double newVerticalOffset = eventArgs.VerticalOffset + mousePosition.Y;

                double oldWidth = eventArgs.ExtentWidth - eventArgs.ExtentWidthChange;
                double oldHeight = eventArgs.ExtentHeight - eventArgs.ExtentHeightChange;

                double previousRatioW = newHorizontalOffset / oldWidth;
                double previousRatioH = newVerticalOffset / oldHeight;

                newHorizontalOffset = Math.Max(previousRatioW * eventArgs.ExtentWidth - mousePosition.X, 0);
                newVerticalOffset = Math.Max(previousRatioH * eventArgs.ExtentHeight - mousePosition.Y, 0);

                // When the old extent is zero, the ratio is 0/0 or infinite. Such a step is dropped
                // without scrolling.
                if (double.IsNaN(newHorizontalOffset) || double.IsNaN(newVerticalOffset) || double.IsInfinity(newHorizontalOffset) || double.IsInfinity(newVerticalOffset))
                {
                    return;
                }

                // Only offsets that actually differ are written, which avoids extra ScrollChanged
                // events.
                if (scrollViewer.HorizontalOffset != newHorizontalOffset)
                {
                    scrollViewer.ScrollToHorizontalOffset(newHorizontalOffset);
                }

                if (scrollViewer.VerticalOffset != newVerticalOffset)
                {
                    scrollViewer.ScrollToVerticalOffset(newVerticalOffset);
                }
            }
        }

        private static void OnImageSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ImageViewer o = sender as ImageViewer;

            if (o != null)
            {
                o.OnImageSourceChanged((ImageSource)e.NewValue, (ImageSource)e.OldValue);
            }
        }

        /// <summary>
        /// Refreshes shape coordinates, then sizes the workspace to the largest width and height of
        /// the three images. For example, front 800×600 and back 1024×500 give 1024×600. All
        /// missing images give 0×0. Zoom is then refit unless ScaleMode is None.
        /// </summary>
        protected virtual void OnImageSourceChanged(ImageSource newValue, ImageSource oldValue)
        {
            RefreshContainers();

            ImageSource[] images = new ImageSource[] { FrontImageSource, BackImageSource, MaskImageSource };

            double width = 0;
            double height = 0;

            foreach (ImageSource image in images)
            {
                if (image != null)
                {
                    // An image whose size throws on access is left out of the maximum instead of
                    // aborting the update.
                    try
                    {
                        width = width < image.Width ? image.Width : width;
                        height = height < image.Height ? image.Height : height;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            WorkspaceWidth = width;
            WorkspaceHeight = height;

            if (ScaleMode != ImageScaleMode.None)
            {
                UpdateZoomFromScaleMode(ScaleMode);
            }
        }

        /// <summary>
        /// Does nothing unless hotkeys are enabled and tools exist. Escape alone restores
        /// DefaultTool. Otherwise the first enabled tool with a hotkey group whose modifiers match
        /// exactly and whose keys are all down becomes current. When no group matches and the
        /// current tool came from a hotkey, DefaultTool returns.
        /// </summary>
        public void CheckToolHotkeys()
        {
            if (!EnableToolHotkeys || AvailableTools == null)
            {
                return;
            }

            if (Keyboard.IsKeyDown(Key.Escape) && Keyboard.Modifiers == ModifierKeys.None)
            {
                CurrentTool = DefaultTool;
                return;
            }

            ImageViewerTool triggeredTool = null;
            foreach (var tool in AvailableTools.OfType<ImageViewerTool>())
            {
                if (tool.HasHotkeys && tool.IsEnabled)
                {
                    bool success = false;
                    foreach (var hotkeyGroup in tool.GetHotkeyGroups())
                    {
                        bool currentSuccess = true;
                        // Modifiers must match exactly, so Ctrl+Shift does not satisfy a group
                        // that needs only Ctrl.
                        if (Keyboard.Modifiers != hotkeyGroup.Modifiers)
                        {
                            currentSuccess = false;
                        }
                        else
                        {
                            foreach (var key in hotkeyGroup.Keys)
                            {
                                if (!Keyboard.IsKeyDown(key))
                                {
                                    currentSuccess = false;
                                    break;
                                }
                            }

                            if (currentSuccess)
                            {
                                success = true;
                                break;
                            }
                        }
                    }

                    if (success)
                    {
                        triggeredTool = tool;
                        break;
                    }
                }
            }

            if (triggeredTool != null)
            {
                CurrentTool = triggeredTool;
                // Set after the assignment, because the CurrentTool change callback clears this
                // flag.
                isCurrentToolHotkeySelected = true;
            }
            else if (triggeredTool == null && isCurrentToolHotkeySelected)
            {
                CurrentTool = DefaultTool;
            }
        }

        private bool IsZooming()
        {
            return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (IsZooming() && CanZoom)
            {
                // A standard wheel notch reports a Delta of 120, so with a factor of 1 each notch
                // changes Zoom by 0.06.
                double change = e.Delta * 0.0005 * MouseWheelZoomFactor;
                double newZoom = Zoom + change;
                if (newZoom < MinZoom)
                {
                    newZoom = MinZoom;
                }
                else if (newZoom > MaxZoom)
                {
                    newZoom = MaxZoom;
                }
                Zoom = newZoom;

                // Marking the event handled keeps the scroll viewer from also scrolling on this
                // wheel turn.
                e.Handled = true;
            }
        }

        /// <summary>
        /// The visible part of the workspace, in unzoomed workspace units.
        /// </summary>
        private void RefreshViewportRect()
        {
            if (scrollViewer == null)
            {
                return;
            }

            // For example, offset (400,200) and a 800×600 viewport at Zoom 2 give
            // (200,100,400,300). Zoom is coerced to at least MinZoom, which is 0.1 by default.
            ViewportRect = new Rect(scrollViewer.HorizontalOffset / Zoom, scrollViewer.VerticalOffset / Zoom,
                scrollViewer.ViewportWidth / Zoom, scrollViewer.ViewportHeight / Zoom);
        }

        /// <summary>
        /// Walks up the visual parents from the given element and returns the first ImageViewer.
        /// The walk ends with null at the top of the tree or at a parent that is not a UIElement.
        /// </summary>
        public static ImageViewer FindImageViewer(UIElement item)
        {
            if (item == null)
            {
                return null;
            }

            ImageViewer itemsControl = item as ImageViewer;
            if (itemsControl != null)
            {
                return itemsControl;
            }

            return FindImageViewer(VisualTreeHelper.GetParent(item) as UIElement);
        }
    }
}
