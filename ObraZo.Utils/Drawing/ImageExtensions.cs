using System.Drawing;

namespace ObraZo.Utils.Drawing
{
    public static class ImageExtensions
    {
        /// <summary>
        /// A copy of the image with the overlay drawn on it at (x, y), in its own size.
        /// </summary>
        public static Bitmap AddOverlayImage(this Image image, Image overlayImage, int x, int y)
        {
            return image.AddOverlayImage(overlayImage, x, y, overlayImage.Width, overlayImage.Height);
        }

        /// <summary>
        /// A copy of the image with the overlay drawn on it in the rectangle (x, y, width, height).
        /// </summary>
        public static Bitmap AddOverlayImage(this Image image, Image overlayImage, int x, int y, int width, int height)
        {
            var result = new Bitmap(image);
            using (var graphics = Graphics.FromImage(result))
            {
                graphics.DrawImage(overlayImage, x, y, width, height);
            }
            return result;
        }
    }
}
