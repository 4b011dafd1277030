/*
 * A window that shows a status line and a progress bar. Two dependency properties drive it, and
 * their change callbacks copy each new value into the textBlockStatus and progressBar controls, so
 * bindings update the display too. ReportProgress sets both properties and clamps the percentage
 * to 0–100. An overload takes ProgressChangedEventArgs such as BackgroundWorker raises. Like any
 * WPF dependency object, the window must be updated on its UI thread.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace Gradient.Windows
{
    /// <summary>
    /// Interaction logic for ProgressWindow.xaml
    /// </summary>
    public partial class ProgressWindow : Window
    {
        public ProgressWindow()
        {
            this.InitializeComponent();
        }

        public string State
        {
            get { return (string)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        /// <summary>
        /// WPF calls the callback only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty StateProperty =
        DependencyProperty.Register("State", typeof(string), typeof(ProgressWindow),
          new FrameworkPropertyMetadata(String.Empty, new PropertyChangedCallback(OnStateChanged)));

        public int ProgressPercentage
        {
            get { return (int)GetValue(ProgressPercentageProperty); }
            set { SetValue(ProgressPercentageProperty, value); }
        }

        public static readonly DependencyProperty ProgressPercentageProperty =
        DependencyProperty.Register("ProgressPercentage", typeof(int), typeof(ProgressWindow),
          new PropertyMetadata(0, new PropertyChangedCallback(OnProgressPercentageChanged)));

        /// <summary>
        /// The callbacks are registered only on ProgressWindow, so obj is always this window type.
        /// </summary>
        static void OnStateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as ProgressWindow).textBlockStatus.Text = (string)args.NewValue;
        }


        static void OnProgressPercentageChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as ProgressWindow).progressBar.Value = (int)args.NewValue;
        }

        public void ReportProgress(int progressPercentage, string state)
        {
            this.State = state;
            // 150 becomes 100 and -5 becomes 0; setting ProgressPercentage directly skips this
            // clamp.
            this.ProgressPercentage = Math.Max(0, Math.Min(100, progressPercentage));
        }

        public void ReportProgress(ProgressChangedEventArgs args)
        {
            // A null UserState shows as empty status text; any other value shows through its
            // ToString().
            ReportProgress(args.ProgressPercentage, args.UserState == null ? String.Empty : args.UserState.ToString());
        }
    }
}
