/*
 * Defines the operator strings for number filters and a header that filters a grid column against
 * a typed number. The header fills its operation list from those strings and selects the first.
 * Typing into the template's text box stores the filter text, mirrors it into DefaultValue and
 * raises FilterChanged, as does changing the operation. PassesFilter parses the cell value and the
 * typed text as doubles and applies the selected operator, with "NULL" as a special text for = and
 * !=.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Gradient.Windows.Controls
{
    public class NumberFilterOperation
    {
        #region StaticProperties

        /// <summary>
        /// Contains and DoesNotContain match on the cell value's text, while the other operators
        /// compare numbers.
        /// </summary>
        public static readonly String Contains = "*";
        public static readonly String Equal = "=";
        public static readonly String Distinct = "!=";
        public static readonly String Greater = ">";
        public static readonly String GreaterOrEqual = ">=";
        public static readonly String Less = "<";
        public static readonly String LessOrEqual = "<=";
        public static readonly String DoesNotContain = "!*";
        #endregion
    }

    public class NumberFilterHeader : DataGridFilterHeader
    {
        public static readonly DependencyProperty OperationsProperty = 
            DependencyProperty.Register("Operations", typeof(IEnumerable<String>), typeof(NumberFilterHeader), new UIPropertyMetadata(null));
        public static readonly DependencyProperty SelectedOperationProperty =
            DependencyProperty.Register("SelectedOperation", typeof(string), typeof(NumberFilterHeader), new UIPropertyMetadata(null, new PropertyChangedCallback(OnSelectedOperationChanged)));
        private String filter;
        private TextBox textBox;

        public IEnumerable<String> Operations
        {
            get { return (IEnumerable<String>)this.GetValue(OperationsProperty); }
            set { this.SetValue(OperationsProperty, value); }
        }
        public String SelectedOperation
        {
            get { return (String)this.GetValue(SelectedOperationProperty); }
            set { this.SetValue(SelectedOperationProperty, value); }
        }

        /// <summary>
        /// A null operation raises nothing; any other change re-filters, and with no text typed
        /// PassesFilter lets every row through.
        /// </summary>
        protected virtual void OnSelectedOperationChanged(String newValue, String oldValue)
        {
            if (newValue == null)
                return;
            this.RaiseFilterChanged();
        }

        /// <summary>
        /// The static callback required by the dependency property forwards to the virtual instance
        /// method, which derived headers can override.
        /// </summary>
        private static void OnSelectedOperationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            NumberFilterHeader header = sender as NumberFilterHeader;
            if (header == null)
                return;
            header.OnSelectedOperationChanged((String)e.NewValue, (String)e.OldValue);
        }

        public NumberFilterHeader()
        {
            this.Operations = FilterOperationHelper.GetFilterStrings<NumberFilterOperation>();
            // When the list is not empty, setting the operation here fires the changed callback,
            // so FilterChanged is raised during construction.
            this.SelectedOperation = Enumerable.FirstOrDefault<String>(this.Operations);
        }

        protected override void OnDefaultOperationChanged(String newValue, String oldValue)
        {
            // A default operation that is not in the list falls back to the first one instead of
            // an operator PassesFilter would not recognise.
            if (Enumerable.Contains<String>(this.Operations, newValue))
                this.SelectedOperation = newValue;
            else
                this.SelectedOperation = Enumerable.FirstOrDefault<String>(this.Operations);
        }

        protected override void OnDefaultValueChanged(String newValue, String oldValue)
        {
            // The text only reaches the box once the template is applied, and an empty default is
            // ignored, so a default never clears typed text.
            if (this.textBox == null || String.IsNullOrEmpty(newValue))
                return;
            this.textBox.Text = newValue;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.textBox = this.GetTemplateChild("PART_TextBox") as TextBox;
            if (this.textBox == null)
                return;
            this.textBox.TextChanged += (sender, e) =>
                {
                    this.filter = this.textBox.Text;
                    this.HasFilter = !String.IsNullOrEmpty(this.filter);
                    // Copying only a differing value keeps DefaultValue in step with what is
                    // typed, without reassigning it when the text already came from DefaultValue.
                    if (this.filter != this.DefaultValue)
                        this.DefaultValue = this.filter;
                    this.RaiseFilterChanged();
                };
        }

        public override bool PassesFilter(object value)
        {
            if (!this.HasFilter)
                return true;
            // The text NULL, in any letter case, makes = match only null cells and != match only
            // non-null cells.
            if ((this.SelectedOperation == NumberFilterOperation.Equal && String.Compare(filter, "NULL", StringComparison.OrdinalIgnoreCase) == 0))
                return (value == null);
            if ((this.SelectedOperation == NumberFilterOperation.Distinct && String.Compare(filter, "NULL", StringComparison.OrdinalIgnoreCase) == 0))
                return (value != null);
            if (value == null || String.IsNullOrEmpty(value.ToString()))
                return false;
            string valueString = value.ToString();
            double numberValue;
            // Both strings go through Double.TryParse under the current culture; a cell or filter
            // text that is not a number fails every operator, even Contains.
            if (!Double.TryParse(valueString, out numberValue))
                return false;
            double numberFilter;
            if (!Double.TryParse(filter, out numberFilter))
                return false;

            // Example: cell 1234 with filter 23 passes, since "1234" contains "23".
            if (this.SelectedOperation == NumberFilterOperation.Contains)
                return valueString.Contains(filter);

            if (this.SelectedOperation == NumberFilterOperation.Equal)
                return numberValue == numberFilter;

            if (this.SelectedOperation == NumberFilterOperation.Distinct)
                return numberValue != numberFilter;

            if (this.SelectedOperation == NumberFilterOperation.Greater)
                return numberValue > numberFilter;

            if (this.SelectedOperation == NumberFilterOperation.GreaterOrEqual)
                return numberValue >= numberFilter;

            if (this.SelectedOperation == NumberFilterOperation.Less)
                return numberValue < numberFilter;

            if (this.SelectedOperation == NumberFilterOperation.LessOrEqual)
                return numberValue <= numberFilter;

            if (this.SelectedOperation == NumberFilterOperation.DoesNotContain)
                return !valueString.Contains(filter);

            // An operation string not checked above lets no row through.
            return false;
        }
    }
}
