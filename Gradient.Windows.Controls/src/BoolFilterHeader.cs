/*
 * Filters data grid rows on a boolean column by one of the string operations listed in
 * BoolFilterOperation. The constructor fills Operations and then selects the first entry. Each
 * change of SelectedOperation sets HasFilter, which is true for any entry but the first, and
 * raises FilterChanged. PassesFilter then checks each cell value against the current selection.
 * DefaultOperation replaces the selection when it names a known operation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Gradient.Windows.Controls
{
  /// <summary>
  /// Operation names are compared with SelectedOperation by string value, so changing a field's
  /// text also changes what PassesFilter matches.
  /// </summary>
  public class BoolFilterOperation
  {
    public static string All = "Alle";
    public static string True = "True";
    public static string False = "False";
    public static string Null = "NULL";
    public static string NullOrFalse = "NULL/False";
  }

  public class BoolFilterHeader : DataGridFilterHeader
  {
    public static readonly DependencyProperty OperationsProperty = DependencyProperty.Register("Operations", typeof (IEnumerable<string>), typeof (BoolFilterHeader),
                                                                                              new UIPropertyMetadata(null));

    public IEnumerable<string> Operations
    {
      get { return (IEnumerable<string>) GetValue(OperationsProperty); }
      set { SetValue(OperationsProperty, value); }
    }

    public static readonly DependencyProperty SelectedOperationProperty = DependencyProperty.Register("SelectedOperation", typeof (string), typeof (BoolFilterHeader),
                                                                                                       new UIPropertyMetadata(null, OnSelectedOperationChanged));

    public string SelectedOperation
    {
      get { return (string) GetValue(SelectedOperationProperty); }
      set { SetValue(SelectedOperationProperty, value); }
    }

    /// <summary>
    /// A null selection is ignored, so clearing it leaves HasFilter and the filter as they were.
    /// Operations.First() needs at least one entry here, which is why the constructor assigns
    /// Operations before SelectedOperation.
    /// </summary>
    protected virtual void OnSelectedOperationChanged(string newValue, string oldValue)
    {
      if (newValue != null)
      {
        HasFilter = newValue != Operations.First();
        RaiseFilterChanged();
      }
    }

    private static void OnSelectedOperationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      BoolFilterHeader header = sender as BoolFilterHeader;
      if (header != null)
      {
        header.OnSelectedOperationChanged((string) e.NewValue, (string) e.OldValue);
      }
    }

    public BoolFilterHeader()
    {
      Operations = FilterOperationHelper.GetFilterStrings<BoolFilterOperation>();
      SelectedOperation = Operations.FirstOrDefault();
    }

    /// <summary>
    /// A name not in Operations, null included, falls back to the first operation, which makes
    /// HasFilter false.
    /// </summary>
    protected override void OnDefaultOperationChanged(string newValue, string oldValue)
    {
      if (Operations.Contains(newValue))
      {
        SelectedOperation = newValue;
      }
      else
      {
        SelectedOperation = Operations.FirstOrDefault();
      }
    }

    /// <summary>
    /// Example with NULL/False selected: false and null pass and true fails. With True selected,
    /// only true passes.
    /// </summary>
    public override bool PassesFilter(object value)
    {
      if (!HasFilter)
      {
        return true;
      }

      if (value is bool)
      {
        return PassesBoolFilter((bool) value);
      }
      if (value is bool?)
      {
        bool? nullableValue = (bool?) value;

        if (nullableValue.HasValue)
        {
          return PassesBoolFilter(nullableValue.Value);
        }

        return SelectedOperation == BoolFilterOperation.Null || SelectedOperation == BoolFilterOperation.NullOrFalse;
      }
      // Once a filter is set, any value that is neither a bool nor null, such as a string, fails.
      return value == null && (SelectedOperation == BoolFilterOperation.Null || SelectedOperation == BoolFilterOperation.NullOrFalse);
    }

    private bool PassesBoolFilter(bool boolValue)
    {
      return (boolValue && SelectedOperation == BoolFilterOperation.True) ||
             (!boolValue && SelectedOperation == BoolFilterOperation.False) ||
             (!boolValue && SelectedOperation == BoolFilterOperation.NullOrFalse);
    }
  }
}
