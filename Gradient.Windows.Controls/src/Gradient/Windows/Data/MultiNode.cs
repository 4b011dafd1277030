/*
 * Flattens the values of a multi-binding into one list. Each value is treated as a sequence, and
 * the comma-separated converter parameter names the values by position. A named value becomes a
 * MultiNode that pairs the name with its sequence, while an unnamed value adds its items directly
 * to the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Gradient.Windows.Data
{
    /// <summary>
    /// Item1 holds the name and Item2 the sequence.
    /// </summary>
    public class MultiNode : Tuple<string, object>
    {
        public MultiNode(string key, object o)
            : base(key, o)
        {
        }


    }
    public class MultiNodeConverter : IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<string> parameterList =
            (parameter as string ?? "").Split(new char[] { ',' }, StringSplitOptions.None).Select(p => p.Trim()).ToList();
            // Names are matched by index and trimmed; parameter "a, ,b" with four values yields
            // "a", "", "b", "".
            List<string> paramAllocated = values.Select((value, index) => parameterList.Count > index ? parameterList[index] : String.Empty).ToList();



            List<object> result = new List<object>();
            for (int i = 0; i < values.Length; i++)
            {
                // A string is IEnumerable, so its characters are enumerated; any other
                // non-sequence value is wrapped in a one-item list.
                IEnumerable values_item = values[i] as IEnumerable;
                if (values_item == null)
                {
                    values_item = new List<object>();
                    (values_item as List<object>).Add(values[i]);
                }
                string p = paramAllocated[i];
                if (!string.IsNullOrEmpty(p))
                {
                    // A named value with an empty sequence adds nothing.
                    if (values_item.Cast<object>().Count() > 0)
                    {
                        result.Add(new MultiNode(paramAllocated[i], values_item));
                    }
                }
                else
                {
                    foreach (object o in values_item)
                        result.Add(o);
                }
            }
            return result;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Gradient.Windows.Data.MultiNodeConverter: ConvertBack not supported");
        }
    }
}
