/*
 * One table row: a year paired with a surface water unit. Id, name and water type read straight
 * from the unit. Each ecological variable column asks the unit's decision-tree data for its value
 * at this year.
 */
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.WrapperObjects
{
    public class EcologicalVariablesWrapperBindingListRow
    {
        private readonly SurfaceWaterUnit surfaceWaterUnit;

        public EcologicalVariablesWrapperBindingListRow(int year, SurfaceWaterUnit surfaceWaterUnit)
        {
            Year = year;
            // A null unit is replaced by a new empty one, so the getters always have an object to
            // read.
            this.surfaceWaterUnit = surfaceWaterUnit ?? new SurfaceWaterUnit();
        }

        public int Year { get; set; }

        public string Id
        {
            get { return surfaceWaterUnit.Name; }
        }

        public string Name
        {
            get { return surfaceWaterUnit.LongName; }
        }

        public string WaterType
        {
            get { return surfaceWaterUnit.WFDType.Name; }
        }

        public object GetColumnValue(IEcologicalVariable ecologicalVariable)
        {
            // Only units calculated with the regional knowledge rules are read as decision-tree
            // data. All others show NaN in every variable column.
            if (surfaceWaterUnit.EcologyCalculationMethod != EcologyCalculationMethod.RegionalKnowledgeRules)
            {
                return float.NaN;
            }
            // Assumes EcologicalData is a DecisionTreeData for these units, since any other type
            // throws InvalidCastException. The function is indexed by year first, then by
            // variable.
            return ((DecisionTreeData)surfaceWaterUnit.EcologicalData).EcologicalFunction[Year, ecologicalVariable];
        }
    }
}
