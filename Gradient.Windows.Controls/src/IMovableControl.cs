/*
 * Moving by a delta along either axis, each with a check beforehand.
 */
namespace Gradient.Windows.Controls
{
    public interface IMovableControl
    {
        bool CanMoveHorizontal(double delta);
        bool CanMoveVertical(double delta);

        void MoveHorizontal(double delta);
        void MoveVertical(double delta);
    }
}
