using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Layers;

namespace SharpMap.Extensions.Layers
{
    /// <summary>
    /// A raster image as a layer, placed by its world file (the file beside it with the extension
    /// ending in "w", such as .tfw or .pgw: pixel width, two rotation terms, pixel height, and the
    /// centre of the upper left pixel); without a world file a pixel is one unit with the upper
    /// left corner at the origin. The GDAL library is not part of this build: the layer reads the
    /// raster formats GDI+ reads (BMP, PNG, JPEG, GIF, TIFF).
    /// </summary>
    public class GdalRasterLayer : Layer
    {
        private string path;
        private Image image;
        private Envelope extent;

        public GdalRasterLayer()
        {
        }

        public GdalRasterLayer(string layerName, string imageFilename) : base(layerName)
        {
            Path = imageFilename;
        }

        public virtual string Path
        {
            get { return path; }
            set
            {
                path = value;
                if (image != null)
                {
                    image.Dispose();
                }
                image = null;
                extent = null;
                RenderRequired = true;
            }
        }

        public override Envelope Envelope
        {
            get
            {
                Load();
                return extent;
            }
        }

        public override void OnRender(Graphics g, IMap map)
        {
            Load();
            if (image == null)
            {
                return;
            }
            var topLeft = map.WorldToImage(new Coordinate(extent.MinX, extent.MaxY));
            var bottomRight = map.WorldToImage(new Coordinate(extent.MaxX, extent.MinY));
            g.DrawImage(image, new RectangleF(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y));
        }

        public override void Dispose(bool disposeDataSource)
        {
            if (image != null)
            {
                image.Dispose();
                image = null;
            }
            base.Dispose(disposeDataSource);
        }

        private void Load()
        {
            if (image != null || string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            image = Image.FromFile(path);

            double pixelWidth = 1, pixelHeight = -1, left = 0.5, top = -0.5;
            var worldFile = GetWorldFile(path);
            if (worldFile != null)
            {
                var numbers = File.ReadAllLines(worldFile).Where(l => l.Trim().Length > 0)
                                  .Select(l => double.Parse(l.Trim(), CultureInfo.InvariantCulture)).ToArray();
                pixelWidth = numbers[0];
                pixelHeight = numbers[3];
                left = numbers[4];
                top = numbers[5];
            }
            var minX = left - pixelWidth / 2;
            var maxY = top - pixelHeight / 2;
            extent = new Envelope(minX, minX + image.Width * pixelWidth, maxY, maxY + image.Height * pixelHeight);
        }

        private static string GetWorldFile(string imagePath)
        {
            var extension = System.IO.Path.GetExtension(imagePath) ?? "";
            var candidates = new[]
                                 {
                                     extension.Length > 2 ? "." + extension[1] + extension[extension.Length - 1] + "w" : null,
                                     extension + "w",
                                     ".wld"
                                 };
            return candidates.Where(c => c != null)
                             .Select(c => System.IO.Path.ChangeExtension(imagePath, c))
                             .FirstOrDefault(File.Exists);
        }
    }
}
