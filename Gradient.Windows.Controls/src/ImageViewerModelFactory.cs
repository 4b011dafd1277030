/*
 * Abstract factory that builds an object for a given position and size, with an overridable fixed
 * size that defaults to Size.Empty.
 */
using System.Windows;

namespace Gradient.Windows.Controls
{
    public abstract class ImageViewerModelFactory
    {
        public abstract object CreateObject(double x, double y, double width, double height);
        public virtual Size GetFixedObjectSize() { return Size.Empty; }
    }
}
