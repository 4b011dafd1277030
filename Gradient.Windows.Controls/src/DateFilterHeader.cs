/*
 * Filters grid rows by a date range picked in two date pickers from the template, either of which
 * may be left empty for an open end. OnApplyTemplate finds the pickers and listens to their date
 * changes. Each change sets HasFilter and raises FilterChanged, and PassesFilter then compares
 * each cell's date with the range.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Gradient.Windows.Controls
{
  public class DateFilterHeader : DataGridFilterHeader
  {
    private DatePicker startPicker;
    private DatePicker endPicker;

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
      OnDateChanged();
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // The pickers are located by these part names in the control template.
      startPicker = this.GetTemplateChild("PART_StartDatePicker") as DatePicker;
      endPicker = this.GetTemplateChild("PART_EndDatePicker") as DatePicker;

      if (startPicker != null)
      {
        startPicker.SelectedDateChanged += OnDateChanged;
      }

      if (endPicker != null)
      {
        endPicker.SelectedDateChanged += OnDateChanged;
      }
    }

    private void OnDateChanged(object sender, SelectionChangedEventArgs e)
    {
      OnDateChanged();
    }

    private void OnDateChanged()
    {
      HasFilter = (startPicker.SelectedDate.HasValue || endPicker.SelectedDate.HasValue);
      RaiseFilterChanged();
    }

    public override bool PassesFilter(object value)
    {
      if (!HasFilter)
      {
        return true;
      }

      DateTime? startDate = startPicker.SelectedDate;
      DateTime? endDate = endPicker.SelectedDate;

      if (value == null)
      {
        return startDate.HasValue && endDate.HasValue && startDate.Value > endDate.Value;
      }
      else
      {
        DateTime dt = value is DateTime ? (DateTime) value : ((DateTime?) value).Value;
        // The time of day is dropped and both ends are inclusive: 5 March 14:30 becomes 5 March
        // 00:00 and passes a range that starts on 5 March.
        dt = new DateTime(dt.Year, dt.Month, dt.Day);

        bool isStartDateValid = !startDate.HasValue || dt >= startDate;
        bool isEndDateValid = !endDate.HasValue || dt <= endDate;

        return isStartDateValid && isEndDateValid;
      }
    }
  }
}
