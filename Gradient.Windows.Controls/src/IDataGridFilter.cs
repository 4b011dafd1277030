/*
 * A filter that reports whether it is active and tests values.
 */
namespace Gradient.Windows.Controls
{
    public interface IDataGridFilter
    {
        bool HasFilter { get; }
        bool PassesFilter(object value);
    }
}
