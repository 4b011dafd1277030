using System;
using System.Reflection;

namespace Gradient.Windows.Controls
{
	/// <summary>
	/// Contains information about a grid column header
	/// </summary>
	/// <remarks>Every grid column header contains a name, a bound property, a width and a format</remarks>
	class HeaderInfo
	{
		/// <summary>
		/// Column header text.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Property each row reads to fill the column, formatted with Format.
		/// </summary>
		public PropertyInfo Property { get; set; }
		public Double Width { get; set; }
		public String Format { get; set; }
	}
}
