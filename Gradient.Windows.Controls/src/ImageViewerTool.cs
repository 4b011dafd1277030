/*
 * Base class for image viewer tools. It holds bindable display name, enabled, visibility and item
 * cursor values, and provides empty Init and Terminate hooks that subclasses override to attach to
 * a viewer and its workspace and then detach again. Hotkeys come from HotkeysOverride when it is
 * set, and otherwise from the subclass defaults. Their KeyText values are joined into a
 * comma-separated label that is built once and then reused.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Gradient.Windows.Controls
{
    public class ImageViewerTool : DependencyObject
    {
        public static readonly DependencyProperty DisplayNameProperty = DependencyProperty.Register(
            "DisplayName",
            typeof(string),
            typeof(ImageViewerTool),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(
            "IsEnabled",
            typeof(bool),
            typeof(ImageViewerTool),
            new UIPropertyMetadata(true));

        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register(
            "Visibility",
            typeof(Visibility),
            typeof(ImageViewerTool),
            new UIPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty ImageViewerItemCursorProperty = DependencyProperty.Register(
            "ImageViewerItemCursor",
            typeof(Cursor),
            typeof(ImageViewerTool),
            new UIPropertyMetadata(null));

        /// <summary>
        /// The base does nothing here; subclasses attach handlers in Init and undo them in
        /// Terminate, so callers should pair the two calls.
        /// </summary>
        public virtual void Init(ImageViewer viewer, UIElement workspace)
        {
        }

        public virtual void Terminate()
        {
        }

        public virtual bool SupportsSelection
        {
            get { return false; }
        }

        /// <summary>
        /// Returning null means no hotkeys; HasHotkeys treats null and an empty sequence alike.
        /// </summary>
        protected virtual IEnumerable<HotkeyGroup> ProvideDefaultHotkeys()
        {
            return null;
        }

        /// <summary>
        /// Any non-null value replaces the defaults entirely, so an empty override gives HasHotkeys
        /// false instead of falling back to ProvideDefaultHotkeys.
        /// </summary>
        public IEnumerable<HotkeyGroup> HotkeysOverride { get; set; }

        public IEnumerable<HotkeyGroup> GetHotkeyGroups()
        {
            if (this.HotkeysOverride != null)
            {
                return this.HotkeysOverride;
            }
            return ProvideDefaultHotkeys();
        }

        public bool HasHotkeys
        {
            // GetHotkeyGroups is evaluated twice here, so without an override
            // ProvideDefaultHotkeys can run twice and build two separate sequences.
            get { return GetHotkeyGroups() != null && GetHotkeyGroups().Count() > 0; }
        }

        public string HotkeyText
        {
            get
            {
                if (!HasHotkeys)
                {
                    return string.Empty;
                }

                // The joined text is cached in hotkeyText and rebuilt only while it is null or
                // empty, so a later change to HotkeysOverride does not alter a label that has
                // already been built.
                if (string.IsNullOrEmpty(hotkeyText))
                {
                    IEnumerable<HotkeyGroup> groups = GetHotkeyGroups();
                    // For example, groups whose KeyText values are "A" and "B" give "A, B".
                    hotkeyText = string.Join(", ", groups.Select(group => group.KeyText));
                }

                return hotkeyText;
            }
        }

        private string hotkeyText;

        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public Cursor ImageViewerItemCursor
        {
            get { return (Cursor)GetValue(ImageViewerItemCursorProperty); }
            set { SetValue(ImageViewerItemCursorProperty, value); }
        }
    }
}
