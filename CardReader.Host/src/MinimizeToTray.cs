/*
 * Sends a WPF window to the system tray when it is minimized and restores it when the tray icon or
 * its balloon is clicked. Enable attaches handlers to the window's StateChanged, Closing and
 * Closed events. The tray icon is created lazily on the first state change, and a close request
 * from the normal state minimizes the window instead of closing it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Forms;

namespace CardReader.Host
{
    public static class MinimizeToTray
    {
        public static void Enable(Window window, BitmapImage icon)
        {
            // The instance is not stored anywhere; the window's event handlers keep it alive for
            // as long as the window lives.
            new MinimizeToTrayInstance(window, icon);
        }

        private class MinimizeToTrayInstance
        {
            private readonly Window window;
            private NotifyIcon notifyIcon;
            private bool balloonShown;
            private readonly BitmapImage icon;

            public MinimizeToTrayInstance(Window window, BitmapImage icon)
            {
                this.icon = icon;
                this.window = window;
                window.StateChanged += HandleStateChanged;
                window.Closing += HandleClosing;
                window.Closed += HandleClosed;
            }

            private void HandleStateChanged(object sender, EventArgs e)
            {
                // The tray icon is created only on the first state change, converting the WPF
                // image into a GDI icon handle.
                if (notifyIcon == null)
                {
                    notifyIcon = new NotifyIcon
                    {
                        Icon = System.Drawing.Icon.FromHandle(BitmapImage2Bitmap(icon).GetHicon())
                    };
                    notifyIcon.MouseClick += HandleNotifyIconOrBalloonClicked;
                    notifyIcon.BalloonTipClicked += HandleNotifyIconOrBalloonClicked;
                }

                notifyIcon.Text = window.Title;   
                var minimized = window.WindowState == WindowState.Minimized;

                // The taskbar button stays visible while the window is not minimized, and also
                // while minimized if the ShowInTaskbar setting is on.
                window.ShowInTaskbar = Properties.Settings.Default.ShowInTaskbar || !minimized;
                notifyIcon.Visible = minimized;
                
                if (minimized && !balloonShown)
                {
                    // The balloon appears only on the first minimize of this instance, with a
                    // requested timeout of 1000 ms.
                    notifyIcon.ShowBalloonTip(1000, null, window.Title, ToolTipIcon.None);
                    balloonShown = true;
                }
            }

            private System.Drawing.Bitmap BitmapImage2Bitmap(BitmapImage bitmapImage)
            {
                using (MemoryStream outStream = new MemoryStream())
                {
                    BitmapEncoder enc = new BmpBitmapEncoder();
                    enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                    enc.Save(outStream);
                    System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(outStream);

                    // The bitmap is copied so the result does not depend on the memory stream,
                    // which the using block disposes.
                    return new System.Drawing.Bitmap(bitmap);
                }
            }

            private void HandleNotifyIconOrBalloonClicked(object sender, EventArgs e)
            {
                window.WindowState = WindowState.Normal;
            }

            private void HandleClosing(object sender, CancelEventArgs e)
            {
                // Only a close from the normal state is turned into a minimize. Closing while
                // maximized or minimized goes ahead, and Closed then disposes the tray icon.
                if (window.WindowState == WindowState.Normal)
                {
                    e.Cancel = true;
                    window.WindowState = WindowState.Minimized;
                }
            }

            private void HandleClosed(object sender, EventArgs e)
            {
                notifyIcon?.Dispose();
            }
        }
    }
}
