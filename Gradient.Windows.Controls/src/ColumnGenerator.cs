/*
 * Builds a WPF DataGridColumn for a property, choosing the column kind from the property type and
 * binding it to the property by name. One overload reads the name, type and read-only flag from a
 * Column. The other wraps them in an ItemPropertyInfo and takes read-only status from a
 * PropertyDescriptor or a PropertyInfo. Enums get a combo box listing every enum value, bool gets
 * a check box, Uri gets a hyperlink, and strings and all other types get a text column.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using System.Reflection;

namespace Gradient.Windows.Controls
{
  public static class ColumnGenerator
  {
    /// <summary>
    /// targetNullValue is shown in cells whose bound value is null; when it is null, the binding's
    /// default is kept.
    /// </summary>
    public static DataGridColumn GenerateColumn(Column c, object targetNullValue = null)
    {
      DataGridColumn newColumn = null;
      DataGridComboBoxColumn comboBoxColumn = null;

      Type type = c.Type;

      // Lookup appropriate column
      if (type.IsEnum)
      {
        comboBoxColumn = new DataGridComboBoxColumn();
        comboBoxColumn.ItemsSource = Enum.GetValues(type);
        newColumn = comboBoxColumn;
      } 
      else if (typeof(String).IsAssignableFrom(type))
      {
        newColumn = new DataGridTextColumn();
      }
      else if (typeof(Boolean).IsAssignableFrom(type))
      {
        // Only a plain bool reaches this branch; a bool? type is not assignable to Boolean and
        // gets a text column.
        newColumn = new DataGridCheckBoxColumn();
      } 
      else if (typeof(Uri).IsAssignableFrom(type))
      {
        newColumn = new DataGridHyperlinkColumn();
      } 
      else
      {
        newColumn = new DataGridTextColumn();
      }

      // Nullable types are unwrapped first, so an int? column sorts like an int column.
      newColumn.CanUserSort = typeof(IComparable).IsAssignableFrom(Nullable.GetUnderlyingType(type) ?? type);

      // Create binding
      newColumn.Header = c.Name;
      DataGridBoundColumn boundColumn = newColumn as DataGridBoundColumn;
      // DataGridComboBoxColumn does not derive from DataGridBoundColumn and binds through
      // SelectedItemBinding, so it is tested separately.
      if ((boundColumn != null) || (comboBoxColumn != null))
      {
        // Interface-typed columns keep their header but get no binding.
        if (c.Type.IsInterface)
        {
          // Ignore interfaces
          return newColumn;
        }
        Binding binding = new Binding(c.Name);

        if (targetNullValue != null)
        {
          binding.TargetNullValue = targetNullValue;
        }

        if (comboBoxColumn != null)
        {
          comboBoxColumn.SelectedItemBinding = binding;
        }
        else
        {
          boundColumn.Binding = binding;
        }

        // Read-only properties get a one-way binding so edits are never pushed back to the item.
        if (c.ReadOnly)
        {
          binding.Mode = BindingMode.OneWay;
          newColumn.IsReadOnly = true;
        }

        return newColumn;
      }

      return newColumn;
    }

    /// <summary>
    /// propertyInfo is stored as the ItemPropertyInfo descriptor and may be a PropertyDescriptor or
    /// a PropertyInfo; the read-only checks below handle each case.
    /// </summary>
    public static DataGridColumn GenerateColumn(String propertyName, Type type, PropertyInfo propertyInfo)
    {
      // First, we determine the type of property we want to generate
      ItemPropertyInfo _property = new ItemPropertyInfo(propertyName, type, propertyInfo);

      DataGridColumn newColumn = null;
      DataGridComboBoxColumn comboBoxColumn = null;

      Type _type = _property.PropertyType;

      // Lookup approrpriate column
      if (_type.IsEnum)
      {
        comboBoxColumn = new DataGridComboBoxColumn();
        comboBoxColumn.ItemsSource = Enum.GetValues(_type);
        newColumn = comboBoxColumn;
      }
      else
        if (typeof(String).IsAssignableFrom(_type))
        {
          newColumn = new DataGridTextColumn();
        }
        else
            if (typeof(Boolean).IsAssignableFrom(_type))
            {
              newColumn = new DataGridCheckBoxColumn();
            }
            else
                if (typeof(Uri).IsAssignableFrom(_type))
                {
                  newColumn = new DataGridHyperlinkColumn();
                }
                else
                {
                  newColumn = new DataGridTextColumn();
                }

      // Here the type is not unwrapped, and Nullable types do not implement IComparable, so an
      // int? column is left unsortable.
      if (!typeof(IComparable).IsAssignableFrom(_type))
      {
        newColumn.CanUserSort = false;
      }

      // Create binding
      newColumn.Header = _property.Name;
      DataGridBoundColumn _boundColumn = newColumn as DataGridBoundColumn;
      if ((_boundColumn != null) || (comboBoxColumn != null))
      {
        if (_property.PropertyType.IsInterface)
        {
          // Ignore interfaces
          return newColumn;
        }
        Binding binding = new Binding(_property.Name);
        if (comboBoxColumn != null)
        {
          comboBoxColumn.SelectedItemBinding = binding;
        }
        else
        {
          _boundColumn.Binding = binding;
        }

        PropertyDescriptor _descriptor;
        // When a PropertyDescriptor is present, it alone decides read-only status, and the method
        // returns before the PropertyInfo check.
        if ((_descriptor = _property.Descriptor as PropertyDescriptor) != null)
        {
          if (_descriptor.IsReadOnly)
          {
            binding.Mode = BindingMode.OneWay;
            newColumn.IsReadOnly = true;
          }
          return newColumn;
        }

        PropertyInfo _pInfo;
        if (((_pInfo = _property.Descriptor as PropertyInfo) != null) && (!_pInfo.CanWrite))
        {
          binding.Mode = BindingMode.OneWay;
          newColumn.IsReadOnly = true;
        }

      }
      return newColumn;
    }
  }
}
