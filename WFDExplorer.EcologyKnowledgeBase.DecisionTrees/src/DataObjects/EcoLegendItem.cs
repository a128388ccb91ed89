/*
 * Holds one legend entry: a name, float Min and Max values, and a color, with the name doubling as
 * its text.
 */
using System.Drawing;
using WFDExplorer.EcologyKnowledgeBase;
using ObraZo.Utils.Data;

namespace WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects
{
    public class EcoLegendItem : Unique<long>, IEcoLegendItem
    {     
        public string Name { get; set; }
        public float Min { get; set; }
        public float Max { get; set; }
        public Color Color { get; set; }

        public override string ToString()
        {
            // Returns Name as it is, so an unset name yields null here.
            return Name;
        }
    }
}
