/*
 * Draws a set of point samples, each with X, Y and a value, as a vector layer through a swappable
 * primitives renderer, either as points or as numeric labels. Samples are read from the data
 * source when it is assigned and again on each FeaturesChanged event. Reads and renders are
 * serialized on one lock object. The envelope and min/max values are computed lazily and reset
 * when data or the coordinate transformation changes. OnRender hands the work to an
 * AsyncOffscreenRenderer, whose callback sets up the simplifier when the grid is flagged dirty,
 * draws, and switches to software rendering if the OpenGL renderer throws
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using ObraZo.Utils.ComponentModel;
using GeoAPI.Coverages;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using log4net;
using NetTopologySuite.CoordinateSystems.Transformations;
using NetTopologySuite.Extensions.Coverages;
using SharpMap.Api;
using SharpMap.CoordinateSystems.Transformations;
using SharpMap.Rendering;
using SharpMap.Styles;

namespace SharpMap.Layers
{
    public class PointCloudLayer : VectorLayer
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (PointCloudLayer));

        /// <summary>
        /// Sample list, replaced wholesale on data source assignment and on feature changes; vertex
        /// coordinates and values are read from it during rendering.
        /// </summary>
        private IList<IPointValue> samples;
        private IPrimitivesRenderer renderer = new OpenGLTaoRenderer();
        private RenderableGridSimplifier gridSimplifier;
        private readonly CoordinateTransformationCache transformationCache;
        /// <summary>
        /// Cached transformed extent; null means it must be recomputed on the next Envelope read.
        /// </summary>
        private Envelope envelope;
        /// <summary>
        /// Lazily filled by UpdateMinMaxValues; null means not yet computed for the current data
        /// source.
        /// </summary>
        private double? minValue;
        private double? maxValue;

        private IGridCoverageRenderer samplesRenderer;
        private RenderModeSamples renderMode;
        /// <summary>
        /// Set when samples or the transformation change, so the next render builds a new
        /// RenderableGridSimplifier.
        /// </summary>
        private bool renderableGridDirty;

        private PrimitivesRenderer renderTechnology = PrimitivesRenderer.Hardware;
        private AsyncOffscreenRenderer asyncRenderer;
        private bool renderAsynchronous = true;

        /// <summary>
        /// Guards samples, the cached envelope, the dirty flag and the primitives renderer across
        /// the render thread and property setters.
        /// </summary>
        private readonly object syncRoot = new object();

        public PointCloudLayer()
        {
            transformationCache = new CoordinateTransformationCache();
            // Going through the property setter also creates samplesRenderer, so rendering has a
            // renderer from the start.
            RenderMode = RenderModeSamples.Point;
            renderableGridDirty = true;
            Style.GeometryType = typeof (IPoint);
        }

        public override Envelope Envelope
        {
            get { return envelope ?? (envelope = GetEnvelope()); }
        }

        /// <summary>
        /// Builds the untransformed bounding box of all sample coordinates under the lock, then
        /// maps it into the map's coordinate system.
        /// </summary>
        private Envelope GetEnvelope()
        {
            lock (syncRoot)
            {
                var inputEnvelope = new Envelope();
                foreach (var sample in samples)
                {
                    inputEnvelope.ExpandToInclude(sample.X, sample.Y);
                }

                return TransformEnvelope(inputEnvelope);
            }
        }

        /// <summary>
        /// Without a transformation the input box is returned unchanged. Otherwise eight points are
        /// projected, the four corners and four edge midpoints, and the result is their bounding
        /// box; for a box (0,0)-(10,4) these are
        /// (0,0),(5,0),(10,0),(10,2),(10,4),(5,4),(0,4),(0,2).
        /// </summary>
        private Envelope TransformEnvelope(Envelope inputEnvelope)
        {
            if (CoordinateTransformation == null)
            {
                return inputEnvelope;
            }

            double minX = inputEnvelope.MinX;
            double maxX = inputEnvelope.MaxX;
            double midX = 0.5 * (minX + maxX);
            double minY = inputEnvelope.MinY;
            double maxY = inputEnvelope.MaxY;
            double midY = 0.5 * (minY + maxY);

            Coordinate[] coordinates = 
                {
                       new Coordinate(minX,minY),
                       new Coordinate(midX,minY),   //we're gonna want more, because if the transformation is non-linear,
                       new Coordinate(maxX,minY),   //this won't suffice to reliably convert the envelope. (It works like
                       new Coordinate(maxX,midY),   // this though).
                       new Coordinate(maxX,maxY),
                       new Coordinate(midX,maxY),
                       new Coordinate(minX,maxY),
                       new Coordinate(minX,midY)
                 }; 

            var transformed = CoordinateTransformation.MathTransform.TransformList(coordinates.Select(c => new[] {c.X, c.Y}).ToList());

            var outputEnvelope = new Envelope();
            foreach (var transCoordinates in transformed)
            {
                outputEnvelope.ExpandToInclude(new Coordinate(transCoordinates[0], transCoordinates[1]));
            }
                
            return outputEnvelope;
        }

        public override IFeatureProvider DataSource
        {
            get { return base.DataSource; }
            set
            {
                // Unhooks the old source first so its later changes no longer reach this layer.
                if (base.DataSource != null)
                {
                    base.DataSource.FeaturesChanged -= DataSourceOnFeaturesChanged;
                }
                // Cached extent and value range belong to the old data, so they are cleared before
                // any early return.
                envelope = null;
                minValue = null;
                maxValue = null;

                if (value == null)
                {
                    base.DataSource = null;
                    samples = new List<IPointValue>();
                    return;
                }
                // A source whose feature type is not IPointValue is dropped, leaving the layer
                // with no source and an empty sample list rather than a failed cast later.
                if (!typeof(IPointValue).IsAssignableFrom(value.FeatureType))
                {
                    base.DataSource = null;
                    samples = new List<IPointValue>();
                    return;
                }
                
                base.DataSource = value;
   
                if (base.DataSource != null)
                {
                    // Removing before adding keeps exactly one subscription, even if the same
                    // source is assigned again.
                    base.DataSource.FeaturesChanged -= DataSourceOnFeaturesChanged;

                    samples = base.DataSource.Features.Cast<IPointValue>().ToList();

                    base.DataSource.FeaturesChanged += DataSourceOnFeaturesChanged;
                }

                renderableGridDirty = true;
            }
        }

        /// <summary>
        /// Reloads all samples from the source and invalidates the grid and envelope; the min/max
        /// range is recomputed at once, all inside the lock so a render never sees half-updated
        /// state.
        /// </summary>
        private void DataSourceOnFeaturesChanged(object sender, EventArgs eventArgs)
        {
            lock (syncRoot)
            {
                samples = base.DataSource.Features.Cast<IPointValue>().ToList();
                renderableGridDirty = true;
                envelope = null;

                UpdateMinMaxValues();
            }
        }

        public override double MinDataValue
        {
            get
            {
                // First read after a reset computes both bounds together, so MaxDataValue is
                // filled as well.
                if (!minValue.HasValue)
                {
                    UpdateMinMaxValues();
                }
                return minValue.Value;
            }
        }

        public override double MaxDataValue
        {
            get
            {
                if (!maxValue.HasValue)
                {
                    UpdateMinMaxValues();
                }
                return maxValue.Value;
            }
        }

        private void UpdateMinMaxValues()
        {
            double min, max;
            UpdateMinMax(out min, out max);
            maxValue = max;
            minValue = min;
        }

        /// <summary>
        /// An empty sample list gives 0 for both bounds. Otherwise a single pass starts from the
        /// first sample; for values 3, -1, 7 the result is min -1, max 7.
        /// </summary>
        private void UpdateMinMax(out double min, out double max)
        {
            if (samples.Count == 0)
            {
                min = 0.0;
                max = 0.0;
                return;
            }
            
            min = samples[0].Value;
            max = samples[0].Value;

            foreach (var sample in samples)
            {
                min = Math.Min(min, sample.Value);
                max = Math.Max(max, sample.Value);
            }
        }

        /// <summary>
        /// The offscreen renderer is created on first render and kept; it receives the threaded
        /// callback, the current style and whether to run asynchronously.
        /// </summary>
        public override void OnRender(Graphics g, Api.IMap map)
        {
            if (asyncRenderer == null)
            {
                asyncRenderer = new AsyncOffscreenRenderer(this);
            }

            asyncRenderer.OnRender(g, map, OnRenderThreaded, Style, RenderAsynchronous);
        }

        private void OnRenderThreaded(Graphics g, IMap map, ITheme localTheme, IStyle localStyle)
        {
            lock (syncRoot)
            {
                if (renderableGridDirty)
                {
                    // The simplifier is built with the cache's projection delegate, so it follows
                    // the current transformation.
                    gridSimplifier = new RenderableGridSimplifier(transformationCache.PerformProjection);

// ReSharper disable once ConditionIsAlwaysTrueOrFalse
                    if (!OptimizeRendering)
                    {
                        // Requests optimization once there are 20000 or more samples.
                        OptimizeRendering = samples.Count >= 20000;
                    }
                    renderableGridDirty = false;
                }

                try
                {
                    // The world rectangle is given as left, bottom, Zoom as width, and height;
                    // with WorldTop 100 and WorldHeight 40 the bottom edge is 60.
                    renderer.BeginDraw(g, map.Size, new RectangleF(
                                                        (float)map.WorldLeft,
                                                        (float)(map.WorldTop - map.WorldHeight),
                                                        (float)map.Zoom,
                                                        (float)map.WorldHeight));

                    OnRenderCore(localTheme, localStyle);

                    renderer.EndDraw();
                }
                catch (InvalidOperationException e)
                {
                    // Only the OpenGL renderer is handled. Setting RenderTechnology disposes it
                    // and installs the GDI-based one, and RenderRequired asks for a redraw with
                    // it. Failures of any other renderer are rethrown.
                    if (renderer is OpenGLTaoRenderer)
                    {
                        // hardware rendering fails, let software rendering try to make things look good
                        RenderTechnology = PrimitivesRenderer.Software;
                        log.ErrorFormat("Hardware (OpenGL) rendering failed, falling back to software rendering: {0}", e.Message);
                        RenderRequired = true;
                        return;
                    }
                    throw;
                }
            }
        }

        [PropertyGrid]
        public bool RenderAsynchronous
        {
            get { return renderAsynchronous; }
            set
            {
                renderAsynchronous = value;
                // Reassigning the property disposes and recreates the primitives renderer and
                // flags a repaint.
                RenderTechnology = RenderTechnology;  //applying same technology, to make asyncRenderer get (de)activated
            }
        }

        [PropertyGrid]
        public RenderModeSamples RenderMode
        {
            get { return renderMode; }
            set
            {
                renderMode = value;
                // Point mode draws vertices with size 6. The two label modes differ only in the
                // boolean passed, which selects colored or mono labels. An undefined enum value
                // throws after renderMode has already been stored.
                switch (renderMode)
                {
                    case RenderModeSamples.Point:
                        samplesRenderer = new GridVertexPointCoverageRenderer(6); //pointsize depends on editor/tool
                        break;
                    case RenderModeSamples.ColoredNumbers:
                        samplesRenderer = new GridLabelCoverageRenderer(GridElementType.Vertices, true);
                        break;
                    case RenderModeSamples.MonoNumbers:
                        samplesRenderer = new GridLabelCoverageRenderer(GridElementType.Vertices, false);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value");
                }
                RenderRequired = true;
            }
        }

        /// <summary>
        /// Wraps samples as a vertex-only grid plus a parallel value list. If optimization applies,
        /// the simplifier may replace both, and vertexValues is passed by ref so values stay
        /// aligned with the returned vertices. The chosen samplesRenderer then draws through the
        /// current primitives renderer with the cached projection.
        /// </summary>
        private void OnRenderCore(ITheme localTheme, IStyle localStyle)
        {
            IList<double> vertexValues = new ValuesSelector(samples);

            IRenderableGrid renderableGrid = new SamplesRenderableGrid(samples);
            if (OptimizeRendering)
            {
                renderableGrid = gridSimplifier.GetQuadTreeOptimizedGrid(this, renderableGrid, 
                    GridElementType.Vertices, 6, true, ref vertexValues);
            }
            
            samplesRenderer.Render(renderer, renderableGrid, transformationCache.PerformProjection, localTheme, vertexValues, localStyle as VectorStyle);
        }
        
        [PropertyGrid]
        public PrimitivesRenderer RenderTechnology
        {
            get { return renderTechnology; }
            // The setter locks syncRoot, the same lock rendering holds.
            set
            {
                lock (syncRoot)
                {
                    // The previous renderer is disposed before a new one of the requested kind is
                    // created, so only one is held at a time.
                    if (renderer != null)
                    {
                        renderer.Dispose();
                    }

                    renderTechnology = value;

                    switch (value)
                    {
                        case PrimitivesRenderer.Software:
                            // Software rendering uses GDI primitives inside a
                            // WorldToScreenRendererWrapper.
                            renderer = new WorldToScreenRendererWrapper(new GdiPrimitivesRenderer());
                            break;
                        case PrimitivesRenderer.Hardware:
                            renderer = new OpenGLTaoRenderer();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("value");
                    }

                    RenderRequired = true;
                }
            }
        }

        /// <summary>
        /// The getter always returns false and the setter ignores its value, so rendering uses the
        /// full sample grid.
        /// </summary>
        public bool OptimizeRendering //((quadtree-based) simplification of volume, edge and line rendering
        {
            get
            {
                return false; //quad tree not suitable for sample grids
            }
            set
            {
                //don't set it
            }
        }

        public override ICoordinateTransformation CoordinateTransformation
        {
            get { return base.CoordinateTransformation; }
            // The same transformation goes to the base layer and to the projection cache used
            // during rendering. The grid and envelope are invalidated so both are rebuilt in the
            // new coordinate system.
            set
            {
                lock(syncRoot)
                {
                    base.CoordinateTransformation = value;
                    transformationCache.SetTransformation(value);
                    renderableGridDirty = true;
                    envelope = null;
                    RenderRequired = true;
                }
            }
        }

        /// <summary>
        /// The offscreen renderer is disposed first, then the primitives renderer, before the base
        /// layer releases the data source if asked.
        /// </summary>
        public override void Dispose(bool disposeDataSource)
        {
            if (asyncRenderer != null)
            {
                asyncRenderer.Dispose();
                asyncRenderer = null;
            }

            if (renderer != null)
            {
                renderer.Dispose();
                renderer = null;
            }
            base.Dispose(disposeDataSource);
        }

        /// <summary>
        /// Read-only grid that exposes sample coordinates as vertices only. NumEdges and NumCells
        /// are never assigned, so they stay 0, and every edge or cell lookup throws
        /// NotSupportedException.
        /// </summary>
        private class SamplesRenderableGrid: IRenderableGrid
        {
            private readonly IList<Coordinate> coordinates;

            public SamplesRenderableGrid(IList<IPointValue> samples)
            {
                // Coordinates are taken through a CoordinateSelector over the sample list given
                // here.
                coordinates = new CoordinateSelector(samples);
            }


            public IList<Coordinate> Vertices
            {
                get
                {
                    return coordinates;
                }
            }

            public int NumEdges { get; private set; }

            public bool IsEdgeBlocked(int edgeIndex)
            {
                return false;
            }

            public int NumCells { get; private set; }
            public int GetVertexFromIndexForEdge(int edgeIndex)
            {
                throw new NotSupportedException();
            }

            public int GetVertexToIndexForEdge(int edgeIndex)
            {
                throw new NotSupportedException();
            }

            public Coordinate GetCellCenter(int cellIndex)
            {
                throw new NotSupportedException();
            }

            public IList<int> GetCellIndicesForVertex(int vertexIndex)
            {
                throw new NotSupportedException();
            }

            public IList<int> GetVertexIndicesForCell(int cellIndex)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Values accepted by the RenderMode setter; any other value makes it throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public enum RenderModeSamples { Point, ColoredNumbers, MonoNumbers }
    }
}
