/*
 * Shows a fixed-size rectangle centred on the mouse pointer over an image viewer's workspace, for
 * subclasses that supply the size and react to drags. Init stores the viewer and workspace, hooks
 * the workspace mouse events and sets IsDragging, whose change callback creates or shows the
 * overlay adorner; mouse enter and leave toggle IsDragging and so show or hide it. Each mouse move
 * that changes the window-relative pointer position recomputes CurrentRect through SetRect and
 * raises OnDragDelta, and a left button release inside the workspace raises OnDragCompleted.
 * Terminate unhooks everything, removes the overlay and clears the viewer and workspace, so Init
 * must run again before reuse.
 */
using System.Windows;
using System.Windows.Input;
using Gradient.Windows.Controls;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Documents;

namespace Gradient.Windows.Controls
{
    /// <summary>
    /// 拖拽固定大小矩形选择工具
    /// </summary>
    public class DragFixedRectTool : ImageViewerTool
    {
        /// <summary>
        /// True from Init and while the pointer is inside the workspace, false after it leaves or
        /// after Terminate; its change callback is what shows or hides the overlay. WPF runs the
        /// callback only when the value actually changes, so setting true twice shows the overlay
        /// once.
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging",
          typeof(bool), typeof(DragFixedRectTool), new UIPropertyMetadata(false, OnIsDraggingChanged));

        /// <summary>
        /// Rectangle in workspace coordinates centred on the last pointer position; it starts as a
        /// zero-size rect at the origin and becomes Rect.Empty whenever GetRectSize returns
        /// Size.Empty.
        /// </summary>
        public static readonly DependencyProperty CurrentRectProperty = DependencyProperty.Register("CurrentRect",
          typeof(Rect), typeof(DragFixedRectTool), new UIPropertyMetadata(default(Rect), OnCurrentRectChanged));

        /// <summary>
        /// Viewer passed to Init; SetRect, OnDragDelta and Terminate read it, so it has to stay set
        /// between Init and Terminate.
        /// </summary>
        public static readonly DependencyProperty ImageViewerProperty = DependencyProperty.Register("ImageViewer",
          typeof(ImageViewer), typeof(DragFixedRectTool), new UIPropertyMetadata(null, OnImageViewerChanged));

        /// <summary>
        /// Overlay created lazily by ShowAdorner on the workspace's adorner layer and dropped by
        /// OnUnloaded; null means no overlay is in the layer.
        /// </summary>
        private DragRectToolAdorner adorner;
        /// <summary>
        /// The target of the mouse hooks, the reference element for pointer positions and the
        /// element whose adorner layer holds the overlay.
        /// </summary>
        private FrameworkElement workspace;
        private Point originThumbPoint;
        /// <summary>
        /// Last pointer position relative to the element from GetScreenWindow, used to skip move
        /// events that do not change it.
        /// </summary>
        private Point currentThumbPoint;

        #region Public Methods

        public override void Init(ImageViewer viewer, UIElement workspace)
        {
            ImageViewer = viewer;
            this.workspace = workspace as FrameworkElement;
            // Unloading the viewer removes the overlay through OnUnloaded.
            viewer.Unloaded += OnUnloaded;

            // The workspace field is assigned above before this, because the change to true runs
            // ShowAdorner, which looks up the adorner layer of that field.
            this.IsDragging = true;

            workspace.MouseMove += OnWorkspaceMouseMove;
            workspace.MouseLeftButtonUp += OnWorkspaceMouseUp;
            workspace.MouseLeftButtonDown += OnWorkspaceMouseDown;
            workspace.MouseLeave += OnWorkspaceMouseLeave;
            workspace.MouseEnter += OnWorkspaceMouseEnter;
            //初始化事件处理
            OnInit(viewer, workspace);
        }
        /// <summary>
        /// Steps run in this order so that OnTerminate still sees the viewer and workspace, and so
        /// that OnUnloaded can still find the workspace's adorner layer before the field is
        /// cleared.
        /// </summary>
        public override void Terminate()
        {
            if (this.workspace != null)
            {
                workspace.MouseMove -= OnWorkspaceMouseMove;
                workspace.MouseLeftButtonUp -= OnWorkspaceMouseUp;
                workspace.MouseLeftButtonDown -= OnWorkspaceMouseDown;
                workspace.MouseLeave -= OnWorkspaceMouseLeave;
                workspace.MouseEnter -= OnWorkspaceMouseEnter;
            }
            //退出事件处理
            OnTerminate();
            if (this.ImageViewer != null)
            {
                this.ImageViewer.Unloaded -= OnUnloaded;
            }
            // The overlay leaves the layer with the tool; the next Init makes a new one.
            OnUnloaded(this, null);
            // Cleared only after OnUnloaded has used the workspace to find its adorner layer.
            workspace = null;
            this.ImageViewer = null;
            // The adorner is already null here, so the HideAdorner this triggers does nothing; it
            // only resets the flag before a later Init.
            this.IsDragging = false;

        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Hook for subclasses, called after the mouse handlers are removed but while ImageViewer
        /// and the workspace are still set.
        /// </summary>
        protected virtual void OnTerminate()
        {
        }

        /// <summary>
        /// Hook for subclasses, called last in Init, after IsDragging is set and the mouse handlers
        /// are attached.
        /// </summary>
        protected virtual void OnInit(ImageViewer viewer, UIElement workspace)
        {
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// 鼠标进入时事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkspaceMouseEnter(object sender, MouseEventArgs e)
        {
            // Re-entering the workspace shows the overlay again.
            this.IsDragging = true;
        }
        /// <summary>
        /// 鼠标离开时事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkspaceMouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving hides the overlay and also makes OnWorkspaceMouseUp ignore a release until
            // the pointer comes back.
            this.IsDragging = false;
        }
        /// <summary>
        /// 鼠标松开时事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkspaceMouseUp(object sender, MouseButtonEventArgs e)
        {
            // A release is reported only while the pointer is inside the workspace and no earlier
            // handler has marked the event handled; the button event args go to OnDragCompleted
            // unchanged.
            if (e.Handled || !this.IsDragging) return;
            OnDragCompleted(e);
        }
        /// <summary>
        /// 鼠标按下时，直接拖拽模式下的事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkspaceMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marks each left press handled, so ordinary handlers further along the routed event's
            // route do not receive it; no drag state changes here.
            e.Handled = true;
        }
        /// <summary>
        /// 拖拽事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkspaceMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Handled) return;
            Point point = e.GetPosition(this.workspace);
            // Window-relative positions are compared instead of workspace ones, so a move whose
            // window position equals the last one is skipped even if the workspace-relative point
            // differs, for example after the workspace scrolled under a still pointer.
            Point screenPoint = e.GetPosition(GetScreenWindow());
            if (screenPoint != currentThumbPoint)
            {
                this.currentThumbPoint = screenPoint;
                this.SetRect(point);
                // Offsets are the workspace-relative point minus originThumbPoint; the base
                // OnDragDelta scrolls the viewer.
                OnDragDelta (new DragDeltaEventArgs (point.X - originThumbPoint.X, point.Y - originThumbPoint.Y));
            }
        }
       
        /// <summary>
        /// 设置选择矩形
        /// </summary>
        /// <param name="position"></param>
        private void SetRect(Point position)
        {
            // GetRectSize gives a size that is passed through the viewer's CoordinateTransformer,
            // width and height separately, and the rectangle is then centred on the pointer.
            // Example: a converted size of 40 x 20 with the pointer at (100, 50) gives a rect at
            // (80, 40) sized 40 x 20.
            Size size = this.GetRectSize();
            // Size.Empty, the base result, clears the rectangle to Rect.Empty and returns before
            // the viewer is used.
            if (size == Size.Empty)
            {
                CurrentRect = Rect.Empty;
                return;
            }
            size = new Size(this.ImageViewer.CoordinateTransformer.Transform(this.ImageViewer, size.Width), this.ImageViewer.CoordinateTransformer.Transform(this.ImageViewer, size.Height));
            var newRect = new Rect(position.X - size.Width / 2, position.Y - size.Height / 2, size.Width, size.Height);
            CurrentRect = newRect;
        }
        /// <summary>
        /// 获取屏幕窗体，以便获取整个的鼠标信息
        /// </summary>
        /// <returns></returns>
        private UIElement GetScreenWindow()
        {
            // Positions relative to the main window let move detection cover the whole window;
            // without an application or main window the workspace is used instead.
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                return Application.Current.MainWindow;
            }
            return this.workspace;
        }
        /// <summary>
        /// 拖拽开始回调
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDragStarted(DragStartedEventArgs e)
        {
        }
        /// <summary>
        /// 拖拽过程回调
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDragDelta(DragDeltaEventArgs e)
        {
            // Scrolls the viewer on every reported move; an override that does not call base loses
            // this.
            this.ImageViewer.AutoScroll();
        }
        /// <summary>
        /// 拖拽完成回调
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDragCompleted(RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 拖拽区域大小
        /// </summary>
        /// <returns></returns>
        protected virtual Size GetRectSize()
        {
            // Size.Empty means no rectangle; subclasses return the size to track.
            return Size.Empty;
        }

        /// <summary>
        /// 隐藏选择矩形
        /// </summary>
        private void HideAdorner()
        {
            // Hiding keeps the adorner in the layer so ShowAdorner can reuse it.
            if (this.adorner != null)
            {
                adorner.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// 获取所选择的对象（矩形）
        /// </summary>
        /// <returns></returns>
        protected virtual FrameworkElement GetChromeElement()
        {
            // Overridable so a subclass can supply its own overlay content; it is called once for
            // each new adorner.
            return new DragRectToolChrome();
        }

        /// <summary>
        /// 显示选择矩形
        /// </summary>
        private void ShowAdorner()
        {
            // The adorner is built on first show and reused afterwards. If the workspace has no
            // adorner layer yet, nothing is created and the next show tries again.
            if (this.adorner == null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(workspace);
                if (layer != null)
                {
                    FrameworkElement element = this.GetChromeElement();
                    this.adorner = new DragRectToolAdorner(this.workspace, this, element);
                    // Not hit-testable, so the overlay that follows the pointer does not take
                    // mouse input away from the workspace beneath it.
                    this.adorner.IsHitTestVisible = false;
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
        /// Removes the overlay from the workspace's adorner layer and forgets it, so a later show
        /// builds a new one; runs on viewer Unloaded and from Terminate with null args, and does
        /// nothing when no overlay exists.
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
        /// 是否能够拖拽
        /// </summary>
        public bool IsDragging
        {
            get { return (bool)GetValue(IsDraggingProperty); }
            set { SetValue(IsDraggingProperty, value); }
        }
        /// <summary>
        /// 能够拖拽变化时，通知子类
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
            // Static WPF callback that forwards the typed new and old values to the virtual
            // method; the CurrentRect and ImageViewer callbacks below work the same way.
            DragFixedRectTool tool = sender as DragFixedRectTool;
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
            DragFixedRectTool tool = sender as DragFixedRectTool;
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
            DragFixedRectTool tool = sender as DragFixedRectTool;
            if (tool != null)
            {
                tool.OnImageViewerChanged((ImageViewer)e.NewValue, (ImageViewer)e.OldValue);
            }

        }

        #endregion
    }
}
