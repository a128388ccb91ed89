/*
 * Shows a set-value operation in a property grid with two settings: the pointwise operation type
 * and the value it applies. Both are stored directly on data, and Value drops NaN and infinite
 * input without error.
 */
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof (Resources), "SetValueOperationProperties_DisplayName")]
    public class SetValueOperationProperties : SpatialOperationProperties<SetValueOperation>
    {
        [ResourcesCategory(typeof(Resources), "Categories_Operation_Parameters")]
        [ResourcesDescription(typeof(Resources), "ValueOperation_Operation_Description")]
        [ResourcesDisplayName(typeof(Resources), "ValueOperation_Operation_DisplayName")]
        [PropertyOrder(3)]
        public PointwiseOperationType Operation
        {
            get { return data.OperationType; }
            set { data.OperationType = value; }
        }

        [PropertyOrder(4)]
        [ResourcesDisplayName(typeof(Resources), "SetValueOperation_Value_DisplayName")]
        [ResourcesDescription(typeof(Resources), "SetValueOperation_Value_Description")]
        [ResourcesCategory(typeof(Resources), "Categories_Operation_Parameters")]
        public double Value
        {
            get { return data.Value; }            
            set
            {
                // Rejected input leaves data.Value unchanged, so the grid shows the old number
                // again. Zero and negative values are accepted.
                if (double.IsNaN(value) || double.IsInfinity(value))
                {
                    return;
                }
                data.Value = value;
            }
        }
    }
}
