/*
 * Uses reflection to collect the values of every public static string field of T, constants
 * included, returned as a materialized list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Gradient.Windows.Controls
{
    public static class FilterOperationHelper
    {
        public static IEnumerable<string> GetFilterStrings<T>()
        {
			Type t = typeof(T);
			BindingFlags bindingFlags = BindingFlags.Static | BindingFlags.Public;
        	return t.GetFields(bindingFlags).Where(field => field.FieldType == typeof(string)).Select(field => field.GetValue(null).ToString()).ToList();
        }
    }
}
