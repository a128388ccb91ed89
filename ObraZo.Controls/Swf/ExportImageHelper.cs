using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using log4net;

namespace ObraZo.Controls.Swf
{
    /// <summary>
    /// Saves an image (such as that of a map or chart) to a file chosen by the user; the format
    /// follows the extension of the file.
    /// </summary>
    public static class ExportImageHelper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ExportImageHelper));

        private const string FileFilter = "PNG image (*.png)|*.png|JPEG image (*.jpg)|*.jpg|Bitmap (*.bmp)|*.bmp|GIF image (*.gif)|*.gif|TIFF image (*.tif)|*.tif";

        public static void ExportWithDialog(Image image)
        {
            if (image == null)
            {
                return;
            }
            using (var dialog = new SaveFileDialog { Filter = FileFilter, Title = "Export image", AddExtension = true, DefaultExt = "png" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                try
                {
                    Export(image, dialog.FileName);
                }
                catch (Exception e)
                {
                    log.ErrorFormat("Could not save the image to {0}: {1}", dialog.FileName, e.Message);
                }
            }
        }

        /// <summary>
        /// Saves the image in the format of the extension of the path (PNG for an unknown one).
        /// </summary>
        public static void Export(Image image, string path)
        {
            image.Save(path, GetFormat(Path.GetExtension(path)));
            log.InfoFormat("Image saved to {0}", path);
        }

        private static ImageFormat GetFormat(string extension)
        {
            switch ((extension ?? "").ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                case ".bmp":
                    return ImageFormat.Bmp;
                case ".gif":
                    return ImageFormat.Gif;
                case ".tif":
                case ".tiff":
                    return ImageFormat.Tiff;
                default:
                    return ImageFormat.Png;
            }
        }
    }
}
