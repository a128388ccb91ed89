/*
 * Records nitrogen-like N and phosphorus-like P values for one year, as a Unique<long> object.
 */
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    public class PhytoPlanktonDefinition : Unique<long>
    {
        public float N { get; set; }

        public float P { get; set; }

        public int Year { get; set; }
    }
}
