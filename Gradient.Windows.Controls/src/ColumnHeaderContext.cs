/*
 * Holds what a column header knows about its column: the owning DataGrid, a caption, the property
 * name, and an optional binding, property pair and cell value delegate. Caption and PropertyName
 * raise PropertyChanged when set. ColumnUpdated runs the OnUpdate callback when one is set.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace Gradient.Windows.Controls
{
  public class ColumnHeaderContext : INotifyPropertyChanged
  {
    private string propertyName;
    private object caption;

    public DataGrid DataGrid { get; private set; }

    public object Caption
    {
      get { return caption; }
      set
      {
        caption = value;
        RaisePropertyChanged("Caption");
      }
    }

    public Action OnUpdate { get; set; }

    public String PropertyName
    {
      get { return propertyName; }
      set
      {
        propertyName = value;
        RaisePropertyChanged("PropertyName");
      }
    }

    public Func<Object, Object> CellValueDelegate { get; set; }

    public Binding Binding { get; set; }

    public PropertyPair PropertyPair { get; set; }

    public ColumnHeaderContext(DataGrid dataGrid, Object caption)
    {
      DataGrid = dataGrid;
      Caption = caption;
      // A null caption gives an empty property name rather than null; otherwise the caption's text
      // is used, so a caption of 42 gives "42".
      PropertyName = caption != null ? caption.ToString() : String.Empty;
    }

    public void ColumnUpdated()
    {
      if (OnUpdate != null)
      {
        OnUpdate();
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void RaisePropertyChanged(String propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
