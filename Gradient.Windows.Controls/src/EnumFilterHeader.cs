/*
 * Builds a tick list of enum names for a grid column and filters rows by the ticked names. When
 * the header loads, it reads the column's property from the first row's runtime type and lists
 * that enum's names, with a "NULL" entry first when the property type is not an enum itself.
 * UpdateFilter turns the ticks into HasFilter and a comma-joined summary and raises FilterChanged.
 * PassesFilter then compares each cell value's string form with the ticked names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Reflection;

namespace Gradient.Windows.Controls
{
    public class EnumFilterHeader : DataGridFilterHeader
    {
        public static readonly DependencyProperty FilterValuesProperty =
            DependencyProperty.Register("FilterValues", typeof(IEnumerable<EnumFilterValue>), typeof(EnumFilterHeader), new UIPropertyMetadata(null));
        public static readonly DependencyProperty SelectedValueStringProperty =
            DependencyProperty.Register("SelectedValueString", typeof(String), typeof(EnumFilterHeader), new UIPropertyMetadata(null));

        public IEnumerable<EnumFilterValue> FilterValues
        {
            get { return (IEnumerable<EnumFilterValue>)this.GetValue(FilterValuesProperty); }
            set { this.SetValue(FilterValuesProperty, value); }
        }
        public String SelectedValueString
        {
            get { return (String)this.GetValue(SelectedValueStringProperty); }
            set { this.SetValue(SelectedValueStringProperty, value); }
        }

        public EnumFilterHeader()
        {
            // Starts with the same placeholder text that UpdateFilter restores when nothing is
            // ticked.
            this.SelectedValueString = "(Kein Filter)";
            this.Loaded += new RoutedEventHandler(this.OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ColumnHeaderContext context = this.DataContext as ColumnHeaderContext;
            // With no rows there is no item to read the property type from, so the list stays
            // unset. A list built at an earlier load keeps its ticks.
            if (context == null || context.DataGrid.Items.Count == 0 || this.FilterValues != null)
                return;
            // The property is looked up on the first row's runtime type only; if that type has no
            // such property, the list stays unset.
            PropertyInfo propertyInfo = context.DataGrid.Items[0].GetType().GetProperty(context.PropertyName);
            if (propertyInfo == null)
                return;
            List<EnumFilterValue> enumFilterValueList = new List<EnumFilterValue>();
            Type type;
            if (propertyInfo.PropertyType.IsEnum)
            {
                type = propertyInfo.PropertyType;
            }
            else
            {
                // Any non-enum property type is handled as a nullable enum: a "NULL" entry goes
                // first and the names come from the underlying type.
                enumFilterValueList.Add(new EnumFilterValue(this, "NULL"));
                type = Nullable.GetUnderlyingType(propertyInfo.PropertyType);
            }
            // Each entry's text is the enum name, e.g. Red for Color.Red, which is the text
            // PassesFilter compares against.
            foreach (object obj in Enum.GetValues(type))
                enumFilterValueList.Add(new EnumFilterValue(this, obj.ToString()));
            this.FilterValues = enumFilterValueList;
        }

        public override bool PassesFilter(object value)
        {
            if (!this.HasFilter)
                return true;
            // A null cell passes only when the "NULL" entry exists and is ticked: the count is
            // then 1, otherwise 0.
            if (value == null)
                return Enumerable.Count<EnumFilterValue>(Enumerable.Where<EnumFilterValue>(this.FilterValues, (Func<EnumFilterValue, bool>)(f =>
                {
                    if (f.DisplayText == "NULL")
                        return f.IsSelected;
                    return false;
                }))) == 1;
            if (string.IsNullOrEmpty(value.ToString()))
                return false;
            string str = value.ToString();
            // Matching is by exact, case-sensitive name: a cell holding Color.Red passes only if
            // the entry "Red" is ticked.
            foreach (EnumFilterValue enumFilterValue in this.FilterValues)
            {
                if (enumFilterValue.IsSelected && str == enumFilterValue.DisplayText)
                    return true;
            }
            return false;
        }

        internal void UpdateFilter()
        {
            // Example: with "NULL" and "Red" ticked the builder holds "NULL, Red, ", and the
            // trailing separator is cut to give "NULL, Red".
            StringBuilder stringBuilder = new StringBuilder();
            foreach (EnumFilterValue enumFilterValue in this.FilterValues)
            {
                if (enumFilterValue.IsSelected)
                    stringBuilder.Append(enumFilterValue.DisplayText + ", ");
            }
            if (stringBuilder.Length > 0)
            {
                this.HasFilter = true;
                this.SelectedValueString = stringBuilder.ToString();
                if (this.SelectedValueString.EndsWith(", "))
                    this.SelectedValueString = this.SelectedValueString.Remove(this.SelectedValueString.Length - 2, 2);
            }
            else
            {
                this.HasFilter = false;
                this.SelectedValueString = "(Kein Filter)";
            }
            // FilterChanged is raised in both branches, so clearing the last tick also re-filters
            // the rows.
            this.RaiseFilterChanged();
        }
    }
}
