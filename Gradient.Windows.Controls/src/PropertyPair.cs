/*
 * A two-step property path: GetColumnValues reads Property on an item, then SubProperty on that
 * result.
 */
using System.Reflection;

namespace Gradient.Windows.Controls
{
  public class PropertyPair
  {
    public PropertyInfo Property { get; set; }

    public PropertyInfo SubProperty { get; set; }

    public PropertyPair()
    {
    }

    public PropertyPair(PropertyInfo property, PropertyInfo subProperty)
    {
      Property = property;
      SubProperty = subProperty;
    }
  }
}
