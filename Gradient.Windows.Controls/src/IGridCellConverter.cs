/*
 * Grid cell converter contract exposing only whether values convert back.
 */
namespace Gradient.Windows.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public interface IGridCellConverter
    {
        bool CanConvertBack { get; }
    }
}
