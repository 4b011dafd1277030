/*
 * Routed event data naming the item whose property is being expanded and that property; both are
 * fixed when the args are created.
 */
using System.Reflection;
using System.Windows;

namespace Gradient.Windows.Controls
{
  public class ExpandListEventArgs : RoutedEventArgs
  {
    public PropertyInfo ExpandedProperty { get; private set; }
    public object SourceItem { get; private set; }

    public ExpandListEventArgs(object sourceItem, PropertyInfo expandedProperty, RoutedEvent routedEvent)
      : base(routedEvent)
    {
      ExpandedProperty = expandedProperty;
      SourceItem = sourceItem;
    }
  }
}
