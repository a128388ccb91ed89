/*
 * Holds an evented list of sub-layers and acts as one layer over them. Map, coordinate
 * transformation and disposal are passed down to every sub-layer, while envelope, coordinate
 * system and data range are gathered from them. While LayersReadOnly is set, the list's changing
 * event cancels adds, removes and replaces. Its changed event gives new layers the group's map and
 * marks the group for rendering. RenderRequired also becomes true when the visible sub-layers
 * differ from those recorded by the last OnRender. OnRender draws them in reverse order so the
 * first ends up on top.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Geometries;
using log4net;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using SharpMap.Api;
using SharpMap.Api.Layers;

namespace SharpMap.Layers
{
    /// <summary>
    /// A layer of layers, drawn the first on top. With <see cref="LayersReadOnly"/> the layers
    /// cannot be added or removed, except inside <see cref="ChangeSubLayers"/>.
    /// </summary>
    [Entity]
    public class GroupLayer : Layer, IGroupLayer
    {
        /// <summary>
        /// Warns about blocked changes and records sub-layers whose envelope fails.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(GroupLayer));

        /// <summary>
        /// Hooked to its CollectionChanging and CollectionChanged events by the Layers setter.
        /// </summary>
        private IEventedList<ILayer> layers;

        /// <summary>
        /// The sub-layers shown when the group was drawn last (<see cref="GetShownLayersKey"/>).
        /// </summary>
        private int drawnLayers;

        public GroupLayer() : this("group layer")
        {
        }

        public GroupLayer(string name) : base(name)
        {
            // Goes through the setter so the new list is hooked.
            Layers = new EventedList<ILayer>();
        }

        public virtual IEventedList<ILayer> Layers
        {
            get { return layers; }
            set
            {
                if (layers != null)
                {
                    // Unhooks the old list so its changes no longer reach this group.
                    layers.CollectionChanging -= LayersCollectionChanging;
                    layers.CollectionChanged -= LayersCollectionChanged;
                }
                layers = value;
                if (layers != null)
                {
                    layers.CollectionChanging += LayersCollectionChanging;
                    layers.CollectionChanged += LayersCollectionChanged;
                    // Layers already in the new list get the group's map here, because the changed
                    // event only covers layers added later.
                    foreach (var layer in layers)
                    {
                        layer.Map = Map;
                    }
                }
            }
        }

        public virtual bool LayersReadOnly { get; set; }

        /// <summary>
        /// Runs the change of the sub-layers with <see cref="LayersReadOnly"/> lifted.
        /// </summary>
        public virtual void ChangeSubLayers(Action change)
        {
            // The old value is restored in finally, so a change that throws still leaves the flag
            // as it was. Nested calls each restore their own saved value.
            var wasReadOnly = LayersReadOnly;
            LayersReadOnly = false;
            try
            {
                change();
            }
            finally
            {
                LayersReadOnly = wasReadOnly;
            }
        }

        [Aggregation]
        public override IMap Map
        {
            get { return base.Map; }
            set
            {
                base.Map = value;
                if (layers != null)
                {
                    foreach (var layer in layers)
                    {
                        // A sub-layer that is itself a GroupLayer passes the map further down
                        // through this same setter.
                        layer.Map = value;
                    }
                }
            }
        }

        public override ICoordinateTransformation CoordinateTransformation
        {
            get { return base.CoordinateTransformation; }
            set
            {
                base.CoordinateTransformation = value;
                // Every sub-layer gets the same transformation, replacing its own.
                foreach (var layer in layers)
                {
                    layer.CoordinateTransformation = value;
                }
            }
        }

        public override ICoordinateSystem CoordinateSystem
        {
            // The first sub-layer that has a system decides, and the result is null when none has
            // one. The base value is never used.
            get { return layers.Select(l => l.CoordinateSystem).FirstOrDefault(cs => cs != null); }
        }

        /// <summary>
        /// Required when a visible sub-layer must be drawn anew, or other sub-layers are shown than
        /// when the group was drawn.
        /// </summary>
        [NoNotifyPropertyChange]
        public override bool RenderRequired
        {
            // Comparing the key with the one saved at the last draw catches a layer that has been
            // shown, hidden, added, removed or moved since then. drawnLayers starts at 0, so a
            // group that has never been drawn is normally reported as required.
            get { return base.RenderRequired || (layers != null && (layers.Any(l => l.Visible && l.RenderRequired) || drawnLayers != GetShownLayersKey())); }
            set { base.RenderRequired = value; }
        }

        private int GetShownLayersKey()
        {
            // Folds the identity hash codes of the visible layers, in list order, as key*31+h
            // starting from 17, so order matters. Layers a and b give (17*31+ha)*31+hb. Equal keys
            // are treated as the same shown layers.
            return layers.Where(l => l.Visible).Aggregate(17, (key, l) => key * 31 + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(l));
        }

        public override Envelope Envelope
        {
            get
            {
                Envelope envelope = null;
                // Layers whose envelope throws, is null or is a null envelope are left out. When
                // none remain the result is null, not an empty envelope.
                foreach (var layerEnvelope in layers.Select(SafeEnvelope).Where(e => e != null && !e.IsNull))
                {
                    if (envelope == null)
                    {
                        envelope = new Envelope();
                    }
                    envelope.ExpandToInclude(layerEnvelope);
                }
                return envelope;
            }
        }

        public override double MinDataValue
        {
            get
            {
                // Only layers from GetAllLayers(false) that have a coverage, or a data source with
                // features, count. Ranges 2..5 and -1..3 give a minimum of -1, and with no such
                // layers the result is 0.
                var withData = LayersWithData().ToList();
                return withData.Count > 0 ? withData.Min(l => l.MinDataValue) : 0.0;
            }
        }

        public override double MaxDataValue
        {
            get
            {
                var withData = LayersWithData().ToList();
                // Uses the same layers as MinDataValue; ranges 2..5 and -1..3 give 5.
                return withData.Count > 0 ? withData.Max(l => l.MaxDataValue) : 0.0;
            }
        }

        /// <summary>
        /// Draws the visible sub-layers, the layer with the lowest render order (then the first)
        /// on top.
        /// </summary>
        public override void OnRender(Graphics g, IMap map)
        {
            // Records the shown layers before drawing, so RenderRequired compares later changes
            // against this draw.
            drawnLayers = GetShownLayersKey();
            // Sorted by highest RenderOrder first and, at equal order, by last index first. Later
            // draws cover earlier ones, so orders [0,0,1] draw index 2, then 1, then 0, which
            // leaves index 0 on top.
            var ordered = layers.Select((l, i) => new { Layer = l, Index = i })
                                .OrderByDescending(x => x.Layer.RenderOrder)
                                .ThenByDescending(x => x.Index)
                                .Select(x => x.Layer)
                                .Where(l => l.Visible)
                                .ToList();
            foreach (var layer in ordered)
            {
                // A sub-layer without a map gets the map being drawn; one that already has a map
                // keeps it.
                if (layer.Map == null)
                {
                    layer.Map = map;
                }
                SharpMap.Map.DrawLayer(g, layer);
            }
        }

        public virtual IEnumerable<ILayer> GetAllLayers(bool includeGroupLayers)
        {
            return SharpMap.Map.GetAllLayers(layers, includeGroupLayers);
        }

        public override IEnumerable<GeoAPI.Extensions.Feature.IFeature> GetFeatures(IGeometry geometry, bool useCustomRenderers = true)
        {
            // Only visible sub-layers are searched, and the result is built at once rather than
            // lazily.
            return layers.Where(l => l.Visible).SelectMany(l => l.GetFeatures(geometry, useCustomRenderers)).ToList();
        }

        public override object Clone()
        {
            var clone = (GroupLayer) base.Clone();
            clone.LayersReadOnly = false;
            // Every sub-layer is cloned into a new list, so the clone shares no sub-layers with
            // this group.
            clone.Layers = new EventedList<ILayer>(layers.Select(l => (ILayer) l.Clone()));
            clone.LayersReadOnly = LayersReadOnly;
            return clone;
        }

        public override void Dispose(bool disposeDataSource)
        {
            // Only sub-layers that are Layer instances are disposed; other ILayer kinds are left
            // alone. The sub-layers are disposed first, then the group.
            foreach (var layer in layers.OfType<Layer>())
            {
                layer.Dispose(disposeDataSource);
            }
            base.Dispose(disposeDataSource);
        }

        private IEnumerable<ILayer> LayersWithData()
        {
            return GetAllLayers(false).Where(l => (l is ICoverageLayer && ((ICoverageLayer) l).Coverage != null) ||
                                                  (l.DataSource != null && l.DataSource.GetFeatureCount() > 0));
        }

        private static Envelope SafeEnvelope(ILayer layer)
        {
            try
            {
                // An exception from a sub-layer's Envelope is logged at debug level and treated as
                // having no extent.
                return layer.Envelope;
            }
            catch (Exception e)
            {
                log.DebugFormat("No extent of layer {0}: {1}", layer.Name, e.Message);
                return null;
            }
        }

        private void LayersCollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Only the group's own list is guarded, and any other action passes even while
            // read-only. Setting Cancel leaves the list unchanged.
            if (ReferenceEquals(sender, layers) && LayersReadOnly &&
                (e.Action == NotifyCollectionChangeAction.Add || e.Action == NotifyCollectionChangeAction.Remove ||
                 e.Action == NotifyCollectionChangeAction.Replace))
            {
                log.WarnFormat("The layers of group layer {0} cannot be changed.", Name);
                e.Cancel = true;
            }
        }

        private void LayersCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (!ReferenceEquals(sender, layers))
            {
                return;
            }
            var layer = e.Item as ILayer;
            // Only an added or replacing layer gets the group's map; a removed layer keeps its
            // own.
            if (layer != null && (e.Action == NotifyCollectionChangeAction.Add || e.Action == NotifyCollectionChangeAction.Replace))
            {
                layer.Map = Map;
            }
            // Any change to the group's own list marks the group for rendering.
            RenderRequired = true;
        }
    }
}
