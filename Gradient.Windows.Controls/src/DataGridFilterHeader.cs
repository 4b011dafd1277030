using System.Windows;
using System.Windows.Controls;

namespace Gradient.Windows.Controls
{
  /// <summary>
  /// Routed event args that are used for the FilterChanged event.
  /// </summary>
  public class FilterChangedEventArgs : RoutedEventArgs
  {
    public FilterChangedEventArgs(RoutedEvent routedEvent)
      : base(routedEvent)
    { }
  }

  /// <summary>
  /// A base class for performing filtering on the grid. To make a filter, create a class
  /// deriving from this class.
  /// </summary>
  public class DataGridFilterHeader : Control, IDataGridFilter
  {
    /// <summary>
    /// Handler for the FilterChanged routed event.
    /// </summary>
    public delegate void FilterChangedEventHandler(object sender, FilterChangedEventArgs e);

    /// <summary>
    /// The event bubbles, so the grid or any ancestor can handle FilterChanged once for all
    /// headers.
    /// </summary>
    public static readonly RoutedEvent FilterChangedEvent = EventManager.RegisterRoutedEvent("FilterChanged",
      RoutingStrategy.Bubble, typeof (FilterChangedEventHandler), typeof (DataGridFilterHeader));

    public event RoutedEventHandler FilterChanged
    {
      add { AddHandler(FilterChangedEvent, value); }
      remove { RemoveHandler(FilterChangedEvent, value); }
    }

    /// <summary>
    /// Derived headers let every value through while this is false.
    /// </summary>
    public static readonly DependencyProperty HasFilterProperty = DependencyProperty.Register("HasFilter", typeof (bool), typeof (DataGridFilterHeader),
                                                                                              new UIPropertyMetadata(false));

    /// <summary>
    /// Gets or sets a value indicating whether this filter is empty or not.
    /// </summary>
    public bool HasFilter
    {
      get { return (bool) GetValue(HasFilterProperty); }
      set { SetValue(HasFilterProperty, value); }
    }

    public static readonly DependencyProperty IsTooSmallProperty = DependencyProperty.Register("IsTooSmall", typeof (bool), typeof (DataGridFilterHeader),
                                                                                               new UIPropertyMetadata(false));

    /// <summary>
    /// Gets or sets a value indicating whether the header is too small to be manipulated (so small that it shows only the filter text).
    /// </summary>
    public bool IsTooSmall
    {
      get { return (bool) GetValue(IsTooSmallProperty); }
      set { SetValue(IsTooSmallProperty, value); }
    }

    /// <summary>
    /// Changes are passed to the virtual OnDefaultOperationChanged; the base version does nothing.
    /// </summary>
    public static readonly DependencyProperty DefaultOperationProperty = DependencyProperty.Register("DefaultOperation", typeof (string), typeof (DataGridFilterHeader),
                                                                                                     new UIPropertyMetadata(null, OnDefaultOperationChanged));

    /// <summary>
    /// Gets or sets the filter operation that is by default set initially.
    /// </summary>
    public string DefaultOperation
    {
      get { return (string) GetValue(DefaultOperationProperty); }
      set { SetValue(DefaultOperationProperty, value); }
    }

    /// <summary>
    /// Override this to apply a new default operation; it is called with the new and old values on
    /// every change.
    /// </summary>
    protected virtual void OnDefaultOperationChanged(string newValue, string oldValue)
    { }

    private static void OnDefaultOperationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      DataGridFilterHeader header = sender as DataGridFilterHeader;
      if (header != null)
      {
        header.OnDefaultOperationChanged((string) e.NewValue, (string) e.OldValue);
      }
    }

    /// <summary>
    /// BindsTwoWayByDefault makes a plain binding on DefaultValue write changes back to its source.
    /// </summary>
    public static readonly DependencyProperty DefaultValueProperty = DependencyProperty.Register("DefaultValue", typeof (string), typeof (DataGridFilterHeader),
                                                                                                 new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDefaultValueChanged));

    /// <summary>
    /// Gets or sets the filter value that is by default set initially.
    /// </summary>
    public string DefaultValue
    {
      get { return (string) GetValue(DefaultValueProperty); }
      set { SetValue(DefaultValueProperty, value); }
    }

    protected virtual void OnDefaultValueChanged(string newValue, string oldValue)
    { }

    private static void OnDefaultValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      DataGridFilterHeader header = sender as DataGridFilterHeader;
      if (header != null)
      {
        header.OnDefaultValueChanged((string) e.NewValue, (string) e.OldValue);
      }
    }

    /// <summary>
    /// As an attached property it can be set on any DependencyObject, such as a column. Unlike
    /// DefaultFilterValue, it has no change callback.
    /// </summary>
    public static readonly DependencyProperty DefaultFilterOperationProperty = DependencyProperty.RegisterAttached("DefaultFilterOperation", typeof (string), typeof (DataGridFilterHeader),
                                                                                                                   new FrameworkPropertyMetadata(null));

    /// <summary>
    /// Gets the initial default filter operation for a column.
    /// </summary>
    public static string GetDefaultFilterOperation(DependencyObject obj)
    {
      return (string) obj.GetValue(DefaultFilterOperationProperty);
    }

    /// <summary>
    /// Sets the initial default filter operation for a column.
    /// </summary>
    public static void SetDefaultFilterOperation(DependencyObject obj, string value)
    {
      obj.SetValue(DefaultFilterOperationProperty, value);
    }

    public static readonly DependencyProperty DefaultFilterValueProperty = DependencyProperty.RegisterAttached("DefaultFilterValue", typeof (string), typeof (DataGridFilterHeader),
                                                                                                               new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDefaultFilterValueChanged));

    /// <summary>
    /// Gets the initial default filter text for a column.
    /// </summary>
    public static string GetDefaultFilterValue(DependencyObject obj)
    {
      return (string) obj.GetValue(DefaultFilterValueProperty);
    }

    /// <summary>
    /// Sets the initial default filter text for a column.
    /// </summary>
    public static void SetDefaultFilterValue(DependencyObject obj, string value)
    {
      obj.SetValue(DefaultFilterValueProperty, value);
    }

    protected virtual void OnDefaultFilterValueChanged(string newValue, string oldValue)
    { }

    /// <summary>
    /// The callback reaches a header only when the value is set on a DataGridFilterHeader itself;
    /// on any other object the cast fails and nothing happens.
    /// </summary>
    private static void OnDefaultFilterValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      DataGridFilterHeader header = sender as DataGridFilterHeader;
      if (header != null)
      {
        header.OnDefaultFilterValueChanged((string) e.NewValue, (string) e.OldValue);
      }
    }

    public DataGridFilterHeader()
    {
      // Width is checked on every resize, and a width at or below MinWidth counts as too small;
      // with the default MinWidth of 0, only a width of 0 qualifies.
      SizeChanged += (_, e) => IsTooSmall = (ActualWidth <= MinWidth);
      // FilterChanged is raised on every Loaded, so a filter preset before loading takes effect;
      // Loaded can fire more than once.
      Loaded += (_, e) => RaiseFilterChanged();
    }

    /// <summary>
    /// The base version does nothing; derived headers override it to clear their own state.
    /// </summary>
    public virtual void ResetHeader()
    { }

    protected void RaiseFilterChanged()
    {
      FilterChangedEventArgs eventArgs = new FilterChangedEventArgs(FilterChangedEvent);
      RaiseEvent(eventArgs);
    }

    /// <summary>
    /// Determines whether a specified data object passes through the filter.
    /// </summary>
    /// <param name="value">The current data object value.</param>
    /// <returns>True if the data object passes through the filter; false if the data object doesn't passes through the filter.</returns>
    public virtual bool PassesFilter(object value)
    {
      // The base version rejects every value, so every usable filter must override this.
      return false;
    }
  }
}
