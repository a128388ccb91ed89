/*
 * Adds editable time interpolation and time extrapolation settings to the grid coverage view, and
 * inherits every other row unchanged. Both settings read and write data.Time directly. Each getter
 * dereferences data.Time, so this view only suits coverages that have a time variable.
 */
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using ObraZo.Functions.Generic;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageTimeDependentProperties_DisplayName")]
    public class RegularGridCoverageTimeDependentProperties : RegularGridCoverageProperties
    {
        [ResourcesDescription(typeof(Resources), "RegularGridCoverageTimeDependentProperties_TimeInterpolationType_Description")]
        [PropertyOrder(1)]
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageTimeDependentProperties_TimeInterpolationType_DisplayName")]
        public InterpolationType TimeInterpolationType
        {
            get { return data.Time.InterpolationType; }
            // This writes to the coverage's time variable itself rather than to any state in this
            // view, so the change applies to the coverage.
            set { data.Time.InterpolationType = value; }
        }

        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageTimeDependentProperties_TimeExtrapolationType_DisplayName")]
        [ResourcesDescription(typeof(Resources), "RegularGridCoverageTimeDependentProperties_TimeExtrapolationType_Description")]
        [PropertyOrder(1)]
        public ExtrapolationType TimeExtrapolationType
        {
            get { return data.Time.ExtrapolationType; }
            set { data.Time.ExtrapolationType = value; }
        }
    }
}
