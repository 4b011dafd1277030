/*
 * Rotation by an angle, with a check before rotating.
 */
namespace Gradient.Windows.Controls
{
    public interface IRotatableControl 
    {
        bool CanRotate(double angle);
        void Rotate(double angle);
    }
}
