/*
 * An ecotope's area for one year, tagged with MetricType, AType and Zone strings, with a long id
 * from Unique<long>.
 */
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    public class EcotopeAreaDefinition : Unique<long>
    {
        public Ecotope Ecotope { get; set; }
        public float Area { get; set; }
        public int Year { get; set; }
        public string MetricType { get; set; }
        public string AType { get; set; }
        public string Zone { get; set; }
    }
}
