/*
 * A long-keyed record holding a float value with the year and period it belongs to.
 */
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses
{
    public class Temperature : Unique<long>
    {
        public float Value { get; set; }
        public int Year { get; set; }
        public int Period { get; set; }
    }
}
