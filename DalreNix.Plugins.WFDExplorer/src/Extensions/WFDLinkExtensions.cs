using System.Collections.Generic;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
    public static class WFDLinkExtensions
    {
        /// <summary>
        /// Gets the flows at a given year and period. (fix period 0)
        /// </summary>
        public static IEnumerable<Flow> GetFlowsBy(this IWFDLink wfdLink, int year, int period)
        {
            // Flows with period 0 hold for every period of the year, so they are returned together
            // with those of the requested period.
            return wfdLink.Flows.Where(f => f.Year == year && (f.Period == 0 || f.Period == period));
        }
    }
}
