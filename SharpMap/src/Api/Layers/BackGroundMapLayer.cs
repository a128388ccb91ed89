/*
 * Draws a web tile map behind other layers. OnRender works in the tile system: it turns the map
 * view into a tile box, picks a zoom level from the view width and the pixel width, and draws each
 * covering tile stretched over its place, converted back to map coordinates by ToMap. GetTile
 * serves tiles from a cache shared with download work on pool threads. A missing tile is queued
 * once and skipped until Download stores it and asks for another render; subclasses only supply
 * the address of each tile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Geometries;
using log4net;
using SharpMap.Api;
using SharpMap.CoordinateSystems.Transformations;
using SharpMap.Extensions.CoordinateSystems;
using SharpMap.Layers;

namespace SharpMap.Api.Layers
{
    /// <summary>
    /// A background map of web map tiles (256 by 256 pixels, in the Pseudo-Mercator system of
    /// EPSG:3857, numbered x from the west and y from the north at each zoom level). Tiles are
    /// downloaded in the background; the layer is drawn anew when they arrive. A tile that cannot
    /// be downloaded is left out. The layer does not count in the extent of the map.
    /// </summary>
    public abstract class BackGroundMapLayer : Layer
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(BackGroundMapLayer));

        private const double WorldHalfWidth = 20037508.342789244;
        private const int TileSize = 256;
        private const int MaximumLevel = 19;

        /// <summary>
        /// Tiles cached by address, shared with pool threads and guarded by locking this
        /// dictionary. requested holds every address ever queued, so each tile is downloaded only
        /// once.
        /// </summary>
        private readonly Dictionary<string, Image> tiles = new Dictionary<string, Image>();
        private readonly HashSet<string> requested = new HashSet<string>();
        private bool failureLogged;
        private ICoordinateSystem coordinateSystem;

        protected BackGroundMapLayer()
        {
            ExcludeFromMapExtent = true;
        }

        /// <summary>
        /// The address of the tile.
        /// </summary>
        protected abstract string GetTileUrl(int x, int y, int level);

        public override ICoordinateSystem CoordinateSystem
        {
            // Created on first use and kept from then on.
            get { return coordinateSystem ?? (coordinateSystem = new OgrCoordinateSystemFactory().CreateFromEPSG(3857)); }
        }

        public override Envelope Envelope
        {
            // The square tile world, converted into the map's system when a transformation is set.
            get { return ToMap(new Envelope(-WorldHalfWidth, WorldHalfWidth, -WorldHalfWidth, WorldHalfWidth)); }
        }

        public override void OnRender(Graphics g, IMap map)
        {
            var view = map.Envelope;
            if (CoordinateTransformation != null)
            {
                // The inverse transformation brings the map view into the tile system, the reverse
                // of ToMap.
                view = GeometryTransform.TransformBox(view, CoordinateTransformation.MathTransform.Inverse());
            }

            // Example: a view as wide as the world on a map 512 pixels wide gives level 1.
            var level = GetLevel(view.MaxX - view.MinX, map.Size.Width);
            // There are 2^level tiles along each axis, and tileWidth is one tile's width in
            // tile-system units.
            var tileCount = 1 << level;
            var tileWidth = 2 * WorldHalfWidth / tileCount;
            // Columns count from the west edge and rows from the north edge, and indices outside
            // the world are clamped to the edge tiles. Example: at level 1, a view whose MinX is
            // at the west edge gives column 0, and a MaxX at the east edge gives floor(2) = 2,
            // clamped to 1.
            var fromX = Clamp((int) Math.Floor((view.MinX + WorldHalfWidth) / tileWidth), tileCount);
            var toX = Clamp((int) Math.Floor((view.MaxX + WorldHalfWidth) / tileWidth), tileCount);
            var fromY = Clamp((int) Math.Floor((WorldHalfWidth - view.MaxY) / tileWidth), tileCount);
            var toY = Clamp((int) Math.Floor((WorldHalfWidth - view.MinY) / tileWidth), tileCount);

            for (var x = fromX; x <= toX; x++)
            {
                for (var y = fromY; y <= toY; y++)
                {
                    var tile = GetTile(x, y, level);
                    if (tile == null)
                    {
                        continue;
                    }
                    // The tile's corners in the tile system are converted to the map and then to
                    // pixels, and DrawImage stretches the 256-pixel image over that rectangle.
                    var minX = -WorldHalfWidth + x * tileWidth;
                    var maxY = WorldHalfWidth - y * tileWidth;
                    var box = ToMap(new Envelope(minX, minX + tileWidth, maxY - tileWidth, maxY));
                    var topLeft = map.WorldToImage(new Coordinate(box.MinX, box.MaxY));
                    var bottomRight = map.WorldToImage(new Coordinate(box.MaxX, box.MinY));
                    g.DrawImage(tile, new RectangleF(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y));
                }
            }
        }

        private Envelope ToMap(Envelope box)
        {
            return CoordinateTransformation == null ? box : GeometryTransform.TransformBox(box, CoordinateTransformation.MathTransform);
        }

        private static int GetLevel(double viewWidth, int pixels)
        {
            if (pixels <= 0 || viewWidth <= 0)
            {
                return 0;
            }
            // The number of tiles needed across the map width at this scale. Example: 1024 pixels
            // showing a quarter of the world gives 4 × 4 = 16, which is level 4.
            var tilesAcross = pixels / (double) TileSize * (2 * WorldHalfWidth / viewWidth);
            // Rounded to the nearest level and kept within 0 to MaximumLevel.
            return Math.Max(0, Math.Min(MaximumLevel, (int) Math.Round(Math.Log(tilesAcross, 2))));
        }

        private static int Clamp(int index, int count)
        {
            // Keeps an index within 0 to count - 1.
            return Math.Max(0, Math.Min(count - 1, index));
        }

        private Image GetTile(int x, int y, int level)
        {
            // The address is the cache key, so GetTileUrl must give a different address for each
            // tile and level.
            var url = GetTileUrl(x, y, level);
            lock (tiles)
            {
                Image tile;
                if (tiles.TryGetValue(url, out tile))
                {
                    return tile;
                }
                // Add returns false when a download was queued already, so repeated renders don't
                // queue it again.
                if (requested.Add(url))
                {
                    ThreadPool.QueueUserWorkItem(state => Download(url));
                }
                // Null means the tile is not available yet, and it is skipped in this render.
                return null;
            }
        }

        private void Download(string url)
        {
            Image tile = null;
            try
            {
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.UserAgent] = "DalreNix";
                    tile = Image.FromStream(new MemoryStream(client.DownloadData(url)));
                }
            }
            catch (Exception e)
            {
                // Only the first failure of the layer is logged.
                if (!failureLogged)
                {
                    failureLogged = true;
                    log.WarnFormat("Map tiles of layer {0} could not be downloaded ({1}): {2}", Name, url, e.Message);
                }
            }
            lock (tiles)
            {
                // A failed download is stored as null, so from then on GetTile returns null for it
                // and does not queue it again.
                tiles[url] = tile;
            }
            if (tile != null)
            {
                // Only a tile that arrived asks for a new render.
                RenderRequired = true;
            }
        }
    }
}
