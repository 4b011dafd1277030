/*
 * Converts between view units and image pixels using the horizontal DPI of the first bitmap found
 * among the front, back and mask images, checked in that order. Transform maps image pixels to
 * 96-DPI view units and TransformReverse does the opposite; at 300 DPI, Transform(300) gives 96
 * and TransformReverse(96) gives 300.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace Gradient.Windows.Controls
{
    /// <summary>
    /// Transformer that converts coordinates using the DPI of the first loaded image
    /// </summary>
    public class DefaultCoordinateTransformer : ICoordinateTransformer
    {
        public double Transform(ImageViewer imageViewer, double baseCoordinate)
        {
            var source = (imageViewer.FrontImageSource as BitmapSource) ??
                         (imageViewer.BackImageSource as BitmapSource) ??
                         (imageViewer.MaskImageSource as BitmapSource);
            // When none of the three is a BitmapSource, coordinates pass through unchanged.
            if (source == null)
                return baseCoordinate;

            return baseCoordinate * 96.0 / source.DpiX;
        }

        public double TransformReverse(ImageViewer imageViewer, double baseCoordinate)
        {
            var source = (imageViewer.FrontImageSource as BitmapSource) ??
                         (imageViewer.BackImageSource as BitmapSource) ??
                         (imageViewer.MaskImageSource as BitmapSource);
            if (source == null)
                return baseCoordinate;

            return baseCoordinate * source.DpiX / 96.0;
        }
    }
}
