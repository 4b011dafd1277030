/*
 * Lets XAML list type-to-style pairs for a StyleSelector. SelectStyle matches on the container's
 * DataContext, or on the container itself when it is not a FrameworkElement. An entry with the
 * exact runtime type wins; otherwise the first entry in list order whose type is assignable from
 * it is used. With no match or a null DataContext, it falls back to the base selector. The item
 * argument plays no part in matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Gradient.Windows.Controls
{
    public class StyleForType : DependencyObject
    {
        public Type Type { get; set; }
        public Style Style { get; set; }
    }

    public class StyleForTypeCollection : List<StyleForType>
    {
    }


    /// <summary>
    /// ContentProperty lets the pairs be written as direct XAML children of the selector.
    /// </summary>
    [System.Windows.Markup.ContentProperty("StyleForTypeCollection")]
    public class TypedStyleSelector : StyleSelector
    {
        private StyleForTypeCollection items;

        public TypedStyleSelector()
        {
            items = new StyleForTypeCollection();
        }

        public StyleForTypeCollection StyleForTypeCollection
        {
            get { return items; }
        }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            object compareItem = container;
            FrameworkElement element = container as FrameworkElement;
            if (element != null)
            {
                compareItem = element.DataContext;
            }

            if (compareItem != null)
            {
                Style style = items.Where(i => i.Type == compareItem.GetType()).Select(i => i.Style).FirstOrDefault();
                if (style == null)
                {
                    style = items.Where(t => t.Type.IsAssignableFrom(compareItem.GetType())).Select(t => t.Style).FirstOrDefault();
                }
                if (style != null)
                {
                    return style;
                }
            }
            return base.SelectStyle(item, container);
        }
    }
}
