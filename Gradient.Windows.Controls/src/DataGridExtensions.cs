/*
 * Collects the numeric values of one property across a DataGrid's items as a double array, either
 * for a direct property or for a property of a property given by a PropertyPair. Both methods
 * return null when the grid is empty or the target property is not numeric. Both skip null values
 * and items of another type, and both convert each value by parsing its text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Controls;

namespace Gradient.Windows.Controls
{
  public static class DataGridExtensions
  {
    public static double[] GetColumnValues(this DataGrid dataGrid, String propertyName)
    {
      if (dataGrid.Items.Count == 0)
      {
        return null;
      }

      // The first item's type decides which property is read; items whose type is neither that
      // type nor derived from it are skipped.
      Type type = dataGrid.Items[0].GetType();

      PropertyInfo _propertyInfo = type.GetProperty(propertyName);
      if (_propertyInfo == null || !IsTypeNumeric(_propertyInfo.PropertyType))
      {
        return null;
      }

      List<Double> result = new List<Double>(dataGrid.Items.Count);
      foreach (var item in dataGrid.Items)
      {
        if (type.IsAssignableFrom(item.GetType()))
        {
          Object itemValue = _propertyInfo.GetValue(item, null);
          if (itemValue != null)
          {
            // Example: values 3, null and 5.5 give [3, 5.5].
            Double value = Double.Parse(itemValue.ToString());
            result.Add(value);
          }
        }
      }

      return result.ToArray();
    }

    public static double[] GetColumnValues(this DataGrid dataGrid, PropertyPair propertyPair)
    {
      if (dataGrid.Items.Count == 0)
      {
        return null;
      }
      Type type = dataGrid.Items[0].GetType();

      // Only SubProperty's type is tested here.
      if (!IsTypeNumeric(propertyPair.SubProperty.PropertyType))
      {
        return null;
      }

      List<Double> result = new List<Double>(dataGrid.Items.Count);
      foreach (var item in dataGrid.Items)
      {
        if (type.IsAssignableFrom(item.GetType()))
        {
          Object itemValue = propertyPair.Property.GetValue(item, null);
          // A null intermediate object skips the item, just as a null value does.
          itemValue = itemValue != null ? propertyPair.SubProperty.GetValue(itemValue, null) : null;
          if (itemValue != null)
          {
            Double value = Double.Parse(itemValue.ToString());
            result.Add(value);
          }
        }
      }
      return result.ToArray();
    }

    private static bool IsTypeNumeric(Type type)
    {
      // Enums are excluded first because GetTypeCode reports an enum's underlying integer code.
      if (type.IsEnum)
      {
        return false;
      }
      TypeCode typeCode = Type.GetTypeCode(type);
      if (Nullable.GetUnderlyingType(type) != null)
      {
        typeCode = Type.GetTypeCode(Nullable.GetUnderlyingType(type));
      }

      // Byte and SByte are not in this list, so they count as non-numeric.
      if (typeCode == TypeCode.Double || typeCode == TypeCode.Decimal || typeCode == TypeCode.Single ||
          typeCode == TypeCode.Int16 || typeCode == TypeCode.Int32 || typeCode == TypeCode.Int64 ||
          typeCode == TypeCode.UInt16 || typeCode == TypeCode.UInt32 || typeCode == TypeCode.UInt64)
      {
        return true;
      }
      return false;
    }
  }
}
