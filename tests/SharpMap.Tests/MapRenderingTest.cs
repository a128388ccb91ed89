/*
 * Renders maps into bitmaps and checks pixel colours for two overlapping filled squares and a
 * one-row regular grid. It also checks that a point-cloud layer's envelope follows its data
 * source. PixelAt maps a world coordinate to a pixel through map.WorldToImage, so the checks do
 * not depend on the scale that ZoomToExtents picks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Features;
using SharpMap.Data.Providers;
using SharpMap.Layers;
using SharpMap.Styles;
using Xunit;
using Polygon = NetTopologySuite.Geometries.Polygon;
using LinearRing = NetTopologySuite.Geometries.LinearRing;

namespace SharpMap.Tests
{
    public class MapRenderingTest
    {
        [Fact]
        public void MapDrawsItsVectorLayersWithTheirStyleTheFirstOnTop()
        {
            var red = new VectorLayer("red") { DataSource = Square(0, 0, 10), Style = new VectorStyle { Fill = new SolidBrush(Color.Red) } };
            var blue = new VectorLayer("blue") { DataSource = Square(5, 0, 10), Style = new VectorStyle { Fill = new SolidBrush(Color.Blue) } };
            var map = new Map(new Size(150, 100)) { BackColor = Color.White };
            map.Layers.Add(red);
            map.Layers.Add(blue);
            map.ZoomToExtents();

            var image = (Bitmap) map.Render();

            Assert.Equal(new Size(150, 100), image.Size);
            // The squares span x 0 to 10 and x 5 to 15, both with y 0 to 10, and the image centre
            // lies in their overlap. Red there shows that the first layer added ends up on top.
            Assert.Equal(Color.Red.ToArgb(), image.GetPixel(image.Width / 2, image.Height / 2).ToArgb());
            // (14,5) is inside blue only. (2,-0.4) lies just below both squares, so the white
            // background shows.
            Assert.Equal(Color.Blue.ToArgb(), PixelAt(map, image, 14, 5).ToArgb());
            Assert.Equal(Color.White.ToArgb(), PixelAt(map, image, 2, -0.4).ToArgb());

            // With red hidden, the overlap shows blue, so a hidden layer is skipped rather than
            // painted over.
            red.Visible = false;
            image = (Bitmap) map.Render();
            Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(image.Width / 2, image.Height / 2).ToArgb());
        }

        [Fact]
        public void MapDrawsARegularGridOfOneRow()
        {
            var grid = new RegularGridCoverage(3, 1, 10, 10);
            grid.SetValues(new[] { 1.0, 2.0, 3.0 });
            var layer = (GridBaseLayer) SharpMapLayerFactory.CreateMapLayerForCoverage(grid, null);
            // Turned off so that the image Render returns already holds the grid when its pixel is
            // read.
            layer.RenderAsynchronous = false;
            var map = new Map(new Size(150, 100)) { BackColor = Color.White };
            map.Layers.Add(layer);
            map.ZoomToExtents();

            var image = (Bitmap) map.Render();

            // Only checks that the grid covers this point with some colour other than the
            // background, not which colour its legend gives.
            Assert.NotEqual(Color.White.ToArgb(), PixelAt(map, image, 10, 0).ToArgb());
        }

        [Fact]
        public void APointCloudLayerWithoutDataHasAnEmptyExtent()
        {
            var layer = new PointCloudLayer { DataSource = TestData.CreatePointCloud(0, 0, 1, 10, 5, 2) };
            // The points lie at x 0 and x 10, so MaxX is 10. Once the data source is cleared, the
            // envelope becomes null instead of keeping the old extent.
            Assert.Equal(10, layer.Envelope.MaxX);

            layer.DataSource = null;

            Assert.Null(layer.DataSource);
            Assert.True(layer.Envelope.IsNull);
        }

        private static Color PixelAt(Map map, Bitmap image, double x, double y)
        {
            var pixel = map.WorldToImage(new Coordinate(x, y));
            // Casting to int truncates the fractional pixel position.
            return image.GetPixel((int) pixel.X, (int) pixel.Y);
        }

        private static FeatureCollection Square(double minX, double minY, double size)
        {
            var square = new Polygon(new LinearRing(new[]
                {
                    new Coordinate(minX, minY), new Coordinate(minX + size, minY), new Coordinate(minX + size, minY + size),
                    new Coordinate(minX, minY + size), new Coordinate(minX, minY)
                }));
            // The ring repeats its first corner to close, as a LinearRing needs, and Feature is
            // passed as the collection's feature type.
            return new FeatureCollection((IList) new List<IFeature> { new Feature { Geometry = square } }, typeof(Feature));
        }
    }
}
