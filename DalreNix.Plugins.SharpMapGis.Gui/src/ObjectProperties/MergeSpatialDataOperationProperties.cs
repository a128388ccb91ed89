/*
 * Shows a merge operation in a property grid with one editable setting, the pointwise operation
 * type. Its getter and setter read and write data.OperationType directly and do no checking, so
 * any enum value the grid offers is stored.
 */
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    [ResourcesDisplayName(typeof (Resources), "MergeSpatialDataOperationProperties_DisplayName")]
    public class MergeSpatialDataOperationProperties : SpatialOperationProperties<MergeSpatialDataOperation>
    {
        [ResourcesDescription(typeof(Resources), "ValueOperation_Operation_Description")]
        [PropertyOrder(3)]
        [ResourcesCategory(typeof(Resources), "Categories_Operation_Parameters")]
        [ResourcesDisplayName(typeof(Resources), "ValueOperation_Operation_DisplayName")]
        public PointwiseOperationType Operation
        {
            get { return data.OperationType; }
            set { data.OperationType = value; }
        }
    }
}
