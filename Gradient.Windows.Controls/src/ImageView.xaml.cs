/*
 * Displays an image inside a two-level canvas that the user or caller can pan, zoom, rotate and
 * fit, with shapes drawn over it. The outer canvas carries the panel transforms used for fitting,
 * wheel zoom, left-drag panning and the animated zoom or shift. The inner canvas holds the image
 * and the overlay shapes, and its own transforms are driven by right-drag and by the Translation,
 * Scale and Rotation properties. Setting Source sizes both canvases to the image, and then Fit
 * works out the panel scale and offset from the view's laid-out size and the FitMode flags.
 * Several public events, when they have subscribers, replace the built-in mouse and resize
 * handling, and one shared Storyboard plus a DispatcherTimer run the zoom, shift, fade and blink
 * effects.
 */
using System;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Windows.Shapes;

namespace Gradient.Windows.Controls
{
    /// <summary>
    /// Interaction logic for ImageView.xaml
    /// </summary>
    /// <remarks>This viewer perform high-speed visual transformations of the source image. </remarks>

    public partial class ImageView : UserControl, IEnumerable<Shape>
    {
        const double DISPLAY_DPI = 96.0;    //  Display resolution.
        /// <summary>
        /// Equals 1.0 because both operands are the same constant, so multiplying offsets by it in
        /// SetShift leaves them unchanged.
        /// </summary>
        const double WPF_TO_PIX = (DISPLAY_DPI / DISPLAY_DPI);

        #region Init

        public ImageView()
        {
            // Runs first so that the named canvases, transforms and image from the markup exist
            // before any member touches them.
            this.InitializeComponent();

            // The storyboard and timer are created once here and reused by every animation and
            // blink call, so those members need no null checks.
            this._storyboard = new Storyboard();
            this._dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        }

        #endregion

        #region Image source

        /// <summary>
        /// Reuses Image.SourceProperty with the same default value and routes each change through
        /// OnSourceChanged into the Source setter, so bound values also get canvas sizing and
        /// fitting.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = Image.SourceProperty.AddOwner(typeof(ImageView), new FrameworkPropertyMetadata(Image.SourceProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnSourceChanged)));

        public ImageSource Source
        {
            // Reads the value from the inner Image element, not this control's own property value.
            get { return (ImageSource)image.GetValue(Image.SourceProperty); }
            set
            {
                if (value != null)
                {
                    // With the Background flag set, the canvas sizes are left as they are and no
                    // refit happens, so the image is drawn into whatever panel size was set
                    // before.
                    if (FitMode.HasFlag(FIT_MODE.Background) == false)
                    {
                        // The canvases must be sized before Fit runs, because Fit divides the
                        // view's laid-out size by the outer canvas Width and Height. Example: a
                        // 1600 by 900 image in an 800 by 600 view fits at panel scale 0.5 under
                        // the default mode.
                        this.outerCanvas.Width = value.Width;
                        this.outerCanvas.Height = value.Height;
                        this.innerCanvas.Width = value.Width;
                        this.innerCanvas.Height = value.Height;
                        this.Fit();
                    }
                }
                // Also runs for null, so clearing the source keeps the previous canvas sizes and
                // panel transforms.
                this.image.SetValue(Image.SourceProperty, value);
            }
        }

        /// <summary>
        /// The setter writes only to the inner image and not to this property, so re-entry through
        /// this callback stops there.
        /// </summary>
        static private void OnSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((ImageView)obj).Source = (ImageSource)args.NewValue;
        }

        #endregion

        #region Access

        public Canvas OuterCanvas { get { return outerCanvas; } }
        public Canvas InnerCanvas { get { return innerCanvas; } }

        /// <summary>
        /// The image size as last copied into the inner canvas by the Source setter.
        /// </summary>
        public Double ImageWidth { get { return innerCanvas.Width; } }
        public Double ImageHeight { get { return innerCanvas.Height; } }

        public Double PanelWidth { get { return outerCanvas.Width; } }
        public Double PanelHeight { get { return outerCanvas.Height; } }

        /// <summary>
        /// The declared Width of the view element; Fit uses ViewActualWidth, the laid-out size,
        /// instead.
        /// </summary>
        public Double ViewWidth { get { return view.Width; } }
        public Double ViewHeight { get { return view.Height; } }

        public Double ViewActualWidth { get { return view.ActualWidth; } }
        public Double ViewActualHeight { get { return view.ActualHeight; } }

        public Color BackgroundColor
        {
            // Write-only; each set replaces the outer canvas background with a new solid brush.
            set
            {
                var brush = new SolidColorBrush();
                brush.Color = value;
                outerCanvas.Background = brush;
            }
        }

        public ImageSource MaskImageSource
        {
            get
            {
                // Returns null when no mask is set or when the mask is some other kind of brush.
                if (image.OpacityMask is ImageBrush)
                    return (image.OpacityMask as ImageBrush).ImageSource;
                else
                    return null;
            }
            set
            {
                if (value != null)
                {
                    var brush = new ImageBrush();
                    brush.ImageSource = value;
                    // Fill stretches the mask over the image's bounds, whatever the mask's own
                    // size.
                    brush.Stretch = Stretch.Fill;
                    image.OpacityMask = brush;
                }
                else
                {
                    image.OpacityMask = null;
                }
            }
        }

        #endregion

        #region Private variables

        /// <summary>
        /// Pointer position where a drag began: in outer canvas coordinates for a left-drag and in
        /// inner canvas coordinates for a right-drag.
        /// </summary>
        private Point _startMouseMove;
        public Point StartMouseMove
        {
            get { return _startMouseMove; }
            set { _startMouseMove = value; }
        }

        /// <summary>
        /// True only from a button press that began a drag until the next button release.
        /// </summary>
        private bool _canMouseTranslate;
        public bool CanMouseTranslate
        {
            get { return _canMouseTranslate; }
            set { _canMouseTranslate = value; }
        }

        /// <summary>
        /// Default true; allows a left-button press to start a panel drag.
        /// </summary>
        private bool _allowMousePanelTranslate = true;
        public bool AllowMousePanelTranslate
        {
            get { return _allowMousePanelTranslate; }
            set { _allowMousePanelTranslate = value; }
        }

        /// <summary>
        /// Default true; allows a right-button press to start an image drag.
        /// </summary>
        private bool _allowMouseImageTranslate = true;
        public bool AllowMouseImageTranslate
        {
            get { return _allowMouseImageTranslate; }
            set { _allowMouseImageTranslate = value; }
        }

        /// <summary>
        /// Default true; allows the wheel to zoom the panel when no _MouseWheele subscriber exists.
        /// </summary>
        private bool _allowMouseWheeleZoom = true;
        public bool AllowMouseWheeleZoom
        {
            get { return _allowMouseWheeleZoom; }
            set { _allowMouseWheeleZoom = value; }
        }

        #endregion

        #region Input

        /// <summary>
        /// The left button starts a panel drag anywhere, while the right button starts an image
        /// drag only when pressed strictly inside the image bounds. Capturing the mouse keeps move
        /// and up events arriving while the pointer is outside the canvas.
        /// </summary>
        private void view_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A subscriber to _MouseButtonDown replaces the built-in handling entirely, so no
            // capture or drag starts.
            if (this._MouseButtonDown != null)
            {
                this._MouseButtonDown(this, e);
                return;
            }

            if (this._allowMousePanelTranslate && (e.LeftButton == MouseButtonState.Pressed))
            {
                this.outerCanvas.CaptureMouse();
                Mouse.OverrideCursor = Cursors.Hand;
                this.StartMouseMove = e.GetPosition(outerCanvas);
                this._canMouseTranslate = true;
            }
            else if (this._allowMouseImageTranslate && (e.RightButton == MouseButtonState.Pressed))
            {
                Point pos = e.GetPosition(innerCanvas);
                // The position is in inner canvas coordinates, so this tests against the
                // untransformed image rectangle; a press on the edge or outside it does nothing.
                if ((pos.X > 0.0) && (pos.X < this.ImageWidth) && (pos.Y > 0.0) && (pos.Y < this.ImageHeight))
                {
                    this.innerCanvas.CaptureMouse();
                    Mouse.OverrideCursor = Cursors.Hand;
                    this.StartMouseMove = pos;
                    this._canMouseTranslate = true;
                }
            }
        }

        /// <summary>
        /// When subscribed, this receives the press instead of the built-in drag start.
        /// </summary>
        public event MouseButtonEventHandler _MouseButtonDown;

        private void view_MouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this._canMouseTranslate)
            {
                // Cleared before the event check, so the drag ends even when a subscriber handles
                // the release.
                this._canMouseTranslate = false;

                // When _MouseButtonUp has a subscriber, releasing capture and resetting the hand
                // cursor are left to it.
                if (this._MouseButtonUp != null)
                {
                    this._MouseButtonUp(this, e);
                    return;
                }

                this.outerCanvas.ReleaseMouseCapture();
                this.innerCanvas.ReleaseMouseCapture();
                Mouse.OverrideCursor = null;
            }
        }

        public event MouseButtonEventHandler _MouseButtonUp;

        private void view_MouseMove(object sender, MouseEventArgs e)
        {
            // Acts only during a drag started in view_MouseButtonDown; the button still held
            // decides whether the panel or the image transform moves.
            if (this._canMouseTranslate)
            {
                if (this._MouseMove != null)
                {
                    this._MouseMove(this, e);
                    return;
                }

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // The pointer is read in the canvas's own coordinates, which move with the
                    // translation, so StartMouseMove stays fixed and only the remaining local
                    // offset is added, multiplied by the scale. Example: at panel scale 2, a local
                    // offset of 10 adds 20 to the translation.
                    this.PanelTranslateX += (e.GetPosition(outerCanvas).X - this.StartMouseMove.X) * this.PanelScaleX;
                    this.PanelTranslateY += (e.GetPosition(outerCanvas).Y - this.StartMouseMove.Y) * this.PanelScaleY;
                }
                else if (e.RightButton == MouseButtonState.Pressed)
                {
                    this.ImageTranslateX += (e.GetPosition(innerCanvas).X - this.StartMouseMove.X) * this.ImageScaleX;
                    this.ImageTranslateY += (e.GetPosition(innerCanvas).Y - this.StartMouseMove.Y) * this.ImageScaleY;
                }
            }
        }

        public event MouseEventHandler _MouseMove;

        private void view_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel events from other elements are marked handled and re-run as if raised on the
            // outer canvas, so the zoom centre is measured in outer canvas coordinates.
            if (sender == this.outerCanvas)
            {
                if (this._MouseWheele != null)
                {
                    this._MouseWheele(this, e);
                    return;
                }

                if (this._allowMouseWheeleZoom)
                {
                    // Positive deltas give a factor below 1 and negative deltas give one above 1.
                    // Example: Delta 120 gives 100/120, about 0.83, which zooms out; Delta -120
                    // gives 1.2, which zooms in.
                    ChangeScale(e.Delta >= 0 ? 100.0 / e.Delta : -e.Delta / 100.0, e.GetPosition(outerCanvas));
                }
            }
            else
            {
                e.Handled = true;
                this.view_MouseWheel(this.outerCanvas, e);
            }
        }

        /// <summary>
        /// When subscribed, this receives the outer canvas wheel events instead of the built-in
        /// zoom.
        /// </summary>
        public event MouseWheelEventHandler _MouseWheele;

        /// <summary>
        /// Plus and minus scale the panel by 1.1 about the outer canvas origin, because the
        /// translation is left unchanged; Multiply refits using the stored FitMode.
        /// </summary>
        private void view_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Add:
                case Key.OemPlus: PanelScaleX *= 1.1; PanelScaleY *= 1.1; break;
                case Key.Subtract:
                case Key.OemMinus: PanelScaleX /= 1.1; PanelScaleY /= 1.1; break;
                case Key.Multiply: Fit(); break;
                case Key.Separator: break;
                default: break;
            }
        }

        #endregion

        #region Parameters translate, rotate and scale

        /// <summary>
        /// Image transforms act on the inner canvas, so they move the image and overlays relative
        /// to the panel; panel transforms act on the outer canvas and move everything.
        /// </summary>
        public Double ImageTranslateX { get { return this.innerCanvasTranslate.X; } set { this.innerCanvasTranslate.X = value; } }
        public Double ImageTranslateY { get { return this.innerCanvasTranslate.Y; } set { this.innerCanvasTranslate.Y = value; } }
        public Double ImageScaleX { get { return this.innerCanvasScale.ScaleX; } set { this.innerCanvasScale.ScaleX = value; } }
        public Double ImageScaleY { get { return this.innerCanvasScale.ScaleY; } set { this.innerCanvasScale.ScaleY = value; } }
        public Double ImageRotate { get { return this.innerCanvasRotate.Angle; } set { this.innerCanvasRotate.Angle = value; } }

        public Double PanelTranslateX { get { return this.outerCanvasTranslate.X; } set { this.outerCanvasTranslate.X = value; } }
        public Double PanelTranslateY { get { return this.outerCanvasTranslate.Y; } set { this.outerCanvasTranslate.Y = value; } }
        public Double PanelScaleX { get { return this.outerCanvasScale.ScaleX; } set { this.outerCanvasScale.ScaleX = value; } }
        public Double PanelScaleY { get { return this.outerCanvasScale.ScaleY; } set { this.outerCanvasScale.ScaleY = value; } }
        public Double PanelRotate { get { return this.outerCanvasRotate.Angle; } set { this.outerCanvasRotate.Angle = value; } }

        public static readonly DependencyProperty TranslationProperty
            = DependencyProperty.Register("Translation", typeof(Point), typeof(ImageView),
                new FrameworkPropertyMetadata(new Point(0, 0), FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnTranslationChanged))
                );

        public Point Translation
        {
            get { return (Point)GetValue(TranslationProperty); }
            set
            {
                // With no image loaded, only the property value is stored and the inner transform
                // keeps its current offset.
                if (image.Source != null)
                {
                    this.ImageTranslateX = value.X;
                    this.ImageTranslateY = value.Y;
                }
                // When reached from OnTranslationChanged, this stores the same value again, which
                // raises no further change callback, so the round trip ends here.
                SetValue(TranslationProperty, value);
            }
        }

        static private void OnTranslationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((ImageView)obj).Translation = (Point)args.NewValue;
        }

        public static readonly DependencyProperty ScaleProperty
            = DependencyProperty.Register("Scale", typeof(Double), typeof(ImageView),
                new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnScaleChanged))
                );

        public Double Scale
        {
            get { return (Double)GetValue(ScaleProperty); }
            set
            {
                // Sets both image axes to the same factor; this is skipped while no image is
                // loaded.
                if (image.Source != null)
                {
                    this.ImageScaleX = value;
                    this.ImageScaleY = value;
                }
                SetValue(ScaleProperty, value);
            }
        }

        static private void OnScaleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((ImageView)obj).Scale = (Double)args.NewValue;
        }

        #endregion

        #region Overlay objects

        public static readonly DependencyProperty OverlayObjectsProperty
            = DependencyProperty.Register("OverlayObjects", typeof(IEnumerable<Shape>), typeof(ImageView),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnOverlayObjectsChanged))
                );

        public IEnumerable<Shape> OverlayObjects
        {
            get { return (IEnumerable<Shape>)GetValue(OverlayObjectsProperty); }
            set
            {
                SetValue(OverlayObjectsProperty, value);
            }
        }

        /// <summary>
        /// Replacing the collection removes every overlay shape after the first inner canvas child
        /// and then adds the new shapes; assigning null only clears them.
        /// </summary>
        static private void OnOverlayObjectsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageView viewer = (ImageView)obj;

            viewer.Clear();
            if (args.NewValue != null)
                viewer.AddRange((IEnumerable<Shape>)args.NewValue);
        }

        #endregion

        #region Image rotation

        public static readonly DependencyProperty RotationProperty
            = DependencyProperty.Register("Rotation", typeof(Double), typeof(ImageView),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnRotationChanged))
                );

        public Double Rotation
        {
            get { return (Double)GetValue(RotationProperty); }
            set
            {
                SetValue(RotationProperty, value);
            }
        }

        /// <summary>
        /// Applies the angle to the inner canvas when an image is loaded, then passes through the
        /// setter, whose SetValue with an equal value ends the cycle.
        /// </summary>
        static private void OnRotationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ImageView v = (ImageView)obj;
            if ( v.image.Source != null)
            {
                v.ImageRotate = (Double)args.NewValue;
            }
            v.Rotation = (Double)(args.NewValue);
        }

        #endregion

        #region Fit mode

        /// <summary>
        /// Bits 8 to 15 hold the position and bits 16 to 23 the direction. Fit compares each masked
        /// group for equality, so two flags from one group fall to that group's default: unit
        /// scale, or top-left placement.
        /// </summary>
        [FlagsAttribute]
        public enum FIT_MODE : int
        {
            None = 0,
            Background = 1 << 1,    //  Fit scale and tranlate with background image.

            LeftTop = 1 << 8,
            Center = 1 << 9,
            LeftBottom = 1 << 10,
            /// <summary>
            /// Mask covering every position flag.
            /// </summary>
            Positions = 0xFF00,

            ViewHomogen = 1 << 16,
            AllDirections = 1 << 17,
            Horizontal = 1 << 18,
            Vertical = 1 << 19,
            Pix1to1 = 1 << 20,
            /// <summary>
            /// Has no case in Fit, so it gets the same unit scale as the default.
            /// </summary>
            Original = 1 << 21,
            /// <summary>
            /// Mask covering every direction flag.
            /// </summary>
            Directions = 0xFF0000,

            Normal = LeftTop | ViewHomogen,
            Normal_Background = Normal | Background,

            BottomHorizontal = LeftBottom | Horizontal,
        }

        public static readonly DependencyProperty FitModeProperty
            = DependencyProperty.Register("FitMode", typeof(FIT_MODE), typeof(ImageView),
                new FrameworkPropertyMetadata(FIT_MODE.Normal, FrameworkPropertyMetadataOptions.None,
                    new PropertyChangedCallback(OnFitModeChanged))
            );

        /// <summary>
        /// An empty position group becomes LeftTop and an empty direction group becomes ViewHomogen
        /// before fitting; for example, Center alone becomes Center | ViewHomogen. Values set
        /// through SetValue or a binding arrive here via OnFitModeChanged, and storing the
        /// filled-in value triggers one more pass with the same result.
        /// </summary>
        public FIT_MODE FitMode
        {
            get { return (FIT_MODE)GetValue(FitModeProperty); }
            set
            {
                if ((value & FIT_MODE.Positions) == 0)
                    value |= FIT_MODE.LeftTop;
                if ((value & FIT_MODE.Directions) == 0)
                    value |= FIT_MODE.ViewHomogen;
                this.Fit(value);
                SetValue(FitModeProperty, value);
            }
        }

        static private void OnFitModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((ImageView)obj).FitMode = (FIT_MODE)(args.NewValue);
        }

        #endregion


        #region Fit on size changed

        private bool _allowFitOnSizeChanged = true;
        public bool AllowFitOnSizeChanged
        {
            get { return this._allowFitOnSizeChanged; }
            set { this._allowFitOnSizeChanged = value; }
        }

        /// <summary>
        /// A subscriber to OnSizeChanged replaces the automatic refit.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.OnSizeChanged != null)
            {
                OnSizeChanged(this, e);
                return;
            }

            // ShowScrollViewer clears this, so resizing keeps the unit-scale view.
            if (this.AllowFitOnSizeChanged)
                this.Fit();
        }

        public event SizeChangedEventHandler OnSizeChanged;

        #endregion

        #region Methods

        /*
         * Update zoom factor for fit the frame ( all image or portion of it ) to the screen
         * on the base of already defined and stored fit mode
         * 
         * @return: void
         * 
         * @param params: void
        */
        public void Fit()
        {
            // Uses the stored mode, so a mode passed straight to Fit(FIT_MODE), as FitImageToWidth
            // does, is replaced on the next resize or Multiply key refit.
            this.Fit( this.FitMode );
        }

        /*
         * Update zoom factor for fit the frame ( all image or portion of it ) to the screen
         * on the base of transmitted fit mode
         * 
         * @return: void
         * 
         * @param params: previosly defined fit mode
        */
        public void Fit(FIT_MODE fitMode)
        {
            // Returns without changes while the view has no usable laid-out size, such as before
            // the first layout pass.
            double epsilon = 4.94e-322;
            if ((this.view.ActualWidth <= epsilon) || (this.view.ActualHeight <= epsilon))
                return;

            // Ratios of the view size to the panel size; clamping to Double.Epsilon keeps every
            // computed scale above zero. Example: an 800 by 600 view over a 1600 by 900 panel
            // gives 0.5 and about 0.667.
            double scaleXpplus = Math.Max(view.ActualWidth / this.PanelWidth, Double.Epsilon);
            double scaleYpplus = Math.Max(view.ActualHeight / this.PanelHeight, Double.Epsilon);

            switch (fitMode & FIT_MODE.Directions)
            {
                // ViewHomogen keeps the aspect ratio by taking the smaller ratio, so the whole
                // panel fits (0.5 in the example). AllDirections stretches each axis separately,
                // and Horizontal and Vertical apply one axis's ratio to both.
                case FIT_MODE.ViewHomogen: PanelScaleX = Math.Min(scaleXpplus, scaleYpplus); PanelScaleY = PanelScaleX; break;
                case FIT_MODE.AllDirections: PanelScaleX = scaleXpplus; PanelScaleY = scaleYpplus; break;
                case FIT_MODE.Horizontal: PanelScaleX = scaleXpplus; PanelScaleY = PanelScaleX; break;
                case FIT_MODE.Vertical: PanelScaleX = scaleYpplus; PanelScaleY = PanelScaleX; break;
                case FIT_MODE.Pix1to1:
                    if (this.Source is BitmapSource)
                    {
                        // Scales by the bitmap DPI divided by 96. Example: a 192 DPI bitmap, which
                        // WPF lays out at half its pixel width, gets scale 2.0, giving one image
                        // pixel per layout unit.
                        PanelScaleX = (this.Source as BitmapSource).DpiX / DISPLAY_DPI;
                        PanelScaleY = (this.Source as BitmapSource).DpiY / DISPLAY_DPI;
                    }
                    else
                    {
                        PanelScaleX = 1.0; PanelScaleY = 1.0;
                    }
                    break;
                default: PanelScaleX = 1.0; PanelScaleY = 1.0; break;
            }

            switch (fitMode & FIT_MODE.Positions)
            {
                case FIT_MODE.Center:
                    // Centres the scaled panel. With the example, X is (800 - 1600 * 0.5) / 2 = 0
                    // and Y is (600 - 900 * 0.5) / 2 = 75; a panel larger than the view gets a
                    // negative offset.
                    this.PanelTranslateX = ((this.view.ActualWidth - this.PanelWidth * this.PanelScaleX)) / 2.0;
                    this.PanelTranslateY = ((this.view.ActualHeight - this.PanelHeight * this.PanelScaleY)) / 2.0;
                    break;
                case FIT_MODE.LeftBottom:
                    this.PanelTranslateX = 0.0;
                    // Lines up the panel's bottom edge with the view's bottom edge; in the
                    // example, Y is 600 - 450 = 150.
                    this.PanelTranslateY = this.view.ActualHeight - this.PanelHeight * this.PanelScaleY;
                    break;
                default:
                    // LeftTop, no position flag and combined position flags all pin the panel to
                    // the view's top-left.
                    this.PanelTranslateX = 0.0;
                    this.PanelTranslateY = 0.0;
                    break;
            }
        }

        #endregion

        #region Zoom and move utilities

        /*
         * Change zoom factor for defined center.
         * 
         * @return: void
         * 
         * @param params
         * 
         * factor: zoom factor.
         * 
         * center: zoom base point, this point will be present on view panel on the same place 
         * before and after zoom operation.
        */
        public void ChangeScale(double Factor, Point Center)
        {
            // Offset is where the point lands in the parent under the current transform; if Center
            // lies outside the canvas width, the canvas's horizontal midpoint is used instead.
            // Moving the translation by (Offset - T)(1 - Factor) and then scaling keeps that point
            // fixed. Example: T 0, scale 1, centre 100 and factor 2 give T -100 and scale 2, and
            // -100 + 2 * 100 is still 100.
            double Offset = this.PanelTranslateX + (this.PanelScaleX) * ((Center.X > 0) && (Center.X < this.outerCanvas.Width) ? Center.X : this.outerCanvas.Width / 2.0);
            this.PanelTranslateX += (Offset - this.PanelTranslateX) * (1.0 - Factor);
            this.PanelScaleX *= Factor;
            // The same steps for Y, using the canvas height.
            Offset = this.PanelTranslateY + (this.PanelScaleY) * ((Center.Y > 0) && (Center.Y < this.outerCanvas.Height) ? Center.Y : this.outerCanvas.Height / 2.0);
            this.PanelTranslateY += (Offset - this.PanelTranslateY) * (1.0 - Factor);
            this.PanelScaleY *= Factor;
        }

        #endregion

        #region Canvas utilities

        /// <summary>
        /// Overlay indices skip the first inner canvas child, so shape index 0 is child 1; a shape
        /// that is not found returns -2, because the lookup's -1 is shifted too.
        /// </summary>
        public int IndexOf(Shape shape)
        {
            return innerCanvas.Children.IndexOf(shape) - 1;
        }

        public void Insert(int index, Shape shape)
        {
            // Shifts by one so that, for indices from 0 up, the first child stays ahead of the
            // overlays.
            innerCanvas.Children.Insert(index + 1, shape);
        }

        public void RemoveAt(int index)
        {
            innerCanvas.Children.RemoveAt(index + 1);
        }

        public void Add(Shape shape)
        {
            // Appends after all existing children, so overlays are drawn in the order they were
            // added.
            innerCanvas.Children.Add(shape);
        }

        public void AddRange(IEnumerable<Shape> shapes)
        {
            foreach (var item in shapes)
                innerCanvas.Children.Add(item);
        }

        public void Clear()
        {
            // Keeps only the first child; with exactly one child the range is empty and nothing is
            // removed.
            innerCanvas.Children.RemoveRange(1, innerCanvas.Children.Count - 1);
        }

        /// <summary>
        /// Searches all children, including the first one.
        /// </summary>
        public bool Contains(Shape item)
        {
            return innerCanvas.Children.Contains(item);
        }

        public int Count
        {
            // The number of children minus the reserved first one.
            get { return innerCanvas.Children.Count - 1; }
        }

        public void Remove(Shape shape)
        {
            innerCanvas.Children.Remove(shape);
        }

        public IEnumerator<Shape> GetEnumerator()
        {
            // Cast<Shape> is lazy, so a child after the first that is not a Shape throws only when
            // enumeration reaches it.
            return innerCanvas.Children.Cast<UIElement>().Skip(1).Cast<Shape>().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return innerCanvas.Children.Cast<UIElement>().Skip(1).Cast<Shape>().GetEnumerator();
        }

        #endregion

        #region Animation

        #region Basic

        public void FitImageToWidth()
        {
            // Applies the mode once without storing it in FitMode.
            this.Fit(FIT_MODE.LeftTop | FIT_MODE.Horizontal);
        }

        public void FitOneToOne()
        {
            this.Fit(FIT_MODE.LeftTop | FIT_MODE.Pix1to1);
        }

        public double OriginalHorizontalResolution
        {
            // Returns 0 when there is no source or the source is not a bitmap.
            get { return (this.Source is BitmapSource) ? (this.Source as BitmapSource).DpiX : 0; }
        }

        public double OriginalVerticalResolution
        {
            get { return (this.Source is BitmapSource) ? (this.Source as BitmapSource).DpiY : 0; }
        }

        public double PanelScale
        {
            // Returns the average of both axes, which equals each of them when the scale is
            // uniform; setting it makes the panel scale uniform.
            get { return (this.PanelScaleX + this.PanelScaleY) / 2.0; }
            set
            {
                this.PanelScaleX = value;
                this.PanelScaleY = value;
            }
        }

        public double AnimationTime
        {
            // Write-only, clamped to 0.05 through 20 seconds; it takes effect on the next
            // animation or blink start, not on ones already running.
            set { this._animationTime = Math.Min(Math.Max(value, 0.05), 20.0); }
        }

        public double AnimationSpeedUp
        {
            set
            {
                // Clamped to 0.1 through 10. Example: an animation time of 1 and a speed-up of 4
                // give a blink interval of 0.25 seconds.
                this._animationSpeedUp = Math.Min(Math.Max(value, 0.1), 10.0);
                // Changes the rate of a storyboard already running under this control.
                this._storyboard.SetSpeedRatio(this, this._animationSpeedUp);
                // Storyboards begun later take the speed-up from their own ratio.
                this._storyboard.SpeedRatio = this._animationSpeedUp;
                this._dispatcherTimer.Interval = TimeSpan.FromSeconds(this._animationTime / this._animationSpeedUp);
            }
        }

        private double _animationTime = 1.0;
        private double _animationSpeedUp = 1.0;

        /// <summary>
        /// Target values of the last ScaleToRectangle or SetShift, kept so the Completed handlers
        /// can write them as local values.
        /// </summary>
        private double _tmpPanelTranslateX;
        private double _tmpPanelTranslateY;
        private double _tmpPanelScaleX = 1.0;
        private double _tmpPanelScaleY = 1.0;

        /// <summary>
        /// Shared by the zoom, shift and fade animations; its children are cleared when each of
        /// those finishes or is stopped.
        /// </summary>
        private Storyboard _storyboard;
        /// <summary>
        /// Builds an animation from scr to dst aimed at a named element, so Begin needs an element
        /// whose name scope contains that name; this control passes itself.
        /// </summary>
        private DoubleAnimation doubleAnimation(double scr, double dst, Duration dur, string dependencyObject, DependencyProperty dp)
        {
            DoubleAnimation animation = new DoubleAnimation(scr, dst, dur);
            Storyboard.SetTargetName(animation, dependencyObject);
            Storyboard.SetTargetProperty(animation, new PropertyPath(dp));
            return animation;
        }

        #endregion

        #region Zoom to Rectangle

        /// <summary>
        /// Zooms the panel so that the pixel rectangle rect of a bitmap source fills the view with
        /// equal magnification per pixel on both axes, with its top-left corner at the view's
        /// top-left. Does nothing for sources that are not bitmaps.
        /// </summary>
        public void ScaleToRectangle(Int32Rect rect, bool useAnimation)
        {
            if (!(this.Source is BitmapSource))
                return;

            // Bitmap pixels per layout unit on each axis; dividing a pixel length by these values
            // gives layout units.
            double Xpplus = (this.Source as BitmapSource).DpiX / DISPLAY_DPI;
            double Ypplus = (this.Source as BitmapSource).DpiY / DISPLAY_DPI;
            // The scale each axis would need on its own for the rectangle to fill the view.
            this._tmpPanelScaleX = view.ActualWidth / (rect.Width / Xpplus);
            this._tmpPanelScaleY = view.ActualHeight / (rect.Height / Ypplus);

            // Lowers the larger per-pixel magnification to match the smaller one, so the whole
            // rectangle fits. Example at 96 DPI: an 800 by 600 view and a 400 by 400 rect give 2
            // and 1.5, and X is lowered to 1.5.
            if (this._tmpPanelScaleX / Xpplus > this._tmpPanelScaleY / Ypplus)
                this._tmpPanelScaleX = this._tmpPanelScaleY * Xpplus / Ypplus;
            else
                this._tmpPanelScaleY = this._tmpPanelScaleX * Ypplus / Xpplus;

            // Moves the rect origin to the view origin; a rect at (100, 50) with scale 1.5 gives
            // -150 and -75.
            this._tmpPanelTranslateX = -rect.X * this._tmpPanelScaleX / Xpplus;
            this._tmpPanelTranslateY = -rect.Y * this._tmpPanelScaleY / Ypplus;


            if (useAnimation)
            {
                Duration dur = new Duration(TimeSpan.FromSeconds(this._animationTime));
                this._storyboard.Children.Add(doubleAnimation(this.PanelScaleX, this._tmpPanelScaleX, dur, "outerCanvasScale", ScaleTransform.ScaleXProperty));
                this._storyboard.Children.Add(doubleAnimation(this.PanelScaleY, this._tmpPanelScaleY, dur, "outerCanvasScale", ScaleTransform.ScaleYProperty));
                this._storyboard.Children.Add(doubleAnimation(this.PanelTranslateX, this._tmpPanelTranslateX, dur, "outerCanvasTranslate", TranslateTransform.XProperty));
                this._storyboard.Children.Add(doubleAnimation(this.PanelTranslateY, this._tmpPanelTranslateY, dur, "outerCanvasTranslate", TranslateTransform.YProperty));
                // With Stop, the animated values are dropped once the animation finishes, so
                // ScaleToRectangleCompleted must write the targets as local values or the panel
                // would snap back.
                this._storyboard.FillBehavior = FillBehavior.Stop;
                this._storyboard.Completed += new EventHandler(ScaleToRectangleCompleted);
                // Passing this control lets the target names outerCanvasScale and
                // outerCanvasTranslate resolve in its name scope.
                this._storyboard.Begin(this);
            }
            else
            {
                this.PanelScaleX = this._tmpPanelScaleX;
                this.PanelScaleY = this._tmpPanelScaleY;
                this.PanelTranslateX = this._tmpPanelTranslateX;
                this.PanelTranslateY = this._tmpPanelTranslateY;
            }
        }

        private void ScaleToRectangleCompleted(object sender, EventArgs e)
        {
            // Each target is written as a local value and any animation on that property is
            // removed, so the final values stay in place.
            this.PanelScaleX = _tmpPanelScaleX;
            this.outerCanvasScale.BeginAnimation(ScaleTransform.ScaleXProperty, null);
            this.PanelScaleY = _tmpPanelScaleY;
            this.outerCanvasScale.BeginAnimation(ScaleTransform.ScaleYProperty, null);
            this.PanelTranslateX = _tmpPanelTranslateX;
            this.outerCanvasTranslate.BeginAnimation(TranslateTransform.XProperty, null);
            this.PanelTranslateY = _tmpPanelTranslateY;
            this.outerCanvasTranslate.BeginAnimation(TranslateTransform.YProperty, null);
            this._storyboard.Children.Clear();
            // A new delegate for the same method and instance compares equal, so this removes the
            // handler added when the animation started.
            this._storyboard.Completed -= new EventHandler(ScaleToRectangleCompleted);
            // Raised by rectangle zoom and shift; the fade repeats forever and never reaches it.
            if (_AnimationCompleted != null) this._AnimationCompleted(this, e);
        }

        #endregion

        #region Shift image

        /// <summary>
        /// Adds ptShiftOffset to the current panel translation, with or without animation, using
        /// the same completion pattern as ScaleToRectangle.
        /// </summary>
        public void SetShift(Point ptShiftOffset, bool useAnimation)
        {
            // Because WPF_TO_PIX is 1.0, the offset is added as given, in panel translation units.
            this._tmpPanelTranslateX = this.PanelTranslateX + ptShiftOffset.X * WPF_TO_PIX;
            this._tmpPanelTranslateY = this.PanelTranslateY + ptShiftOffset.Y * WPF_TO_PIX;

            if (useAnimation)
            {
                Duration dur = new Duration(TimeSpan.FromSeconds(this._animationTime));
                this._storyboard.Children.Add(doubleAnimation(this.PanelTranslateX, this._tmpPanelTranslateX, dur, "outerCanvasTranslate", TranslateTransform.XProperty));
                this._storyboard.Children.Add(doubleAnimation(this.PanelTranslateY, this._tmpPanelTranslateY, dur, "outerCanvasTranslate", TranslateTransform.YProperty));
                this._storyboard.FillBehavior = FillBehavior.Stop;
                this._storyboard.Completed += new EventHandler(SetShiftCompleted);
                this._storyboard.Begin(this);
            }
            else
            {
                this.PanelTranslateX = this._tmpPanelTranslateX;
                this.PanelTranslateY = this._tmpPanelTranslateY;
            }
        }

        private void SetShiftCompleted(object sender, EventArgs e)
        {
            // Mirrors ScaleToRectangleCompleted for the two translate properties only.
            this.PanelTranslateX = _tmpPanelTranslateX;
            this.outerCanvasTranslate.BeginAnimation(TranslateTransform.XProperty, null);
            this.PanelTranslateY = _tmpPanelTranslateY;
            this.outerCanvasTranslate.BeginAnimation(TranslateTransform.YProperty, null);
            this._storyboard.Children.Clear();
            this._storyboard.Completed -= new EventHandler(SetShiftCompleted);
            if (_AnimationCompleted != null) this._AnimationCompleted(this, e);
        }

        #endregion

        #region Global instruments foreground versus background switch and shift

        public static readonly DependencyProperty ImageOpacityProperty
            = DependencyProperty.Register("ImageOpacity", typeof(Double), typeof(ImageView),
                new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnImageOpacityChanged))
                );

        public Double ImageOpacity
        {
            get { return (Double)GetValue(ImageOpacityProperty); }
            set
            {
                // Clamped to 0 through 1 and stored clamped, so a bound value of 1.5 comes back
                // through OnImageOpacityChanged as 1.0 and the next pass stops.
                Double newVal = Math.Min(Math.Max(value, 0.0), 1.0);
                // Opacity applies to the whole inner canvas, so the overlays fade along with the
                // image and the outer canvas background shows through.
                this.innerCanvas.Opacity = newVal;
                SetValue(ImageOpacityProperty, newVal);
            }
        }

        static private void OnImageOpacityChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            ((ImageView)obj).ImageOpacity = (Double)args.NewValue;
        }

        public void StartFadeForegroundImageVersusBackground()
        {
            // Fades from 1 to 0 over AnimationTime and back again, repeating until stopped, so
            // Completed never fires for it.
            DoubleAnimation dbGrv = new DoubleAnimation(1.0, 0.0, new Duration(TimeSpan.FromSeconds(this._animationTime)));
            dbGrv.AutoReverse = true;
            dbGrv.RepeatBehavior = RepeatBehavior.Forever;

            this._storyboard.Children.Add(dbGrv);
            // Targets the inner canvas object directly instead of by name.
            Storyboard.SetTarget(dbGrv, this.innerCanvas);

            // StackPanel.OpacityProperty is the UIElement opacity property, so it applies to the
            // canvas.
            Storyboard.SetTargetProperty(dbGrv, new PropertyPath(StackPanel.OpacityProperty));
            this._storyboard.FillBehavior = FillBehavior.Stop;
            // Begun as controllable so that StopFadeForegroundImageVersusBackground can stop it
            // through the same storyboard and containing control.
            this._storyboard.Begin(this, true);
        }

        public void StopFadeForegroundImageVersusBackground()
        {
            // Removes any animation on the inner canvas opacity before full opacity is restored,
            // so the local value shows.
            innerCanvas.BeginAnimation(StackPanel.OpacityProperty, null);
            this.ImageOpacity = 1.0;
            this._storyboard.Stop(this);
            // Clearing also drops any zoom or shift animations that were added to the shared
            // storyboard.
            this._storyboard.Children.Clear();
        }

        private System.Windows.Threading.DispatcherTimer _dispatcherTimer;
        public void StartBlinkForegroundImageVersusBackground()
        {
            // The interval is recomputed here so that a changed AnimationTime applies; each tick
            // flips the image between shown and hidden.
            this._dispatcherTimer.Interval = TimeSpan.FromSeconds(this._animationTime / this._animationSpeedUp);
            this._dispatcherTimer.Tick += new EventHandler(dispatcherTimerTick);
            this._dispatcherTimer.Start();
        }

        private void dispatcherTimerTick(object s, EventArgs e)
        {
            // An opacity above 0.5 counts as shown and switches to hidden; anything else switches
            // to fully shown.
            this.ImageOpacity = this.ImageOpacity > 0.5 ? 0.0 : 1.0;
        }

        public void StopBlinkForegroundImageVersusBackground()
        {
            this._dispatcherTimer.Stop();
            // Detaches the tick handler added at start and leaves the image fully opaque.
            this._dispatcherTimer.Tick -= new EventHandler(dispatcherTimerTick);
            this.ImageOpacity = 1.0;
        }

        /// <summary>
        /// Raised after a rectangle zoom or shift animation has written its final values.
        /// </summary>
        public event EventHandler _AnimationCompleted;

        #endregion

        #endregion

        #region Event handlers

        private void frameScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        #endregion

        #region ScrollViewer control 

        public void ShowScrollViewer()
        {
            // Stops resizing from refitting, and LeftTop with no direction flag falls to Fit's
            // default: unit scale at the top-left.
            this.AllowFitOnSizeChanged = false;
            this.Fit(FIT_MODE.LeftTop);
            this.frameScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            this.frameScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
        }

        public void HideScrollViewer()
        {
            // Resets the scroll position before hiding the bars; AllowFitOnSizeChanged stays false
            // until set again.
            this.frameScrollViewer.ScrollToLeftEnd();
            this.frameScrollViewer.ScrollToTop();
            this.frameScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            this.frameScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
        }

        #endregion
    }
}
