/*
 * Lets the user drag out a rectangle over an image viewer's workspace and reports the drag to
 * subclasses. Init hooks mouse down, move and up on either the workspace or the viewer's
 * WorkspaceParent, chosen by DragSource. A left press captures the mouse, sets IsDragging, which
 * shows the overlay adorner, and records StartPosition; each move with a changed window-relative
 * position rebuilds CurrentRect from StartPosition to the pointer and raises OnDragDelta; the
 * release ends capture, hides the overlay, optionally clips the rectangle, raises OnDragCompleted
 * and resets CurrentRect. Positions are kept in workspace coordinates, and Terminate undoes Init.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Gradient.Windows.Controls;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace Gradient.Windows.Controls
{
    /// <summary>
    /// Chooses which element receives the mouse events. Parent is 0, so a new tool whose DragSource
    /// was never set uses the viewer's WorkspaceParent.
    /// </summary>
    public enum DragSource
    {
        Self = 1,
        Parent = 0,
    }
    /// <summary>
    /// 拖拽矩形选择工具
    /// </summary>
    public class DragRectTool : ImageViewerTool
    {
        /// <summary>
        /// When true, the release clips CurrentRect to the workspace's actual size before
        /// OnDragCompleted runs.
        /// </summary>
        public static readonly DependencyProperty MoveRectToImageProperty = DependencyProperty.Register("MoveRectToImage",
          typeof(bool), typeof(DragRectTool), new UIPropertyMetadata(true));
        /// <summary>
        /// When true, moves whose point lies outside the workspace are ignored, so the rectangle
        /// keeps its last inside position.
        /// </summary>
        public static readonly DependencyProperty LimitToWorkspaceProperty = DependencyProperty.Register("LimitToWorkspace",
          typeof(bool), typeof(DragRectTool), new UIPropertyMetadata(false));
        /// <summary>
        /// Press point in workspace coordinates; one corner of CurrentRect during the drag and the
        /// origin of the DragDelta offsets.
        /// </summary>
        public static readonly DependencyProperty StartPositionProperty = DependencyProperty.Register("StartPosition",
          typeof(Point), typeof(DragRectTool), new UIPropertyMetadata(default(Point)));
        /// <summary>
        /// Last pointer position in workspace coordinates; set at press and on moves unless
        /// UpdateCurrentPosition is false.
        /// </summary>
        public static readonly DependencyProperty CurrentPositionProperty = DependencyProperty.Register("CurrentPosition",
          typeof(Point), typeof(DragRectTool), new UIPropertyMetadata(default(Point)));
        /// <summary>
        /// 用在拖拽绘制标注时，设置false，这样可以不用更新当前坐标，为正确的设置标注位置作铺垫
        /// </summary>
        public static readonly DependencyProperty UpdateCurrentPositionProperty = DependencyProperty.Register("UpdateCurrentPosition",
          typeof(bool), typeof(DragRectTool), new UIPropertyMetadata(true));
        /// <summary>
        /// 是否允许显示拖拽框
        /// </summary>
        public static readonly DependencyProperty IsSelectionFrameEnabledProperty = DependencyProperty.Register("IsSelectionFrameEnabled",
          typeof(bool), typeof(DragRectTool), new UIPropertyMetadata(true));
        /// <summary>
        /// 拖拽标识
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging",
          typeof(bool), typeof(DragRectTool), new UIPropertyMetadata(false, OnIsDraggingChanged));

        /// <summary>
        /// Rectangle spanned by StartPosition and the pointer, always with non-negative size; reset
        /// to a zero-size rect at the origin after each drag completes.
        /// </summary>
        public static readonly DependencyProperty CurrentRectProperty = DependencyProperty.Register("CurrentRect",
          typeof(Rect), typeof(DragRectTool), new UIPropertyMetadata(default(Rect), OnCurrentRectChanged));

        /// <summary>
        /// Needed by GetDragSource in Parent mode and by the base OnDragDelta; Terminate reads it
        /// before clearing it.
        /// </summary>
        public static readonly DependencyProperty ImageViewerProperty = DependencyProperty.Register("ImageViewer",
          typeof(ImageViewer), typeof(DragRectTool), new UIPropertyMetadata(null, OnImageViewerChanged));

        /// <summary>
        /// Overlay on the workspace's adorner layer, created on the first press and removed by
        /// OnUnloaded.
        /// </summary>
        private DragRectToolAdorner adorner;

        /// <summary>
        /// Element whose coordinates all positions use and whose adorner layer holds the overlay,
        /// whatever DragSource is.
        /// </summary>
        private UIElement workspace;

        /// <summary>
        /// Also passed to DragCompletedEventArgs at release, so the completion values are
        /// window-relative rather than workspace-relative.
        /// </summary>
        private Point currentThumbPoint;//当前拖拽点，屏幕窗体坐标
       
        public DragRectTool()
        {
        }

        /// <summary>
        /// Must not change between Init and Terminate, since Terminate computes the drag source
        /// again to unhook the handlers and would otherwise unhook a different element.
        /// </summary>
        public DragSource DragSource
        {
            get;
            set;
        }
        /// <summary>
        /// ImageViewer is set first because GetDragSource reads WorkspaceParent from it in Parent
        /// mode. Init does not create the overlay; the first press does.
        /// </summary>
        public override void Init(ImageViewer viewer, UIElement workspace)
        {
            ImageViewer = viewer;
            this.workspace = workspace;
            viewer.Unloaded += OnUnloaded;
            var dragSource = this.GetDragSource();
            dragSource.MouseDown += OnWorkspaceMouseDown;
            dragSource.MouseMove += OnWorkspaceMouseMove;
            dragSource.MouseUp += OnWorkspaceMouseUp;
            //初始化事件处理
            OnInit(viewer, workspace);
        }
        /// <summary>
        /// The drag source is computed while ImageViewer is still set, and OnUnloaded runs before
        /// the workspace is cleared so the overlay's adorner layer can still be found.
        /// </summary>
        public override void Terminate()
        {
            FrameworkElement dragSource = this.GetDragSource();
            if (dragSource != null)
            {
                dragSource.MouseDown -= OnWorkspaceMouseDown;
                dragSource.MouseMove -= OnWorkspaceMouseMove;
                dragSource.MouseUp -= OnWorkspaceMouseUp;
            }
            //退出事件处理
            OnTerminate();
            if (this.ImageViewer != null)
            {
                this.ImageViewer.Unloaded -= OnUnloaded;
            }
            // The overlay leaves the layer with the tool.
            OnUnloaded(this, null);
            workspace = null;
            this.ImageViewer = null;
        }

        #region Protected Methods

        /// <summary>
        /// Called after the handlers are unhooked, while ImageViewer and the workspace are still
        /// set.
        /// </summary>
        protected virtual void OnTerminate()
        {
        }

        /// <summary>
        /// Called last in Init, after the handlers are attached.
        /// </summary>
        protected virtual void OnInit(ImageViewer viewer, UIElement workspace)
        {
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// 开始拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkspaceMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is the element the handler was attached to, that is, the drag source.
            UIElement dragSource = sender as UIElement;
            if (e.Handled || !this.IsSelectionFrameEnabled) return;
            // MouseDown is raised for every button, so only a press with the left button held
            // starts a drag.
            if (e.LeftButton != MouseButtonState.Pressed) return;
            // Capture keeps move and up events coming to the drag source even when the pointer
            // leaves it, so a drag can end outside.
            dragSource.CaptureMouse();
            // The overlay appears through the IsDragging change callback.
            this.IsDragging = true;
            this.StartPosition = this.CorrectDragPoint(e.GetPosition(dragSource), dragSource);
            this.CurrentPosition = this.StartPosition;
            currentThumbPoint = e.GetPosition(GetScreenWindow());
            // A zero-size rectangle at the press point replaces whatever CurrentRect held, so the
            // overlay starts there.
            this.OnSetCurrentRect(this.StartPosition, this.StartPosition);
            OnDragStarted(new DragStartedEventArgs(this.StartPosition.X, this.StartPosition.Y));
        }
        /// <summary>
        /// 拖拽结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkspaceMouseUp(object sender, MouseButtonEventArgs e)
        {
            UIElement dragSource = sender as UIElement;
            if (e.Handled || !this.IsSelectionFrameEnabled) return;
            // Only a release on the element that captured at press time, during an active drag,
            // ends it; a stray release is ignored.
            if (!dragSource.IsMouseCaptured || !this.IsDragging) return;
            dragSource.ReleaseMouseCapture();
            this.IsDragging = false;
            FrameworkElement workspace = this.workspace as FrameworkElement;
            if (MoveRectToImage)
            {
                // Clips to the workspace's ActualWidth and ActualHeight; CorrectRect shows a
                // worked example.
                Rect rect = this.CorrectRect(this.CurrentRect, workspace.ActualWidth, workspace.ActualHeight);
                this.OnSetCurrentRect(rect.TopLeft, rect.BottomRight);
            }
            // CurrentRect still holds the final rectangle here; overrides must read it now,
            // because the next step resets it.
            OnDragCompleted(new DragCompletedEventArgs(currentThumbPoint.X, currentThumbPoint.Y, false));
            // Default points give a zero-size rect at the origin.
            this.OnSetCurrentRect(default(Point), default(Point));
        }
        /// <summary>
        /// 拖拽事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkspaceMouseMove(object sender, MouseEventArgs e)
        {
            UIElement dragSource = sender as UIElement;
            // With IsSelectionFrameEnabled false, press, move and release are all ignored, so no
            // drag starts or progresses.
            if (e.Handled || !this.IsSelectionFrameEnabled) return;
            if (e.LeftButton != MouseButtonState.Pressed)
                return;
            if (!dragSource.IsMouseCaptured || !this.IsDragging) return;
            Point point = e.GetPosition(dragSource);
            // Converted into workspace coordinates so the bounds test and the rectangle use the
            // same space.
            point = CorrectDragPoint(point, dragSource);
            // The bounds come from the workspace's actual size, in whose coordinates the corrected
            // point is.
            bool isOutsideOfWorkspace = point.X < 0 || point.Y < 0 || point.X > (this.workspace as FrameworkElement).ActualWidth || point.Y > (this.workspace as FrameworkElement).ActualHeight;
            // With LimitToWorkspace the whole move is skipped, CurrentPosition included, so the
            // rectangle stays at the last point inside.
            if (this.LimitToWorkspace & isOutsideOfWorkspace) return;
            if (this.UpdateCurrentPosition)
            {
                // CurrentPosition updates even when the window position check below skips the
                // rectangle update.
                this.CurrentPosition = point;
            }
            Point screenPoint = e.GetPosition(GetScreenWindow());
            if (screenPoint != currentThumbPoint)
            {
                currentThumbPoint = screenPoint;
                // Example: start (10, 20) and point (50, 5) give a rect at (10, 5) sized 40 x 15
                // and a delta of (40, -15).
                this.OnSetCurrentRect(this.StartPosition, point);
                OnDragDelta(new DragDeltaEventArgs(point.X - this.StartPosition.X, point.Y - this.StartPosition.Y));
            }
        }
        /// <summary>
        /// Starting from a zero-size rect at pt1 and uniting pt2 gives the box spanning both points
        /// with non-negative width and height whatever the drag direction. Overrides decide what
        /// CurrentRect becomes at press, on moves, after clipping and at the reset after
        /// completion.
        /// </summary>
        protected virtual void OnSetCurrentRect(Point pt1, Point pt2)
        {
            Rect rect = new Rect(pt1, pt1);
            rect.Union(pt2);
            CurrentRect = rect;
        }
        /// <summary>
        /// 获取屏幕窗体，以便获取整个的鼠标信息
        /// </summary>
        /// <returns></returns>
        private UIElement GetScreenWindow()
        {
            // Falls back to the workspace when there is no application or main window.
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
            // The base scrolls the viewer on each reported move; overrides that skip base lose
            // this.
            this.ImageViewer.AutoScroll();
        }
        protected virtual void OnDragCompleted(DragCompletedEventArgs e)
        {

        }
        private Point CorrectDragPoint(Point point, UIElement dragSource)
        {
            // In Self mode the source is the workspace, so its positions are already workspace
            // coordinates; in Parent mode they are translated from the parent into the workspace.
            if (this.DragSource == DragSource.Self)
            {
                return point;
            }
            return dragSource.TranslatePoint(point, this.workspace);
        }
        /// <summary>
        /// 矩形区域修正，以适应图象的区域大小
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="maxWidth"></param>
        /// <param name="maxHeight"></param>
        /// <returns></returns>
        private Rect CorrectRect(Rect rect, double maxWidth, double maxHeight)
        {
            // Clips the rectangle to 0..maxWidth by 0..maxHeight, shrinking its size rather than
            // moving it. Example with a 100 x 50 limit: (-10, 5) sized 30 x 100 becomes (0, 5)
            // sized 20 x 45. Math.Max keeps sizes at zero or more, because a Rect rejects negative
            // widths; a rectangle wholly beyond the right edge ends with zero width but keeps its
            // X.
            Rect newRect = new Rect(rect.X, rect.Y, rect.Width, rect.Height);
            if (newRect.X < 0)
            {
                double offset = Math.Abs(newRect.X);
                newRect.X = 0;
                newRect.Width = Math.Max(newRect.Width - offset, 0);
            }
            if (newRect.Y < 0)
            {
                double offset = Math.Abs(newRect.Y);
                newRect.Y = 0;
                newRect.Height = Math.Max(newRect.Height - offset, 0);
            }
            if (newRect.X + newRect.Width > maxWidth)
            {
                newRect.Width = Math.Max(maxWidth - newRect.X, 0);
            }
            if (newRect.Y + newRect.Height > maxHeight)
            {
                newRect.Height = Math.Max(maxHeight - newRect.Y, 0);
            }
            return newRect;
        }
        /// <summary>
        /// 获取拖拽目标
        /// </summary>
        /// <returns></returns>
        protected FrameworkElement GetDragSource()
        {
            // Parent mode needs ImageViewer to be set; the result is null if the chosen element is
            // not a FrameworkElement.
            return (this.DragSource == DragSource.Self ? this.workspace : this.ImageViewer.WorkspaceParent) as FrameworkElement;
        }

        /// <summary>
        /// 隐藏选择矩形
        /// </summary>
        private void HideAdorner()
        {
            if (this.adorner != null)
            {
                // Hiding keeps the adorner in the layer for reuse by the next press.
                adorner.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// 获取所选择的对象（矩形）
        /// </summary>
        /// <returns></returns>
        protected virtual FrameworkElement GetChromeElement()
        {
            // Overridable overlay content, created once for each new adorner.
            return new DragRectToolChrome();
        }

        /// <summary>
        /// 显示选择矩形
        /// </summary>
        private void ShowAdorner()
        {
            // Built on first show and reused; if the workspace has no adorner layer yet, nothing
            // is created and the next show retries.
            if (this.adorner == null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(workspace);
                if (layer != null)
                {
                    FrameworkElement element = this.GetChromeElement();
                    this.adorner = new DragRectToolAdorner(this.workspace, this, element);
                    layer.Add(adorner);
                    this.adorner.Visibility = this.IsDragging ? Visibility.Visible : Visibility.Hidden;
                }
            }
            else
            {
                this.adorner.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// Removes and forgets the overlay; runs on viewer Unloaded and from Terminate with null
        /// args, and does nothing when none exists.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (this.adorner != null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(workspace);
                if (layer != null)
                {
                    layer.Remove(this.adorner);
                }
                this.adorner = null;
            }
        }

        #endregion

        #region Public Properties 
        /// <summary>
        /// 当拖拽完成后是否，是否将当前标注放在表格内
        /// 主要用在一些不能超出表格的标注，例如测量
        /// </summary>
        public bool MoveRectToImage
        {
            get { return (bool)GetValue(MoveRectToImageProperty); }
            set { SetValue(MoveRectToImageProperty, value); }
        }
        /// <summary>
        /// 限制当前量出使用。用在测量工具不能超出表格
        /// </summary>
        public bool LimitToWorkspace
        {
            get { return (bool)GetValue(LimitToWorkspaceProperty); }
            set { SetValue(LimitToWorkspaceProperty, value); }
        }
        /// <summary>
        /// 开始点
        /// </summary>
        public Point StartPosition
        {
            get { return (Point)GetValue(StartPositionProperty); }
            set { SetValue(StartPositionProperty, value); }
        }
        /// <summary>
        /// 当前位置
        /// </summary>
        public Point CurrentPosition
        {
            get { return (Point)GetValue(CurrentPositionProperty); }
            set { SetValue(CurrentPositionProperty, value); }
        }
        /// <summary>
        /// 用在拖拽绘制标注时，设置false，这样可以不用更新当前坐标，为正确的设置标注位置作铺垫
        /// </summary>
        public bool UpdateCurrentPosition
        {
            get { return (bool)GetValue(UpdateCurrentPositionProperty); }
            set { SetValue(UpdateCurrentPositionProperty, value); }
        }
        public bool IsSelectionFrameEnabled
        {
            get { return (bool)GetValue(IsSelectionFrameEnabledProperty); }
            set { SetValue(IsSelectionFrameEnabledProperty, value); }
        }
        /// <summary>
        /// 拖拽标识
        /// </summary>
        public bool IsDragging
        {
            get { return (bool)GetValue(IsDraggingProperty); }
            set { SetValue(IsDraggingProperty, value); }
        }
        /// <summary>
        /// 拖拽状态变化后，通知子类
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="oldValue"></param>
        protected virtual void OnIsDraggingChanged(bool newValue, bool oldValue)
        {
            // Overrides must call base to keep the overlay in step with IsDragging.
            if (newValue)
            {
                this.ShowAdorner();
            }
            else
            {
                this.HideAdorner();
            }
        }
        /// <summary>
        /// 通知依赖属性改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnIsDraggingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Static callback forwarding typed values to the virtual method; WPF runs it only when
            // the value changes.
            DragRectTool tool = sender as DragRectTool;
            if (tool != null)
            {
                tool.OnIsDraggingChanged((bool)e.NewValue, (bool)e.OldValue);
            }

        }
        /// <summary>
        /// 当前拖拽区域
        /// </summary>
        public Rect CurrentRect
        {
            get { return (Rect)GetValue(CurrentRectProperty); }
            set { SetValue(CurrentRectProperty, value); }
        }
        /// <summary>
        /// 拖拽区域变化后，通知子类
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="oldValue"></param>
        protected virtual void OnCurrentRectChanged(Rect newValue, Rect oldValue)
        {
        }
        /// <summary>
        /// 通知依赖属性改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnCurrentRectChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DragRectTool tool = sender as DragRectTool;
            if (tool != null)
            {
                tool.OnCurrentRectChanged((Rect)e.NewValue, (Rect)e.OldValue);
            }

        }


        /// <summary>
        /// 当前查看器
        /// </summary>
        public ImageViewer ImageViewer
        {
            get { return (ImageViewer)GetValue(ImageViewerProperty); }
            set { SetValue(ImageViewerProperty, value); }
        }
        /// <summary>
        /// 当前查看器变化时，通知子类
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="oldValue"></param>
        protected virtual void OnImageViewerChanged(ImageViewer newValue, ImageViewer oldValue)
        {
        }
        /// <summary>
        /// 通知依赖属性改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnImageViewerChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DragRectTool tool = sender as DragRectTool;
            if (tool != null)
            {
                tool.OnImageViewerChanged((ImageViewer)e.NewValue, (ImageViewer)e.OldValue);
            }

        }

        #endregion
    }
}
