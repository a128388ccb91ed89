/*
 * Fixes the generic measure cost definition to a MeasureCollection cost object, without adding
 * members.
 */
using ObraZo.Utils.Collections;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts
{
    public class MeasureCollectionCostDefinition : MeasureCostDefinition<MeasureCollection>
    {
    }
}
