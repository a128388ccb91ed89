/*
 * Draws gridded data for a map through a primitives renderer that can be switched between hardware
 * and software at runtime. OnRender hands the OnRenderThreaded callback to an
 * AsyncOffscreenRenderer. That callback opens a draw on the current renderer with the map's world
 * window, lets the subclass draw through OnRenderCore, then closes the draw. Subclasses call
 * RenderValues, which wraps the theme so missing values come out transparent, may simplify the
 * grid through GridSimplifier, and passes it to a coverage renderer along with PerformProjection.
 * The renderer, the simplifier, the cached envelope and the transformation cache are shared state;
 * changing the render technology or the coordinate transformation resets them. A failed hardware
 * draw switches the layer to software rendering.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using GeoAPI;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using log4net;
using NetTopologySuite.Extensions.Properties;
using SharpMap.Api;
using SharpMap.CoordinateSystems.Transformations;
using SharpMap.Rendering;
using SharpMap.Rendering.Thematics;
using ObraZo.Utils;
using ObraZo.Utils.ComponentModel;

namespace SharpMap.Layers
{
    [ResourcesDisplayName(typeof(Resources), "DisplayName_Grid_layer")]
    public abstract class GridBaseLayer : Layer
    {
        /// <summary>
        /// One logger for all instances; it reports the hardware-to-software fallback and a missing
        /// theme.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof (GridBaseLayer));

        /// <summary>
        /// Holds the layer's current coordinate transformation for PerformProjection; the
        /// CoordinateTransformation setter keeps it up to date.
        /// </summary>
        private readonly CoordinateTransformationCache transformationCache;
        /// <summary>
        /// Field initializers run before the constructor body, so the constructor's
        /// RenderTechnology assignment disposes this instance and puts a new one in its place.
        /// </summary>
        protected IPrimitivesRenderer renderer = new OpenGLTaoRenderer();
        /// <summary>
        /// Created lazily by OnRenderThreaded and set to null by the CoordinateTransformation
        /// setter, so the next render builds a fresh one.
        /// </summary>
        protected RenderableGridSimplifier GridSimplifier;

        private PrimitivesRenderer renderTechnology = PrimitivesRenderer.Hardware;
        /// <summary>
        /// Cached extent in the transformation's target system; null means the next Envelope read
        /// recomputes it.
        /// </summary>
        protected Envelope envelope;
        private bool renderAsynchronous = true;
        /// <summary>
        /// Keeps the missing-theme error from being logged on every frame; RenderValues clears it
        /// once a theme is present again.
        /// </summary>
        private bool themeIsNullMessageShown;
        protected abstract IRenderableGrid GetRenderableGrid();
        protected abstract void OnRenderCore(Graphics g, ITheme theme);

        protected GridBaseLayer()
        {
            // Goes through the setter, which builds the renderer and sets RenderRequired.
            RenderTechnology = PrimitivesRenderer.Hardware;
            transformationCache = new CoordinateTransformationCache();
            // Cell value that RenderValues treats as missing and draws transparent; it can be
            // changed after construction.
            MissingValue = -999d;
        }

        public override void OnRender(Graphics g, IMap map)
        {
            // Created on first render; Dispose sets it back to null, so a later render creates a
            // new one.
            if (asyncRenderer == null)
            {
                asyncRenderer = new AsyncOffscreenRenderer(this);
            }

            // Passes the drawing callback and the RenderAsynchronous flag to the offscreen
            // renderer.
            asyncRenderer.OnRender(g, map, OnRenderThreaded, null, RenderAsynchronous);
        }

        /// <summary>
        /// Synchronized locks on this instance, so a draw never overlaps the RenderTechnology or
        /// CoordinateTransformation setters, which are also synchronized and replace renderer and
        /// GridSimplifier.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnRenderThreaded(Graphics g, IMap map, ITheme theme, IStyle localStyle)
        {
            if (map.Center == null)
            {
                throw new ApplicationException("Cannot render map. View center not specified");
            }
            if (GridSimplifier == null)
            {
                // The simplifier gets PerformProjection, so it simplifies in the transformed
                // coordinates.
                GridSimplifier = new RenderableGridSimplifier(PerformProjection);    
            }

            try
            {
                // The rectangle is the bottom-left corner plus size, with map.Zoom as the width.
                // For example, WorldLeft 100, WorldTop 500, WorldHeight 200 and Zoom 300 give
                // (100, 300, 300, 200).
                renderer.BeginDraw(g, map.Size, new RectangleF((float)map.WorldLeft, (float)(map.WorldTop - map.WorldHeight), (float)map.Zoom, (float)map.WorldHeight));
                this.OnRenderCore(g, theme);
                renderer.EndDraw();
            }
            catch (InvalidOperationException e)
            {
                // Only the hardware renderer gets a fallback; any other renderer rethrows.
                // Exceptions of other types are not caught here, and EndDraw is skipped when
                // drawing fails.
                if (!(renderer is OpenGLTaoRenderer)) throw;

                // The setter disposes the failed hardware renderer and creates the GDI-based one;
                // this frame is left undrawn.
                RenderTechnology = PrimitivesRenderer.Software;

                log.ErrorFormat("Hardware (OpenGL) rendering of layer '{0}' failed, falling back to software rendering: {1}", Name, e.Message);
                // Asks for a new frame so the software renderer draws what the failed draw did
                // not.
                RenderRequired = true;
            }
        }

        #region GUI properties

        /// <summary>Enable or disable asynchronous rendering</summary>
        [PropertyGrid]
        [ResourcesCategory(typeof(Resources), "Category_Rendering")]
        [ResourcesDisplayName(typeof(Resources), "DisplayName_RenderAsynchronous")]
        [ResourcesDescription(typeof(Resources), "Description_RenderAsynchronous")]
        public bool RenderAsynchronous
        {
            get { return renderAsynchronous; }
            set
            {
                renderAsynchronous = value;
                // Assigning the property to itself runs its setter, which disposes and recreates
                // the renderer and flags a redraw.
                RenderTechnology = RenderTechnology; // force reinit renderer
            }
        }

        /// <summary>Select rendering technology</summary>
        [PropertyGrid]
        [ResourcesCategory(typeof(Resources), "Category_Rendering")]
        [ResourcesDisplayName(typeof(Resources), "DisplayName_RenderTechnology")]
        [ResourcesDescription(typeof(Resources), "Description_RenderTechnology")]
        public PrimitivesRenderer RenderTechnology
        {
            get { return renderTechnology; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // renderer is null after Dispose, so there is nothing to release in that case.
                if (renderer != null)
                {
                    renderer.Dispose();
                }
            
                renderTechnology = value;

                switch (value)
                {
                    case (PrimitivesRenderer.Software):
                        // GDI primitives are wrapped in WorldToScreenRendererWrapper before use.
                        renderer = new WorldToScreenRendererWrapper(new GdiPrimitivesRenderer());
                        break;
                    case (PrimitivesRenderer.Hardware):
                        renderer = new OpenGLTaoRenderer();
                        break;
                    default:
                        // Any enum value other than Software or Hardware throws.
                        throw new ArgumentOutOfRangeException("value");
                }

                RenderRequired = true;
            }
        }

        public override ICoordinateTransformation CoordinateTransformation
        {
            get
            {
                return base.CoordinateTransformation;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                base.CoordinateTransformation = value;
                // Drops the cached extent so the next Envelope read computes it in the new target
                // system.
                envelope = null;

                RenderRequired = true;
                // The transformation cache and the simplifier both depend on the transformation.
                // The cache is updated in place and the simplifier is dropped so the next render
                // rebuilds it.
                transformationCache.SetTransformation(value);
                GridSimplifier = null;
            }
        }

        #endregion

        #region Async map coordinateSystem transformation

        /// <summary>
        /// Used for asynchronous rendering to be able to cancel
        /// </summary>
        public AsyncOffscreenRenderer asyncRenderer { get; set; }

        #endregion

        public override Envelope Envelope
        {
            get
            {
                // Computed on first read and cached until the transformation changes. An empty
                // result is also cached, because it is non-null.
                return envelope ?? (envelope = CalculateEnvelope(GetRenderableGrid()));
            }
        }

        /// <summary>
        /// Geographic projection wher we reproject from source to target transformation (using 
        /// the current transformation)
        /// </summary>
        /// <param name="world"></param>
        /// <returns></returns>
        protected Coordinate PerformProjection(Coordinate world)
        {
            // Delegates to the transformation cache, which holds whatever transformation was last
            // set.
            return transformationCache.PerformProjection(world);
        }

        private Envelope CalculateEnvelope(IRenderableGrid grid)
        {
            var result = new Envelope();
            // With a null grid, null vertices or no vertices, the result is an empty envelope with
            // no transformation applied.
            if (grid == null || grid.Vertices == null || grid.Vertices.Count == 0) return result;
            // Builds the bounding box in the grid's source coordinates before any transformation.
            foreach (var vertice in grid.Vertices)
                result.ExpandToInclude(vertice.X, vertice.Y);

            return TransformEnvelope(result);
        }

        private Envelope TransformEnvelope(Envelope inputEnvelope)
        {
            // With no transformation, the source-space box is already in map coordinates.
            if (CoordinateTransformation == null) return inputEnvelope;

            var xmin = inputEnvelope.MinX;
            var xmax = inputEnvelope.MaxX;
            var xmid = 0.5 * (xmin + xmax);

            var ymin = inputEnvelope.MinY;
            var ymax = inputEnvelope.MaxY;
            var ymid = 0.5 * (ymin + ymax);

            // Samples eight points around the boundary: the four corners and the four edge
            // midpoints. For x 0..10 and y 0..4 these are (0,0), (5,0), (10,0), (10,2), (10,4),
            // (5,4), (0,4), (0,2). The midpoints catch edges that bulge outward after a nonlinear
            // transform.
            var coordinates = new[]
                                  {
                                      new Coordinate(xmin, ymin), new Coordinate(xmid, ymin), new Coordinate(xmax, ymin),
                                      new Coordinate(xmax, ymid), new Coordinate(xmax, ymax), new Coordinate(xmid, ymax),
                                      new Coordinate(xmin, ymax), new Coordinate(xmin, ymid),
                                  };

            //compute bounding box of all coordinates on the transformation target coordinate system
            var cornerCoordinates = CoordinateTransformation.MathTransform.TransformList(coordinates.Select(c => new []
                                                                                                                      {
                                                                                                                          c.X, c.Y
                                                                                                                      }).ToList());
            // The result is the bounding box of the eight transformed points.
            var transformedEnvelope = new Envelope();
            foreach (var cornerCoordinate in cornerCoordinates)
            {
                transformedEnvelope.ExpandToInclude(new Coordinate(cornerCoordinate[0], cornerCoordinate[1]));
            }

            return transformedEnvelope;
        }

        public double MissingValue { get; set; }

        protected void RenderValues(IGridCoverageRenderer coverageRenderer, ITheme localTheme, IList<double> values)
        {
            // With no theme nothing is drawn. The error is logged once, until a theme is present
            // again.
            if (localTheme == null)
            {
                if (!themeIsNullMessageShown)
                {
                    log.ErrorFormat("Can not render layer {0}, theme is not set.", Name);

                    themeIsNullMessageShown = true;
                }
                return;
            }

            // Resets the flag so that a later loss of the theme is logged again.
            themeIsNullMessageShown = false;


            // The wrapper draws cells matching MissingValue, or NaN cells, as transparent, but
            // only for gradient themes.
            var transparentMissingValueTheme = new TransparentMissingValueTheme(localTheme, MissingValue);

            // Values are reduced only when the coverage renderer asks for it and a value list was
            // supplied.
            var reduceValues = coverageRenderer.ReduceValues && values != null;
            var originalGrid = GetRenderableGrid();
            // values is passed by reference so the quad-tree path can hand back a list that
            // matches the simplified grid. The regular-grid path leaves the caller's list
            // unchanged.
            var optimizedGrid = GetOptimizeddGrid(originalGrid,
                                                  coverageRenderer.ElementTypeToReduceBeforeRendering,
                                                  coverageRenderer.FixedPixelSizeOfElements,
                                                  reduceValues,
                                                  ref values,
                                                  transparentMissingValueTheme);

            coverageRenderer.Render(renderer, optimizedGrid, PerformProjection, transparentMissingValueTheme, values, null);
        }

        /// <summary>
        /// Entry point for subclasses that need only the geometry. It never reduces values and
        /// discards the value list.
        /// </summary>
        protected IRenderableGrid GetOptimizeddGrid(IRenderableGrid renderableGrid, 
                                                    GridElementType elementType, 
                                                    int fixedSize = -1)
        {
            IList<double> values = null;
            return GetOptimizeddGrid(renderableGrid, elementType, fixedSize, false, ref values);
        }

        private IRenderableGrid GetOptimizeddGrid(IRenderableGrid renderableGrid, 
                                                  GridElementType elementType, 
                                                  int fixedSize, 
                                                  bool reduceValues, 
                                                  ref IList<double> values,
                                                  ITheme localTheme = null)
        {
            // OptimizeRendering defaults to false, so the original grid is used unless it is
            // switched on.
            if (!OptimizeRendering) return renderableGrid;
            var coverageLayer = this as ICoverageLayer;
            // Coverage layers backed by a regular grid coverage use the simplifier's regular-grid
            // path. If that returns null, the original grid is used.
            if (coverageLayer != null && coverageLayer.Coverage is IRegularGridCoverage)
            {
                IRenderableGrid simplifiedGrid = GridSimplifier.GetOptimizedGridForRegularGridCoverage(this,
                                                                                      elementType,
                                                                                      fixedSize,
                                                                                      values,
                                                                                      localTheme ?? theme);
                return simplifiedGrid ?? renderableGrid;
            }


            // Every other grid goes through the quad-tree simplification, which may also reduce
            // the value list.
            return GridSimplifier.GetQuadTreeOptimizedGrid(this,
                                                           renderableGrid,
                                                           elementType,
                                                           fixedSize,
                                                           reduceValues, 
                                                           ref values);
        }

        #region GUI properties

        /// <summary>
        /// Off by default, because the auto-property starts as false.
        /// </summary>
        [PropertyGrid]
        [ResourcesCategory(typeof(Resources), "Category_Rendering")]
        [ResourcesDisplayName(typeof(Resources), "DisplayName_OptimizeRendering")]
        [ResourcesDescription(typeof(Resources), "Description_OptimizeRendering")]
        public bool OptimizeRendering { get; set; }

        /// <summary>
        /// Only forwards to the base layer; the override exists to attach the property-grid
        /// attributes.
        /// </summary>
        [PropertyGrid]
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "DisplayName_Opacity")]
        [ResourcesDescription(typeof(Resources), "Description_Opacity")]
        public override float Opacity
        {
            get { return base.Opacity; }
            set { base.Opacity = value; }
        }

        #endregion

        #region destructor

        /// <summary>
        /// Releases the async renderer before the primitives renderer it draws with. Both fields
        /// are then nulled, so a second Dispose skips them.
        /// </summary>
        public override void Dispose(bool disposeDataSource)
        {
            // stop renderer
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

        #endregion

        [PropertyGrid]
        [ResourcesCategory(typeof(Resources), "Category_Coordinates")]
        [ResourcesDisplayName(typeof(Resources), "DisplayName_MapCoordinateSystem")]
        [ResourcesDescription(typeof(Resources), "Description_MapCoordinateSystem")]
        public string MapCoordinateSystem
        {
            get
            {
                // Shows the target system's name, or the resource text for empty in angle brackets
                // when there is no transformation or no target.
                if (CoordinateTransformation != null && CoordinateTransformation.TargetCS != null)
                    return CoordinateTransformation.TargetCS.Name;
                return string.Format("<{0}>", Resources.Shared_empty);
            }
        }

        [PropertyGrid]
        [ResourcesCategory(typeof(Resources), "Category_Coordinates")]
        [ResourcesDisplayName(typeof(Resources), "DisplayName_LayerCoordinateSystem")]
        [ResourcesDescription(typeof(Resources), "Description_LayerCoordinateSystem")]
        public string LayerCoordinateSystem
        {
            get
            {
                // Shows the layer's own coordinate system, with the same empty placeholder as
                // MapCoordinateSystem.
                if (CoordinateSystem != null)
                    return CoordinateSystem.Name;
                return string.Format("<{0}>", Resources.Shared_empty);
            }
        }

        #region Nested type: TransparentMissingValueTheme

        /// <summary>
        /// Wraps the gridded or feature-based theme to avoid rendering with the color of the lowest value for missing values. 
        /// Missing values are rendered transparently.
        /// </summary>
        private class TransparentMissingValueTheme : ITheme, ICloneable
        {
            /// <summary>
            /// Every member forwards to this theme except GetFillColor, which may replace the color
            /// with Transparent.
            /// </summary>
            private readonly ITheme theme;

            public TransparentMissingValueTheme(ITheme theme, double missingValue)
            {
                this.theme = theme;
                MissingValue = missingValue;
            }

            public double MissingValue { get; private set; }

            #region Implementation of ICloneable

            public object Clone()
            {
                // Clones the wrapped theme as well. Clone throws InvalidCastException if the
                // wrapped theme is not ICloneable.
                return new TransparentMissingValueTheme((ITheme) ((ICloneable) theme).Clone(), MissingValue);
            }

            #endregion

            #region Implementation of ITheme

            public IStyle GetStyle(GeoAPI.Extensions.Feature.IFeature feature)
            {
                return theme.GetStyle(feature);
            }

            public IStyle GetStyle<T>(T value) where T : IComparable, IComparable<T>
            {
                return theme.GetStyle(value);
            }

            public ObraZo.Utils.Collections.Generic.IEventedList<IThemeItem> ThemeItems
            {
                get { return theme.ThemeItems; }
                set { theme.ThemeItems = value; }
            }

            public Color GetFillColor<T>(T value) where T : IComparable
            {
                // Only GradientTheme with a double value is checked; other themes and value types
                // go straight to the wrapped theme.
                if (theme is GradientTheme && value is double && IsMissingValue(Convert.ToDouble(value)))
                {
                    return Color.Transparent;
                }

                return theme.GetFillColor(value);
            }

            public string AttributeName
            {
                get { return theme.AttributeName; }
            }

            public void ScaleTo(double min, double max)
            {
                theme.ScaleTo(min, max);
            }

            #endregion

            private bool IsMissingValue(double value)
            {
                // NaN is always treated as missing, whatever MissingValue is.
                if (double.IsNaN(value))
                {
                    return true;
                }

                // Uses a relative tolerance: missing when |v − m| ≤ 1e-5·|v + m|. With m = −999, v
                // = −999.005 gives 0.005 ≤ 0.01998, so it is missing, while v = −998.9 gives 0.1,
                // so it is not. With m = 0 only exactly 0 matches, and with m = NaN only NaN
                // values match.
                return !double.IsNaN(MissingValue) && Math.Abs(value - MissingValue) <= 1e-05 * Math.Abs(value + MissingValue);
            }
        }

        #endregion
    }
}
