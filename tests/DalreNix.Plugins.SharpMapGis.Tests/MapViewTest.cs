/*
 * Renders maps in a map view and checks the drawn image by its centre pixel. A filled square
 * zoomed to extents covers the centre, so the centre takes the fill colour. One test hides the
 * layer through the legend view and expects the redrawn centre to change. The other exports the
 * view's image to a png file and reads it back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.SharpMapGis.Forms.MapLegendView;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Features;
using ObraZo.Controls.Swf;
using SharpMap;
using SharpMap.Data.Providers;
using SharpMap.Layers;
using SharpMap.Styles;
using Xunit;
using LinearRing = NetTopologySuite.Geometries.LinearRing;
using Polygon = NetTopologySuite.Geometries.Polygon;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalreNix.Plugins.SharpMapGis.Tests
{
    public class MapViewTest
    {
        [Fact]
        public void MapItemShownInMapViewDrawsItsLayersWhichTheLegendSwitchesOff()
        {
            // The first data item info of the application plugin is expected to create a map.
            var mapInfo = new SharpMapGisApplicationPlugin().GetDataItemInfos().First();
            var map = (Map) mapInfo.CreateData(null);
            var layer = new VectorLayer("square") { DataSource = Square(0, 0, 10), Style = new VectorStyle { Fill = new SolidBrush(Color.Red) } };
            map.Layers.Add(layer);

            using (var view = new MapView { Data = map, Size = new Size(200, 150) })
            {
                // Zooming to the extents of the single 10 by 10 square places it in the middle of
                // the view.
                map.ZoomToExtents();
                Assert.Equal(Color.Red.ToArgb(), Center(view.MapControl.Image).ToArgb());

                // the legend's check box of the layer hides it, and the view draws the map anew
                using (var legend = new MapLegendView { Data = map })
                {
                    var node = legend.TreeView.GetNodeByTag(layer);
                    Assert.True(node.Checked);
                    node.Checked = false;
                    // Setting Checked on the node alone is not relied on; the presenter's
                    // OnNodeChecked is called to pass the change to the layer.
                    node.Presenter.OnNodeChecked(node);
                }
                Assert.False(layer.Visible);
                Assert.NotEqual(Color.Red.ToArgb(), Center(view.MapControl.Image).ToArgb());
            }
        }

        [Fact]
        public void MapExportedAsImageFromTheMapViewsContextMenu()
        {
            var map = new Map { BackColor = Color.White };
            map.Layers.Add(new VectorLayer("square") { DataSource = Square(0, 0, 10), Style = new VectorStyle { Fill = new SolidBrush(Color.Blue) } });
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            try
            {
                using (var view = new MapView { Data = map, Size = new Size(120, 100) })
                {
                    map.ZoomToExtents();
                    // The export command is looked up by its resource text among the context menu
                    // items at the map's centre.
                    var items = view.MapControl.GetContextMenuItems(map.Center).Select(i => i.Text).ToList();
                    Assert.Contains(Properties.Resources.ExportMapToImageMapTool_OnBeforeContextMenu_Export_map_as_image, items);

                    ExportImageHelper.Export(view.MapControl.Image, path);
                }
                // The bitmap is disposed before the file is deleted, because a Bitmap opened from
                // a file keeps it locked until it is disposed.
                using (var image = new Bitmap(path))
                {
                    Assert.Equal(new Size(120, 100), image.Size);
                    Assert.Equal(Color.Blue.ToArgb(), Center(image).ToArgb());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        private static Color Center(Image image)
        {
            // Casts to Bitmap, so the image must be one. Width and height halved by integer
            // division give the middle pixel.
            return ((Bitmap) image).GetPixel(image.Width / 2, image.Height / 2);
        }

        private static FeatureCollection Square(double minX, double minY, double size)
        {
            var square = new Polygon(new LinearRing(new[]
                {
                    new Coordinate(minX, minY), new Coordinate(minX + size, minY), new Coordinate(minX + size, minY + size),
                    new Coordinate(minX, minY + size), new Coordinate(minX, minY)
                }));
            // The cast to IList selects the constructor overload that takes a non-generic list.
            return new FeatureCollection((IList) new List<IFeature> { new Feature { Geometry = square } }, typeof(Feature));
        }
    }
}
