/*
 * Holds a period number with a month, day and summer flag, under a long identity.
 */
using ObraZo.Utils.Data;
using ObraZo.Units;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Periods
{
    public class PeriodDefinition : Unique<long>
    {
        public int Period { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
        public bool Summer { get; set; }
    }
}
