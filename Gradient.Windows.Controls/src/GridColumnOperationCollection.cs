/*
 * A list of column operations that XAML can fill with child elements; AddChild casts each child,
 * and text content is ignored.
 */
using System.Collections.Generic;
using System.Windows.Markup;

namespace Gradient.Windows.Controls
{
	public class GridColumnOperationCollection : List<IGridColumnOperation> , IAddChild
	{
		#region IAddChild Members

		public void AddChild(object value)
		{
			Add(value as IGridColumnOperation);
		}

		public void AddText(string text)
		{
		}

		#endregion
	}
}
