/*
 * Filters a data grid column's values by text. The template's text box supplies the filter text,
 * and the selected operation decides how each value's string is compared; every change raises the
 * base class's filter-changed notification. Text edits rebuild the regular expression, flag
 * invalid patterns through IsFilterValid and are mirrored into DefaultValue. DefaultValue and
 * DefaultOperation changes flow back into the text box and the selection, and PassesFilter is then
 * asked for each value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Gradient.Windows.Controls
{
    public class TextFilterHeader : DataGridFilterHeader
    {
        public static readonly DependencyProperty OperationsProperty =
            DependencyProperty.Register("Operations", typeof(IEnumerable<string>), typeof(TextFilterHeader), new UIPropertyMetadata(null));

        public IEnumerable<string> Operations
        {
            get { return (IEnumerable<string>)GetValue(OperationsProperty); }
            set { SetValue(OperationsProperty, value); }
        }

        public static readonly DependencyProperty SelectedOperationProperty =
            DependencyProperty.Register("SelectedOperation", typeof(string), typeof(TextFilterHeader), new UIPropertyMetadata(null, OnSelectedOperationChanged));

        public string SelectedOperation
        {
            get { return (string)GetValue(SelectedOperationProperty); }
            set { SetValue(SelectedOperationProperty, value); }
        }

        /// <summary>
        /// Clearing the selection to null does not refilter.
        /// </summary>
        protected virtual void OnSelectedOperationChanged(string newValue, string oldValue)
        {
            if (newValue != null)
                RaiseFilterChanged();
        }

        private static void OnSelectedOperationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TextFilterHeader header = sender as TextFilterHeader;
            if (header != null)
                header.OnSelectedOperationChanged((string)e.NewValue, (string)e.OldValue);
        }

        private string filter;
        /// <summary>
        /// Set only when the text is non-empty and parses as a pattern; otherwise null.
        /// </summary>
        private Regex regex;
        private TextBox textBox;

        public static readonly DependencyProperty IsFilterValidProperty =
            DependencyProperty.Register("IsFilterValid", typeof(bool), typeof(TextFilterHeader), new PropertyMetadata(true));

        public bool IsFilterValid
        {
            get { return (bool)GetValue(IsFilterValidProperty); }
            set { SetValue(IsFilterValidProperty, value); }
        }
        
        public TextFilterHeader()
        {
            // Setting SelectedOperation here fires OnSelectedOperationChanged, so a filter-changed
            // notification is raised during construction.
            this.Operations = FilterOperationHelper.GetFilterStrings<TextFilterOperation>();
            // standardmäßig wird die erste Operation ausgewählt
            this.SelectedOperation = Operations.FirstOrDefault();
        }

        /// <summary>
        /// Does nothing before the template supplies the text box; otherwise setting the text
        /// re-runs RefreshFilter through TextChanged, and the explicit call also covers text that
        /// did not change.
        /// </summary>
        public override void ResetHeader()
        {
            if (textBox == null)
                return;

            textBox.Text = DefaultValue;
            RefreshFilter();
        }

        /// <summary>
        /// An unknown operation name falls back to the first available operation instead of keeping
        /// the current one.
        /// </summary>
        protected override void OnDefaultOperationChanged(string newValue, string oldValue)
        {
            if (Operations.Contains(newValue))
                SelectedOperation = newValue;
            else
                // reset to default
                SelectedOperation = Operations.FirstOrDefault();
        }

        protected override void OnDefaultValueChanged(string newValue, string oldValue)
        {
            // Null or empty defaults leave the current text untouched, so clearing DefaultValue
            // does not clear the box.
            if (textBox != null && !string.IsNullOrEmpty(newValue))
                textBox.Text = newValue;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.textBox = this.GetTemplateChild("PART_TextBox") as TextBox;

            if (this.textBox != null)
            {
                // Each edit refilters first, then copies the text into DefaultValue; the
                // inequality guard skips setting a value that is already equal.
                this.textBox.TextChanged += (sender, e) =>
                {
                    RefreshFilter();
                    if (textBox.Text != DefaultValue)
                        DefaultValue = textBox.Text;
                };
            }
        }

        /// <summary>
        /// Requires textBox to be set; callers reach it only after OnApplyTemplate found the part.
        /// </summary>
        private void RefreshFilter()
        {
            filter = textBox.Text;
            // Empty text means no filter, so PassesFilter lets every value through.
            HasFilter = !string.IsNullOrEmpty(filter);

            try
            {
                // A text such as "a(b" throws while parsing, leaving IsFilterValid false.
                regex = HasFilter ? new Regex(filter) : null;
                IsFilterValid = true;
            }
            catch (Exception)
            {
                // Only the regex operation needs the pattern; the plain-text operations still
                // filter on the text.
                regex = null;
                IsFilterValid = false;
            }

            RaiseFilterChanged();
        }

        public override bool PassesFilter(object value)
        {
            // With the Regex operation and an invalid pattern, everything passes rather than
            // nothing.
            if (!HasFilter || (regex == null && SelectedOperation == TextFilterOperation.Regex))
                return true;

            // checks is we are looking for "NULL" otherwise we won't find it
            if (SelectedOperation == TextFilterOperation.Equal && filter == "NULL")
                return value == null;
            // The literal text NULL with Distinct keeps only non-null values, and this test runs
            // before any ToString call.
            if (SelectedOperation == TextFilterOperation.Distinct && filter == "NULL")
                return value != null;

            // no value to check
            if (value == null)
                return false;

            // Null values fail every remaining operation; from here on the comparison is between
            // strings.
            string valueString = value.ToString();

            if (SelectedOperation == TextFilterOperation.Regex)
                return regex.IsMatch(valueString);
            // Contains compares ordinally: filter "ab" keeps "xaby" but not "xAby".
            if (SelectedOperation == TextFilterOperation.Contains)
                return valueString.Contains(filter);
            if (SelectedOperation == TextFilterOperation.Equal)
                return valueString == filter;
            if (SelectedOperation == TextFilterOperation.Distinct)
                return valueString != filter;
            // EndsWith and StartsWith with a plain string use culture-sensitive comparison.
            if (SelectedOperation == TextFilterOperation.EndsWith)
                return valueString.EndsWith(filter);
            if (SelectedOperation == TextFilterOperation.StartsWith)
                return valueString.StartsWith(filter);

            // An operation name matching none of the known ones rejects every value.
            return false;
        }
    }
}
