/*
 * An operation over a column's numbers, with a caption, symbol and priority.
 */
namespace Gradient.Windows.Controls
{
    public interface IGridColumnOperation
    {
        string Caption { get; }

        string Symbol { get; }

        int Priority { get; }
       
        object Execute(double[] columnValues);
    }
}
