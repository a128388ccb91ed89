/*
 * Shows the features of an IFeatureCoverage through a FeatureCoverageRenderer. Setting
 * FeatureCoverage hooks its ValuesChanged event and wraps its feature list in a FeatureCollection,
 * used as the data source with the coverage's coordinate system. As an ITimeNavigatable the layer
 * offers the coverage's times and keeps a single selected time. Selecting a time, or any change of
 * values, marks the layer for rendering, and a change of the time values also raises TimesChanged.
 * FeatureCoverageToRender gives the coverage filtered to the selected time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using ObraZo.Utils;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Data.Providers;
using SharpMap.Rendering;

namespace SharpMap.Layers
{
    /// <summary>
    /// Shows a feature coverage: its features drawn by <see cref="Renderer"/> in the theme colour
    /// of their value (at the selected time of a time-dependent coverage).
    /// </summary>
    public class FeatureCoverageLayer : VectorLayer, ICoverageLayer, ITimeNavigatable
    {
        private IFeatureCoverage featureCoverage;

        public FeatureCoverageLayer() : this(new FeatureCoverageRenderer())
        {
        }

        public FeatureCoverageLayer(FeatureCoverageRenderer renderer) : base("feature coverage")
        {
            Renderer = renderer;
            // Set on construction; SnappingMode can still be changed afterwards.
            SnappingMode = SnappingMode.Nearest;
        }

        public virtual FeatureCoverageRenderer Renderer { get; set; }

        public virtual IFeatureCoverage FeatureCoverage
        {
            get { return featureCoverage; }
            set
            {
                if (featureCoverage != null)
                {
                    // Unhooks the old coverage so its value changes no longer mark this layer.
                    featureCoverage.ValuesChanged -= CoverageValuesChanged;
                }
                featureCoverage = value;
                if (featureCoverage != null)
                {
                    featureCoverage.ValuesChanged += CoverageValuesChanged;
                    // The collection keeps the coverage's own feature list rather than a copy. The
                    // cast throws if that list is not an IList. The coordinate system is copied
                    // once here and does not follow later changes of the coverage.
                    DataSource = new FeatureCollection((IList) featureCoverage.Features, typeof(IFeature))
                                     {
                                         CoordinateSystem = featureCoverage.CoordinateSystem
                                     };
                }
                else
                {
                    // Without a coverage the layer has no data source.
                    DataSource = null;
                }
            }
        }

        public virtual ICoverage Coverage
        {
            get { return FeatureCoverage; }
            // The cast throws if the coverage is not an IFeatureCoverage; null passes through.
            set { FeatureCoverage = (IFeatureCoverage) value; }
        }

        /// <summary>
        /// The coverage at the selected time (the first time when none is selected), the coverage
        /// itself when it does not depend on time.
        /// </summary>
        public virtual IFeatureCoverage FeatureCoverageToRender
        {
            get
            {
                // No filtering happens when there is no coverage, when it does not depend on time,
                // or when it has no times yet.
                if (featureCoverage == null || !featureCoverage.IsTimeDependent || featureCoverage.Time.Values.Count == 0)
                {
                    return featureCoverage;
                }
                // With nothing selected the first time is used. For times t0 and t1 with no
                // selection, the coverage is filtered at t0. TimeSelectionEnd is never used.
                var time = TimeSelectionStart ?? featureCoverage.Time.Values[0];
                return (IFeatureCoverage) featureCoverage.FilterTime(time);
            }
        }

        public override ICoordinateSystem CoordinateSystem
        {
            get { return featureCoverage != null ? featureCoverage.CoordinateSystem : null; }
        }

        public virtual IComparable MinValue
        {
            // Takes the range of the first component only, and null when the coverage has no
            // components.
            get { return featureCoverage != null && featureCoverage.Components.Count > 0 ? (IComparable) featureCoverage.Components[0].MinValue : null; }
        }

        public virtual IComparable MaxValue
        {
            get { return featureCoverage != null && featureCoverage.Components.Count > 0 ? (IComparable) featureCoverage.Components[0].MaxValue : null; }
        }

        public override double MinDataValue
        {
            get { return MinValue != null ? Convert.ToDouble(MinValue) : 0.0; }
        }

        public override double MaxDataValue
        {
            // Gives 0 when there is no maximum, with the same conversion rule as MinDataValue.
            get { return MaxValue != null ? Convert.ToDouble(MaxValue) : 0.0; }
        }

        /// <summary>
        /// The renderer draws all features in one go.
        /// </summary>
        public override void OnRender(Graphics g, IMap map)
        {
            // Draws nothing when there is no coverage, renderer or theme.
            if (featureCoverage == null || Renderer == null || Theme == null)
            {
                return;
            }
            // For a coverage without features, FirstOrDefault passes null to the renderer.
            Renderer.Render(featureCoverage.Features.FirstOrDefault(), g, this);
        }

        #region ITimeNavigatable

        public virtual IEnumerable<DateTime> Times
        {
            // Empty rather than null when the coverage is missing or does not depend on time.
            get { return featureCoverage != null && featureCoverage.IsTimeDependent ? featureCoverage.Time.Values : Enumerable.Empty<DateTime>(); }
        }

        public virtual DateTime? TimeSelectionStart { get; protected set; }

        public virtual DateTime? TimeSelectionEnd { get; protected set; }

        public virtual TimeSelectionMode SelectionMode
        {
            get { return TimeSelectionMode.Single; }
        }

        public virtual SnappingMode SnappingMode { get; set; }

        public virtual TimeNavigatableLabelFormatProvider CustomDateTimeFormatProvider
        {
            get { return null; }
        }

        public virtual void SetCurrentTimeSelection(DateTime? start, DateTime? end)
        {
            // Both ends are stored as given, without checks or snapping here.
            TimeSelectionStart = start;
            TimeSelectionEnd = end;
            if (CurrentTimeSelectionChanged != null)
            {
                CurrentTimeSelectionChanged();
            }
            // Only marks the layer for rendering; nothing is drawn in this method.
            RenderRequired = true;
        }

        public virtual event Action CurrentTimeSelectionChanged;

        public virtual event Action TimesChanged;

        #endregion

        private void CoverageValuesChanged(object sender, ObraZo.Functions.FunctionValuesChangingEventArgs e)
        {
            // Any change of values, of any function of the coverage, marks the layer.
            RenderRequired = true;
            // TimesChanged is raised only when the changed function is the coverage's own Time
            // argument, compared by reference.
            if (TimesChanged != null && featureCoverage.IsTimeDependent && ReferenceEquals(e.Function, featureCoverage.Time))
            {
                TimesChanged();
            }
        }
    }
}
