/*
 * Holds the layers and the view of a map and draws them into one image. The view is stored as
 * size, center and zoom, where zoom is the view's width in world units; the edges, pixel size,
 * envelope and the world/image conversions are all derived from these. Setting size, center or
 * zoom flags every layer for redraw. Render draws layers from last to first so the first lies on
 * top, and redraws a layer's own image only when it is flagged, missing or of the wrong size.
 * Adding a layer ties it to the map and gives it and its sublayers a transformation to the map's
 * coordinate system.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Geometries;
using log4net;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Layers;

namespace SharpMap
{
    /// <summary>
    /// A map: its layers drawn into an image of <see cref="Size"/> pixels that shows
    /// <see cref="Zoom"/> world units around <see cref="Center"/>. The first layer is drawn on
    /// top. Layers in another coordinate system than the map are transformed into it.
    /// </summary>
    [Entity]
    public class Map : Unique<long>, IMap, ICloneable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Map));

        /// <summary>
        /// The change handler is attached to the list held here; the Layers setter moves it when
        /// the list is replaced.
        /// </summary>
        private IEventedList<ILayer> layers;
        private Size size;
        private Coordinate center;
        private double zoom;
        private ICoordinateSystem coordinateSystem;
        private Image image;

        public Map() : this(new Size(100, 100))
        {
        }

        public Map(Size size)
        {
            Name = "map";
            this.size = size;
            center = new Coordinate(0, 0);
            // By default the view is 1000 world units wide around the origin.
            zoom = 1000;
            BackColor = Color.Transparent;
            // Assigned through the property so the change handler is attached from the start.
            Layers = new EventedList<ILayer>();
        }

        // The change events of the map (raised by the entity aspect: its own property changes and
        // those of its layers), declared so views can subscribe to a map.
        public virtual event PropertyChangingEventHandler PropertyChanging;

        public virtual event PropertyChangedEventHandler PropertyChanged;

        public virtual event NotifyCollectionChangingEventHandler CollectionChanging;

        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Makes the coordinate systems of the program and the transformations between them; set
        /// by the GIS plugin at its start.
        /// </summary>
        public static ICoordinateSystemFactory CoordinateSystemFactory { get; set; }

        public virtual string Name { get; set; }

        public virtual IEventedList<ILayer> Layers
        {
            get { return layers; }
            set
            {
                if (layers != null)
                {
                    // Unhooked from the old list so its later changes no longer reach this map;
                    // the layers in the old list keep their Map reference.
                    layers.CollectionChanged -= LayersCollectionChanged;
                }
                layers = value;
                if (layers != null)
                {
                    layers.CollectionChanged += LayersCollectionChanged;
                    foreach (var layer in layers)
                    {
                        AttachLayer(layer);
                    }
                }
            }
        }

        public virtual Size Size
        {
            get { return size; }
            set
            {
                size = value;
                // Only flags the layers; the image itself changes only at the next Render.
                SetRenderRequiredForAllLayers();
            }
        }

        public virtual Coordinate Center
        {
            get { return center; }
            set
            {
                center = value;
                SetRenderRequiredForAllLayers();
            }
        }

        public virtual double Zoom
        {
            get { return zoom; }
            set
            {
                zoom = value;
                SetRenderRequiredForAllLayers();
            }
        }

        [NoNotifyPropertyChange]
        public virtual Color BackColor { get; set; }

        public virtual double WorldHeight
        {
            // Height follows the image's aspect: zoom 1000 on a 200 by 100 image gives 500. A zero
            // width gives 0 instead of dividing by zero.
            get { return size.Width > 0 ? zoom * size.Height / size.Width : 0; }
        }

        public virtual double WorldLeft
        {
            // Left edge is half the zoom left of the center: center X 0 and zoom 1000 give -500.
            get { return center.X - zoom / 2; }
        }

        public virtual double WorldTop
        {
            // World Y grows upward, so the top edge is half the height above the center.
            get { return center.Y + WorldHeight / 2; }
        }

        public virtual double PixelWidth
        {
            // World units per pixel: zoom 1000 over 200 pixels gives 5.
            get { return size.Width > 0 ? zoom / size.Width : 0; }
        }

        /// <summary>
        /// Pixels are square.
        /// </summary>
        public virtual double PixelHeight
        {
            get { return PixelWidth; }
        }

        public virtual double PixelSize
        {
            get { return PixelWidth; }
        }

        public virtual Envelope Envelope
        {
            // The arguments are minX, maxX, minY, maxY; for the example above, -500, 500, -250,
            // 250.
            get { return new Envelope(WorldLeft, WorldLeft + zoom, WorldTop - WorldHeight, WorldTop); }
        }

        /// <summary>
        /// Setting it gives every layer the transformation from its own system.
        /// </summary>
        public virtual ICoordinateSystem CoordinateSystem
        {
            get { return coordinateSystem; }
            set
            {
                coordinateSystem = value;
                // GetAllLayers(false) leaves out group layers themselves, so only leaf layers get
                // a transformation; a layer with no coordinate system keeps the one it has.
                foreach (var layer in GetAllLayers(false))
                {
                    UpdateCoordinateTransformation(layer);
                }
            }
        }

        [NoNotifyPropertyChange]
        public virtual Image Image
        {
            get { return image; }
        }

        public virtual Image Render()
        {
            // An empty size leaves the previous image in place and returns it, which may be null.
            if (size.Width <= 0 || size.Height <= 0)
            {
                return image;
            }

            var newImage = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            using (var g = Graphics.FromImage(newImage))
            {
                g.Clear(BackColor);
                // Reversed so the last layer is drawn first and the first layer ends on top;
                // hidden layers are skipped.
                foreach (var layer in Layers.Reverse().Where(l => l.Visible).ToList())
                {
                    DrawLayer(g, layer);
                }
            }

            if (image != null)
            {
                // The previous image is disposed once the new one is finished, so callers must not
                // keep using an Image obtained before this Render.
                image.Dispose();
            }
            image = newImage;
            return image;
        }

        /// <summary>
        /// Draws the image of the layer (drawn anew when required) with its opacity.
        /// </summary>
        public static void DrawLayer(Graphics g, ILayer layer)
        {
            try
            {
                // Reading layer.Map.Size needs a map on the layer; any exception here is logged,
                // and the layer is left out of this image while the others are still drawn.
                if (layer.RenderRequired || layer.Image == null || layer.Image.Size != layer.Map.Size)
                {
                    layer.Render();
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Layer {0} could not be drawn: {1}", layer.Name, e.Message);
                return;
            }

            if (layer.Image == null)
            {
                return;
            }

            if (layer.Opacity >= 1f)
            {
                g.DrawImageUnscaled(layer.Image, 0, 0);
                return;
            }

            using (var attributes = new ImageAttributes())
            {
                // Matrix33 scales alpha: an opacity of 0.5 halves every pixel's alpha, and a
                // negative opacity is clamped to 0.
                attributes.SetColorMatrix(new ColorMatrix { Matrix33 = Math.Max(0f, layer.Opacity) });
                var imageSize = layer.Image.Size;
                g.DrawImage(layer.Image, new Rectangle(Point.Empty, imageSize), 0, 0, imageSize.Width, imageSize.Height,
                            GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>
        /// Shows all layers with a margin of 5% on each side.
        /// </summary>
        public virtual void ZoomToExtents()
        {
            var extents = GetExtents();
            if (extents == null || extents.IsNull)
            {
                return;
            }
            // The margin is 5% of the longer side: extents 0..200 by 0..100 give a margin of 10,
            // so the box becomes -10..210 by -10..110.
            var margin = Math.Max(extents.MaxX - extents.MinX, extents.MaxY - extents.MinY) * 0.05;
            var box = new Envelope(extents.MinX, extents.MaxX, extents.MinY, extents.MaxY);
            box.ExpandBy(margin, margin);
            ZoomToFit(box);
        }

        public virtual void ZoomToFit(Envelope bbox)
        {
            if (bbox == null || bbox.IsNull)
            {
                return;
            }
            var width = bbox.MaxX - bbox.MinX;
            var height = bbox.MaxY - bbox.MinY;
            // A box taller than the view's aspect is widened so all of it fits. A 100 by 100 box
            // in a 200 by 100 view gives 10000 on the left against 5000 on the right, so width
            // becomes 100 * 200 / 100 = 200.
            if (size.Width > 0 && size.Height > 0 && height * size.Width > width * size.Height)
            {
                width = height * size.Width / size.Height;
            }
            if (width <= 0)
            {
                // a single point: keep the width of the view
                width = zoom;
            }
            // The center goes straight into the field and the zoom through its setter, so the
            // layers are flagged once, after both are set.
            center = new Coordinate((bbox.MinX + bbox.MaxX) / 2, (bbox.MinY + bbox.MaxY) / 2);
            Zoom = width;
        }

        public virtual Envelope GetExtents()
        {
            // Stays null when no layer gives an extent, and ZoomToExtents then does nothing.
            Envelope extents = null;
            foreach (var layer in Layers.Where(l => !l.ExcludeFromMapExtent))
            {
                Envelope envelope;
                try
                {
                    // A layer whose Envelope throws is skipped, with only a debug message.
                    envelope = layer.Envelope;
                }
                catch (Exception e)
                {
                    log.DebugFormat("No extent of layer {0}: {1}", layer.Name, e.Message);
                    continue;
                }
                if (envelope == null || envelope.IsNull)
                {
                    continue;
                }
                if (extents == null)
                {
                    // Made only once a first real envelope exists; expanding the new, empty
                    // envelope takes on that first envelope.
                    extents = new Envelope();
                }
                extents.ExpandToInclude(envelope);
            }
            return extents;
        }

        public virtual IEnumerable<ILayer> GetAllLayers(bool includeGroupLayers)
        {
            return GetAllLayers(Layers, includeGroupLayers);
        }

        /// <summary>
        /// Walks depth first, yielding a group before its children when groups are included: [A,
        /// G[B, C]] gives A, G, B, C, or A, B, C without groups.
        /// </summary>
        public static IEnumerable<ILayer> GetAllLayers(IEnumerable<ILayer> layers, bool includeGroupLayers)
        {
            foreach (var layer in layers)
            {
                var groupLayer = layer as IGroupLayer;
                if (groupLayer == null)
                {
                    yield return layer;
                    continue;
                }
                if (includeGroupLayers)
                {
                    yield return layer;
                }
                foreach (var subLayer in GetAllLayers(groupLayer.Layers, includeGroupLayers))
                {
                    yield return subLayer;
                }
            }
        }

        public virtual void ReplaceLayer(ILayer layer, ILayer newLayer)
        {
            var index = Layers.IndexOf(layer);
            if (index >= 0)
            {
                Layers[index] = newLayer;
                return;
            }

            // A layer outside the top-level list is searched for in nested groups; the first group
            // that contains it is used, and an ArgumentException is thrown when none does.
            var parent = GetAllLayers(true).OfType<IGroupLayer>().FirstOrDefault(g => g.Layers.Contains(layer));
            if (parent == null)
            {
                throw new ArgumentException(string.Format("Layer {0} is not in map {1}", layer.Name, Name));
            }
            var wasReadOnly = parent.LayersReadOnly;
            // The read-only flag is lifted only for the swap and then restored, so fixed groups
            // such as the network coverage group can still have a child replaced.
            parent.LayersReadOnly = false;
            parent.Layers[parent.Layers.IndexOf(layer)] = newLayer;
            parent.LayersReadOnly = wasReadOnly;
        }

        public virtual PointF WorldToImage(Coordinate p)
        {
            // With center (0, 0), zoom 1000 and a 200 by 100 image, the world origin maps to ((0 +
            // 500) / 5, (250 - 0) / 5) = (100, 50), the image center; Y is flipped because image
            // rows grow downward.
            return new PointF((float) ((p.X - WorldLeft) / PixelWidth), (float) ((WorldTop - p.Y) / PixelHeight));
        }

        public virtual Coordinate ImageToWorld(PointF p)
        {
            return new Coordinate(WorldLeft + p.X * PixelWidth, WorldTop - p.Y * PixelHeight);
        }

        /// <summary>
        /// The smallest and largest data value over the layers of the theme group (layers without
        /// data left out); false when no layer of the group holds data.
        /// </summary>
        public virtual bool GetDataMinMaxForThemeGroup(string themeGroup, string attributeName, out double min, out double max)
        {
            // Starting from the extremes lets the first layer set both bounds; when no layer
            // counts, they stay at these extremes and false is returned.
            min = double.MaxValue;
            max = double.MinValue;
            var found = false;
            foreach (var layer in GetAllLayers(false).Where(l => l.ThemeGroup == themeGroup && HasData(l)))
            {
                min = Math.Min(min, layer.MinDataValue);
                max = Math.Max(max, layer.MaxDataValue);
                found = true;
            }
            return found;
        }

        public virtual object Clone()
        {
            // The center is copied so the clone does not share the coordinate object with this
            // map.
            var clone = new Map(size)
                            {
                                Name = Name,
                                center = new Coordinate(center),
                                zoom = zoom,
                                BackColor = BackColor,
                                coordinateSystem = coordinateSystem
                            };
            foreach (var layer in Layers)
            {
                // Added through the clone's list, so its change handler makes the clone the map of
                // each cloned layer.
                clone.Layers.Add((ILayer) layer.Clone());
            }
            return clone;
        }

        public override string ToString()
        {
            return Name;
        }

        private static bool HasData(ILayer layer)
        {
            var coverageLayer = layer as ICoverageLayer;
            if (coverageLayer != null)
            {
                // A coverage layer counts as holding data when its first component has at least
                // one value; any other layer needs at least one feature.
                return coverageLayer.Coverage != null && coverageLayer.Coverage.Components.Count > 0 &&
                       coverageLayer.Coverage.Components[0].Values.Count > 0;
            }
            return layer.DataSource != null && layer.DataSource.GetFeatureCount() > 0;
        }

        private void LayersCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Only changes of the list currently held are handled.
            if (!ReferenceEquals(sender, layers))
            {
                return;
            }
            var layer = e.Item as ILayer;
            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    AttachLayer(layer);
                    break;
                case NotifyCollectionChangeAction.Replace:
                    var oldLayer = e.OldItem as ILayer;
                    // A replaced layer keeps its map when it is still elsewhere in the list, that
                    // is, when it was listed more than once.
                    if (oldLayer != null && !layers.Contains(oldLayer))
                    {
                        oldLayer.Map = null;
                    }
                    AttachLayer(layer);
                    break;
                case NotifyCollectionChangeAction.Remove:
                    if (layer != null && !layers.Contains(layer))
                    {
                        layer.Map = null;
                    }
                    break;
            }
        }

        private void AttachLayer(ILayer layer)
        {
            if (layer == null)
            {
                return;
            }
            layer.Map = this;
            // Walking from a one-element array reaches every leaf layer inside a group, so nested
            // layers get the transformation too.
            foreach (var subLayer in GetAllLayers(new[] { layer }, false))
            {
                UpdateCoordinateTransformation(subLayer);
            }
            layer.RenderRequired = true;
        }

        private void UpdateCoordinateTransformation(ILayer layer)
        {
            // Without a map system, a layer system or a factory, the layer's current
            // transformation is left unchanged.
            if (coordinateSystem != null && layer.CoordinateSystem != null && CoordinateSystemFactory != null)
            {
                layer.CoordinateTransformation = GetTransformation(layer.CoordinateSystem, coordinateSystem);
            }
        }

        /// <summary>
        /// The transformation between the systems; null when they are the same.
        /// </summary>
        internal static GeoAPI.CoordinateSystems.Transformations.ICoordinateTransformation GetTransformation(ICoordinateSystem source, ICoordinateSystem target)
        {
            // Systems with equal WKT text count as the same and get no transformation; otherwise
            // the static factory must be set.
            return Equals(source.WKT, target.WKT) ? null : CoordinateSystemFactory.CreateTransformation(source, target);
        }

        private void SetRenderRequiredForAllLayers()
        {
            // The list can be null, since the Layers setter accepts null.
            if (layers == null)
            {
                return;
            }
            foreach (var layer in GetAllLayers(true))
            {
                layer.RenderRequired = true;
            }
        }
    }
}
