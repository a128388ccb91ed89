using System.Collections.Generic;
using System.Linq;

namespace ObraZo.Hydro
{
    /// <summary>
    /// Walks the tree of hydro regions.
    /// </summary>
    public static class HydroRegion
    {
        /// <summary>
        /// The given region first, then its sub-regions depth-first in list order; a region
        /// without a sub-region list has no sub-regions.
        /// </summary>
        public static IEnumerable<IHydroRegion> GetAllRegions(IHydroRegion parentRegion)
        {
            yield return parentRegion;
            if (parentRegion.SubRegions == null)
            {
                yield break;
            }
            foreach (var region in parentRegion.SubRegions.SelectMany(GetAllRegions))
            {
                yield return region;
            }
        }
    }
}
