/*
 * A point with settable X and Y coordinates as doubles.
 */
namespace Gradient.Windows.Controls
{
    public interface IPoint
    {
        double X { get; set; }
        double Y { get; set; }
    }
}
