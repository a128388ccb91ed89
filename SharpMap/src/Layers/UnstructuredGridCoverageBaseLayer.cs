/*
 * Base for layers that draw the values of an unstructured grid coverage, tying together coverage
 * events, theming and time selection. Assigning Coverage subscribes to the coverage's change
 * events, copies its name and no-data value, and marks the theme stale. Value changes and the end
 * of an edit session mark it stale again. The Theme getter rebuilds a stale theme lazily, either
 * by rescaling an existing gradient theme or by creating a new gradient from GetMinMax. Subclasses
 * render by calling GetCurrentValues, which picks values at the selected time, or the first time
 * when none is selected, and converts them to doubles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Units;
using ObraZo.Utils;
using ObraZo.Utils.Reflection;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Extensions.Grids;
using SharpMap.Api;
using SharpMap.Editors;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;
using System.ComponentModel;
using ObraZo.Utils.Data;
using SharpMap.Api.Layers;

namespace SharpMap.Layers
{
    public abstract class UnstructuredGridCoverageBaseLayer : UnstructuredBaseLayer, ICoverageLayer, ITimeNavigatable
    {
        /// <summary>
        /// The Coverage setter casts whatever ICoverage is assigned to this type, so other coverage
        /// kinds throw InvalidCastException there.
        /// </summary>
        protected UnstructuredGridCoverage coverage;
        /// <summary>
        /// Set whenever the coverage or its values change. The Theme getter clears it and then runs
        /// UpdateTheme once.
        /// </summary>
        private bool updateThemeRequired;
        /// <summary>
        /// Range from the last GetMinMax call made during a theme update, exposed through MinValue
        /// and MaxValue. It stays zero until then.
        /// </summary>
        private double min;
        private double max;
        
        protected abstract Type GetGeometryType();

        protected UnstructuredGridCoverageBaseLayer()
        {
            Name = "Unstructured Grid Coverage";
            Visible = true;
            FeatureEditor = new FeatureEditor();
        }

        public virtual ICoverage Coverage
        {
            get { return coverage; }
            set
            {
                // Unsubscribes from the previous coverage first, so a replaced or cleared coverage
                // no longer triggers redraws of this layer. Dispose relies on this by assigning
                // null.
                if (coverage != null)
                {
                    coverage.ValuesChanged -= CoverageValuesChanged;
                    coverage.PropertyChanged -= Coverage_PropertyChanged;
                }

                coverage = (UnstructuredGridCoverage)value;

                if (coverage != null)
                {
                    // Drops the cached envelope that belonged to the previous coverage.
                    envelope = null;

                    coverage.ValuesChanged += CoverageValuesChanged;
                    coverage.PropertyChanged += Coverage_PropertyChanged;

                    // The read-only guard on Name is lifted just long enough to copy the coverage
                    // name, then restored to its earlier state.
                    var nameIsReadOnly = NameIsReadOnly;
                    NameIsReadOnly = false;
                    Name = coverage.Name;
                    if (coverage.Components.Count > 0)
                    {
                        // The first component's no-data value becomes MissingValue. With no
                        // components, the previous MissingValue is kept.
                        MissingValue = Convert.ToDouble(coverage.Components[0].NoDataValue);
                    }
                    NameIsReadOnly = nameIsReadOnly;
                    updateThemeRequired = true;
                }
            }
        }
        
        private void Coverage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TypeUtils.GetMemberName<ICoverage>(x => x.CoordinateSystem))
            {
                UpdateCoordinateTransformation();
            }

            if (e.PropertyName == TypeUtils.GetMemberName<ICoverage>(x => x.IsEditing))
            {
                // Only the end of an edit session, when IsEditing turns false, triggers a theme
                // rebuild and a redraw.
                if (!coverage.IsEditing)
                {
                    updateThemeRequired = true;   
                    RenderRequired = true;
                }
            }
        }

        protected override UnstructuredGrid GetGrid()
        {
            return coverage == null ? null : coverage.Grid;
        }

        public override bool ReadOnly
        {
            // A layer without a coverage counts as read-only.
            get { return coverage == null || !coverage.IsEditable; }
        }

        public IComparable MinValue
        {
            get { return min; }
        }
        public IComparable MaxValue
        {
            get { return max; }
        }

        /// <summary>
        /// Uses the first component's minimum and maximum, substituting 0 for a null bound. For
        /// example, MinValue null with MaxValue 7.5 gives the range 0 to 7.5.
        /// </summary>
        protected virtual void GetMinMax(out double pMin, out double pMax)
        {
            var firstComponent = Coverage.Components[0];
            pMax = firstComponent.MaxValue != null ? Convert.ToDouble(firstComponent.MaxValue) : 0;
            pMin = firstComponent.MinValue != null ? Convert.ToDouble(firstComponent.MinValue) : 0;
        }

        private void CoverageValuesChanged(object sender, FunctionValuesChangingEventArgs e)
        {
            // Only marks state. The theme is rebuilt on the next read of Theme, so a burst of
            // value changes costs a single rebuild.
            updateThemeRequired = true;
            RenderRequired = true;
        }

        private void UpdateTheme()
        {
            // An existing theme is kept. A gradient theme is rescaled to the current range and
            // given the last component's no-data values; any other theme is left untouched.
            if (Theme != null)
            {
                if (Theme is GradientTheme)
                {
                    var gradientTheme = theme as GradientTheme;
                    if (gradientTheme != null)
                    {
                        gradientTheme.NoDataValues = coverage.Components.Last().NoDataValues;
                        GetMinMax(out min, out max);
                        gradientTheme.ScaleTo(min, max);
                    }
                }
                return;
            }

            // With no vertices, no theme is created, and Theme keeps returning null until a later
            // change marks it stale.
            if (!coverage.Grid.Vertices.Any())
            {
                return;
            }
			AutoUpdateThemeOnDataSourceChanged = true;

            GetMinMax(out min, out max);

            // apply
            var style = new VectorStyle {GeometryType = GetGeometryType()};
            // Builds a gradient over the GetMinMax range with the subclass's geometry type in the
            // style, so each subclass gets a style that matches what it draws.
            var newTheme = ThemeFactory.CreateGradientTheme("value", style, ColorBlend.Rainbow5, min, max, 1, 1, false, true, 12);
            newTheme.NoDataValues = coverage.Components.Last().NoDataValues;
            Theme = newTheme;
        }

        /// <summary>
        /// Returns the component's values as a new double array. For time-dependent coverages, the
        /// values are filtered to the selected time. Values of another type are converted through
        /// IConvertible, and entries that are not IConvertible are dropped, so the result can be
        /// shorter than the element count.
        /// </summary>
        protected virtual IList<double> GetCurrentValues(int componentId = 0)
        {
            IMultiDimensionalArray values;
            
            if (coverage.IsTimeDependent)
            {
                // If the coverage has no times, FirstOrDefault yields default(DateTime).
                var time = TimeSelectionStart ?? coverage.Time.Values.FirstOrDefault();

                var timeFilter = new VariableValueFilter<DateTime>(coverage.Time, time);
                values = Coverage.Components[componentId].GetValues(timeFilter);
            }
            else
            {
                values = Coverage.Components[componentId].GetValues();
            }

            return Coverage.Components[componentId].ValueType == typeof(double)
                       ? values.Cast<double>().ToArray()
                       : values.OfType<IConvertible>().Select(Convert.ToDouble).ToArray();

        }

        public override object Clone()
        {
            // The clone shares this coverage instance, and the setter subscribes the clone's own
            // handlers to it.
            var clone = (UnstructuredGridCoverageBaseLayer)base.Clone();
            clone.Coverage = Coverage;
            return clone;
        }
        
        /// <summary>
        /// Gradient coloring style
        /// </summary>
        public override ITheme Theme
        {
            get
            {
                if (updateThemeRequired)
                {
                    // Cleared before UpdateTheme because UpdateTheme reads Theme itself; leaving
                    // the flag set would recurse into this getter.
                    updateThemeRequired = false;

                    if (!OptimizeRendering)
                    {
                        // Grids with more than 200000 vertices switch optimized rendering on. Once
                        // on, it is not switched off here.
                        OptimizeRendering = GetGrid().Vertices.Count > 200000;
                    }

                    // this alters the style
                    UpdateTheme();
                }
                
                return base.Theme;
            }
            set
            {
                base.Theme = value;
                if (base.Theme == null)
                {
                    // Assigning null asks for an automatically built theme on the next read.
                    updateThemeRequired = true;
                }
            }
        }

        #region ITimeNavigatable Members
        
        /// <summary>
        /// Gets or sets the current time selection
        /// </summary>
        /// <value>
        /// The current time selection (can be null if not set)
        /// </value>
        public virtual DateTime? TimeSelectionStart
        {
            get;
            protected set;
        }
        /// <summary>
        /// Gets or sets the current time selection
        /// </summary>
        /// <value>
        /// The current time selection (can be null if not set)
        /// </value>
        public virtual DateTime? TimeSelectionEnd
        {
            get;
            protected set;
        }

        public virtual TimeNavigatableLabelFormatProvider CustomDateTimeFormatProvider
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the current time selection
        /// </summary>
        public virtual void SetCurrentTimeSelection(DateTime? start, DateTime? end)
        {
            TimeSelectionStart = start;
            TimeSelectionEnd = end;
            // Listeners are notified before the redraw flag is set.
            if (CurrentTimeSelectionChanged != null)
            {
                CurrentTimeSelectionChanged();
            }
            RenderRequired = true;
        }
        /// <summary>
        /// An event that is raised when the current time selection changes
        /// </summary>
        public virtual event Action CurrentTimeSelectionChanged;

        /// <summary>
        /// Gets all the available Times in the underlying data source
        /// </summary>
        public virtual IEnumerable<DateTime> Times
        {
            get
            {
                // A coverage with no time variable reports an empty set of times.
                return coverage.Time != null ? coverage.Time.Values : new DateTime[0];
            }
        }
        /// <summary>
        /// An event that is raised when the available Times are changed
        /// </summary>
        public virtual event Action TimesChanged;

        /// <summary>
        /// Mode to apply for setting the current time selection
        /// </summary>
        public virtual TimeSelectionMode SelectionMode
        {
            get
            {
                return TimeSelectionMode.EquidistantSpans;
            }
        }
        /// <summary>
        /// Snapping behaviour for dates in ui
        /// </summary>
        public virtual SnappingMode SnappingMode
        {
            get { return SnappingMode.Snap; }
        }

        public override void Dispose(bool disposeDataSource)
        {
            Coverage = null; //removes eventhandlers
            base.Dispose(disposeDataSource);
        }

        #endregion
    }
}
