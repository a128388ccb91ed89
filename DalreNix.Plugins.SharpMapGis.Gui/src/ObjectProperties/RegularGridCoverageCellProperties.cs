/*
 * Shows a single cell of a regular grid coverage as read-only rows: the coverage name, the cell's
 * coordinates, its grid indices and its value. The indices are found by looking up the cell's X
 * and Y among the coverage's axis values. The value is read by filtering the coverage on both
 * coordinates, unless the coverage depends on time.
 */
using ObraZo.Functions.Filters;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageCellProperties_DisplayName")]
    public class RegularGridCoverageCellProperties : ObjectProperties<IRegularGridCoverageCell>
    {
        [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageCellProperties_Coverage_DislpayName")]
        [ResourcesDescription(typeof(Resources), "RegularGridCoverageCellProperties_Coverage_Description")]
        [PropertyOrder(1)]
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        public string Coverage
        {
            // Reads through the cell's parent coverage, so a cell must have RegularGridCoverage
            // set before this view is shown.
            get { return data.RegularGridCoverage.Name; }
        }

        [PropertyOrder(2)]
        [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageCellProperties_X_DisplayName")]
        [ResourcesDescription(typeof(Resources), "RegularGridCoverageCellProperties_X_Description")]
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        public double X
        {
            get { return data.X; }
        }

        [ResourcesDescription(typeof(Resources), "RegularGridCoverageCellProperties_Y_Description")]
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageCellProperties_Y_DisplayName")]
        [PropertyOrder(3)]
        public double Y
        {
            get { return data.Y; }
        }

        [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageCellProperties_I_DisplayName")]
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDescription(typeof(Resources), "RegularGridCoverageCellProperties_I_Description")]
        [PropertyOrder(4)]
        public double I
        {
            // The column index is the position of data.X in the coverage's X values, found by
            // matching the value. It therefore relies on the cell's X being exactly one of the
            // axis values. The integer index is widened to double for display.
            get { return data.RegularGridCoverage.X.Values.IndexOf(data.X); }
        }

        [PropertyOrder(5)]
        [ResourcesDescription(typeof(Resources), "RegularGridCoverageCellProperties_J_Description")]
        [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageCellProperties_J_DisplayName")]
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        public double J
        {
            // Works the same way as I, but looks up data.Y among the Y axis values to give the row
            // index.
            get { return data.RegularGridCoverage.Y.Values.IndexOf(data.Y); }
        }

        [ResourcesDescription(typeof(Resources), "RegularGridCoverageCellProperties_Value_Description")]
        [PropertyOrder(6)]
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "RegularGridCoverageCellProperties_Value_DisplayName")]
        public string Value
        {
            get
            {
                // A time-dependent coverage has a series of values at one cell rather than a
                // single number, so a fixed resource text is shown and no query is made.
                if (data.RegularGridCoverage.IsTimeDependent)
                {
                    return Resources.RegularGridCoverageCellProperties_Value_Time_series;
                }
                // Filters the coverage to this cell's exact X and Y, then takes the first returned
                // value and formats it with ToString.
                return data.RegularGridCoverage.GetValues(
                    new VariableValueFilter<double>(data.RegularGridCoverage.X, data.X),
                    new VariableValueFilter<double>(data.RegularGridCoverage.Y, data.Y))[0].ToString();
            }
        }
    }
}
