/*
 * Base for layers that draw a curvilinear or regular grid coverage, keeping a lazily built
 * renderable grid, the value range and a color theme in step with the coverage. Setting Coverage
 * subscribes to its change events; property changes drop the cached grid and envelope, while value
 * changes only set flags. Those flags are acted on at the next OnRender, which refreshes the theme
 * before the base render calls OnRenderCore. Values to draw come from the first component,
 * filtered to the selected time when the coverage is time dependent, and are expanded to one value
 * per entry of the grid's vertex index list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Units;
using ObraZo.Utils;
using ObraZo.Utils.Editing;
using ObraZo.Utils.Reflection;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Features;
using NetTopologySuite.Geometries;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Editors;
using SharpMap.Rendering;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;

namespace SharpMap.Layers
{
    public abstract class CurvilinearCoverageBaseLayer : GridBaseLayer, ICoverageLayer, ITimeNavigatable
    {
        /// <summary>
        /// Set when the coverage or its values change; cleared and acted on in OnRender so the
        /// theme is recomputed at most once per render.
        /// </summary>
        private bool updateThemeRequired;

        protected abstract IGridCoverageRenderer Renderer { get; }
        private double min;
        private double max;
        private IRenderableGrid curvilinearRenderableGrid;
        private ICoverage coverage;
        /// <summary>
        /// Guards min and max so the first read of MinValue or MaxValue computes both; UpdateTheme
        /// also refreshes them.
        /// </summary>
        protected bool MinMaxInitialized { get; set; }

        /// <summary>
        /// Holds the member name of the coordinate system property, compared against
        /// PropertyChanged names so a coordinate system change rebuilds the grid.
        /// </summary>
        private static readonly string CoordinateSystemPropertyName;

        static CurvilinearCoverageBaseLayer()
        {
            CoordinateSystemPropertyName = TypeUtils.GetMemberName<IDiscreteGridPointCoverage>(g => g.CoordinateSystem);
        }

        protected CurvilinearCoverageBaseLayer()
        {
            MinMaxInitialized = false;
            FeatureEditor = new FeatureEditor();
        }

        public ICoverage Coverage
        {
            get => coverage;
            // Handlers are moved from the old coverage to the new one, and the cached grid is
            // dropped so the next GetRenderableGrid builds it from the new coverage.
            set
            {
                if (coverage != null)
                {
                    coverage.PropertyChanged -= CurvilinearCoverageBaseLayer_PropertyChanged;
                    coverage.ValuesChanged -= CoverageOnValuesChanged;
                }
                coverage = value;
                curvilinearRenderableGrid = null;
                if (coverage != null)
                {
                    envelope = null;

                    // Subscribe to events from coverage
                    coverage.PropertyChanged += CurvilinearCoverageBaseLayer_PropertyChanged;
                    coverage.ValuesChanged += CoverageOnValuesChanged;

                    updateThemeRequired = true;

                    if (coverage.Components.Count > 0)
                    {
                        // The first component's no-data value sets MissingValue, with NaN used
                        // when none is defined.
                        if (coverage.Components[0].NoDataValue == null)
                        {
                            MissingValue = Double.NaN; // convention of missing value
                        }
                        else
                        {
                            MissingValue = Convert.ToDouble(coverage.Components[0].NoDataValue);
                        }
                    }
                }
            }
        }

        public override ICoordinateSystem CoordinateSystem => (Coverage != null) ? Coverage.CoordinateSystem : null;

        /// <summary>
        /// Uses the stored coverage, not the sender. Changes during editing are ignored; the
        /// IsEditing change that arrives when editing ends, or a coordinate system change,
        /// invalidates the grid and envelope so both are rebuilt on demand.
        /// </summary>
        private void CurvilinearCoverageBaseLayer_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (coverage.IsEditing)
            {
                return;
            }

            if (e.PropertyName == @"IsEditing" ||
                e.PropertyName == CoordinateSystemPropertyName)
            {
                curvilinearRenderableGrid = null; // force recreate when feature is edited
                envelope = null;
            }
        }

        /// <summary>
        /// Only flags work here; the theme is rescaled in the next OnRender rather than on every
        /// change.
        /// </summary>
        private void CoverageOnValuesChanged(object sender, FunctionValuesChangingEventArgs functionValuesChangingEventArgs)
        {
            updateThemeRequired = true;
            RenderRequired = true;
        }

        public override void Dispose(bool disposeDataSource)
        {
            // Unsubscribing keeps the coverage from holding this layer through its event handlers
            // after disposal.
            if (coverage != null)
            {
                coverage.PropertyChanged -= CurvilinearCoverageBaseLayer_PropertyChanged;
                coverage.ValuesChanged -= CoverageOnValuesChanged;
            }
            base.Dispose(disposeDataSource);
        }

        protected override IRenderableGrid GetRenderableGrid()
        {
            // Built once and cached until the coverage or its geometry-related properties change.
            return curvilinearRenderableGrid ?? (curvilinearRenderableGrid = CreateRenderableGrid(coverage));
        }

        private static IRenderableGrid CreateRenderableGrid(ICoverage coverage)
        {
            if (coverage == null)
            {
                return null;
            }

            // Both supported coverage types go to the same factory; any other non-null coverage
            // type throws.
            if (coverage is IDiscreteGridPointCoverage)
            {
                return CurvilinearRenderableGrid.Create(coverage);
            }

            if(coverage is IRegularGridCoverage)
            {
                return CurvilinearRenderableGrid.Create(coverage);
            }

            throw new ArgumentException("Curvilinear grid coverage of type " + coverage.GetType() + " is not supported");
        }

        protected override void OnRenderCore(Graphics g, ITheme themeToRender)
        {
            RenderValues(Renderer, themeToRender, GetValuesToRender());
        }

        public override void OnRender( Graphics g, IMap map )
        {
            // The flag is cleared before UpdateTheme so a theme update is attempted once per
            // change.
            if (updateThemeRequired)
            {
                updateThemeRequired = false;
                UpdateTheme();
            }
            base.OnRender(g, map);
        }

        #region ICoverageLayer Members

        public IComparable MinValue
        {
            get
            {
                if (!MinMaxInitialized)
                {
                    GetMinMax(out min, out max);
                    MinMaxInitialized = true;
                }
                return min;
            }
        }

        public IComparable MaxValue
        {
            get
            {
                if (!MinMaxInitialized)
                {
                    GetMinMax(out min, out max);
                    MinMaxInitialized = true;
                }
                return max;
            }
        }

        #endregion

        /// <summary>
        /// fetch the minimum and maximum of the coverage
        /// </summary>
        /// <param name="pMin"></param>
        /// <param name="pMax"></param>
        protected virtual void GetMinMax(out double pMin, out double pMax)
        {
            // Expects a coverage with at least one component; only the first is used, and an empty
            // value set gives a range of 0 to 0.
            var component = Coverage.Components[0];
            if (component.Values.Count > 0)
            {
                pMin = Convert.ToDouble(component.MinValue);
                pMax = Convert.ToDouble(component.MaxValue);
            }
            else
            {
                pMin = 0.0;
                pMax = 0.0;             
            }
        }

        private void UpdateTheme()
        {
            // An existing gradient theme is only rescaled to the current range, and a NaN bound
            // leaves it as is; other theme types are left untouched.
            if (Theme != null)
            {
                if (Theme is GradientTheme)
                {
                    var pTheme = theme as GradientTheme;
                    if (pTheme != null)
                    {
                        GetMinMax(out min, out max);
                        MinMaxInitialized = true;
                        if (double.IsNaN(min) || double.IsNaN(max))
                        {
                            return;
                        }

                        pTheme.ScaleTo(min, max);
                    }
                }
            }
            else
            {
                // Without a theme, nothing is created until the coverage holds values and both
                // bounds are numbers; then a gradient theme using the Rainbow5 color blend is
                // built between min and max.
                if (Coverage.GetValues().Count == 0)
                {
                    return;
                }

                AutoUpdateThemeOnDataSourceChanged = true;

                GetMinMax(out min, out max); 
                MinMaxInitialized = true;

                if (double.IsNaN(min) || double.IsNaN(max))
                {
                    return;
                }

                var style = new VectorStyle
                {
                    GeometryType = typeof(GeoAPI.Geometries.IPoint)
                };

                Theme = ThemeFactory.CreateGradientTheme("value", style, ColorBlend.Rainbow5, (float)min, (float)max, 1, 1, false, true, 12);
            }
        }

        #region ITimeNavigatable members

        public virtual DateTime? TimeSelectionStart
        {
            get; 
            protected set;
        }

        public virtual DateTime? TimeSelectionEnd
        { 
            get; 
            protected set;
        }

        public virtual TimeNavigatableLabelFormatProvider CustomDateTimeFormatProvider
        {
            get { return null; }
        }

        public virtual void SetCurrentTimeSelection(DateTime? start, DateTime? end)
        {
            // Subscribers are notified before a redraw is requested, so the next render uses the
            // new start time.
            TimeSelectionStart = start;
            TimeSelectionEnd = end;

            if (CurrentTimeSelectionChanged != null)
            {
                CurrentTimeSelectionChanged();
            }

            RenderRequired = true;
        }

        public virtual event Action CurrentTimeSelectionChanged;

        public virtual IEnumerable<DateTime> Times
        {
            get
            {
                if (Coverage != null && Coverage.Time != null)
                {
                    return Coverage.Time.Values;
                }
                // A coverage without a time dimension reports an empty time list.
                return new DateTime[0];
            }
        }

        public virtual event Action TimesChanged;

        public virtual TimeSelectionMode SelectionMode
        {
            get { return TimeSelectionMode.FixedWidth; }
        }

        public virtual SnappingMode SnappingMode
        {
            get { return SnappingMode.Nearest; }
        }

        #endregion

        private IEnumerable<double> GetCurrentValues(int componentId = 0)
        {
            IMultiDimensionalArray values;
            // For a time-dependent coverage only the slice at TimeSelectionStart is read, falling
            // back to the first time value when no selection has been made.
            if (!Coverage.IsTimeDependent)
            {
                values = Coverage.Components[componentId].GetValues();
            }
            else
            {
                DateTime time = TimeSelectionStart.HasValue ? TimeSelectionStart.Value : Coverage.Time.Values.FirstOrDefault();
                values = Coverage.Components[componentId].GetValues(new VariableValueFilter<DateTime>(Coverage.Time, time));
            }

            if (Coverage.Components[componentId].ValueType != typeof(double))
            {
                // Non-double values are converted through IConvertible; elements that are not
                // IConvertible, including nulls, are dropped, which shortens the sequence.
                return values.OfType<IConvertible>().Select(Convert.ToDouble);
            }
            return values.Cast<double>();
        }

        /// <summary>
        /// Maps each entry of the grid's vertex index list to the value at that position, so
        /// values[k] is repeated wherever index k appears. Example: indices [0,0,1,1] with values
        /// [a,b] give [a,a,b,b].
        /// </summary>
        protected virtual IList<double> GetValuesToRender()
        {
            var values = GetCurrentValues();
            var replicatedValues = new List<double>();

            var vertipPerCells = (GetRenderableGrid() as CurvilinearRenderableGrid).VertexIndices;
            var lastIdx = vertipPerCells.Last();
            var n = vertipPerCells.Count;

            // When the last index equals the list length minus one, the values are taken to line
            // up already and are returned unchanged; only the last entry is checked.
            if (lastIdx == n - 1)
            {
                return values.ToList();
            }

            var valueEnumerator = values.GetEnumerator();
            var valueIndex = 0;
            // The enumerator only moves forward, so indices are expected in nondecreasing order;
            // an index lower than the previous one repeats the current value.
            foreach (var vertexIndex in vertipPerCells)
            {
                while (valueIndex <= vertexIndex)
                {
                    valueIndex++;
                    valueEnumerator.MoveNext();
                }
                replicatedValues.Add(valueEnumerator.Current);
            }

            return replicatedValues;
        }
    }
}
