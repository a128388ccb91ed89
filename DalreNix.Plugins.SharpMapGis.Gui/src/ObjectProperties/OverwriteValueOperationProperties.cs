/*
 * Shows an overwrite-value operation in a property grid as a point, X and Y, and the value to
 * write there. Each setter writes straight to data but drops NaN and infinite input without error,
 * so the stored number stays unchanged and the grid shows the previous value again.
 */
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof (Resources), "OverwriteValueOperationProperties_DisplayName")]
    public class OverwriteValueOperationProperties : SpatialOperationProperties<OverwriteValueOperation>
    {
        [ResourcesDescription(typeof(Resources), "OverwriteValueOperation_X_Description")]
        [PropertyOrder(3)]
        [ResourcesCategory(typeof(Resources), "Categories_Operation_Parameters")]
        [ResourcesDisplayName(typeof(Resources), "OverwriteValueOperation_X_DisplayName")]
        public double X
        {
            get { return data.X; }
            set
            {
                // Any finite double is accepted, including zero and negatives. For example, input
                // that parses to positive infinity returns early and data.X keeps its old value.
                if (double.IsNaN(value) || double.IsInfinity(value))
                {
                    return;
                }
                data.X = value;
            }
        }

        [PropertyOrder(3)]
        [ResourcesDescription(typeof(Resources), "OverwriteValueOperation_Y_Description")]
        [ResourcesCategory(typeof(Resources), "Categories_Operation_Parameters")]
        [ResourcesDisplayName(typeof(Resources), "OverwriteValueOperation_Y_DisplayName")]
        public double Y
        {
            get { return data.Y; }
            set
            {
                // Uses the same rule as X: a non-finite Y is ignored and the old coordinate stays.
                if (double.IsNaN(value) || double.IsInfinity(value))
                {
                    return;
                }
                data.Y = value;
            }
        }

        [PropertyOrder(3)]
        [ResourcesDisplayName(typeof(Resources), "OverwriteValueOperation_Value_DisplayName")]
        [ResourcesCategory(typeof(Resources), "Categories_Operation_Parameters")]
        [ResourcesDescription(typeof(Resources), "OverwriteValueOperation_Value_Description")]
        public double Value
        {
            get { return data.Value; }            
            set
            {
                // A non-finite value is dropped in the same way, so the operation never stores NaN
                // or infinity through this row.
                if (double.IsNaN(value) || double.IsInfinity(value))
                {
                    return;
                }
                data.Value = value;
            }
        }
    }
}
