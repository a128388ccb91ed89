/*
 * Sums the ecotope areas of a surface water unit for one year, but only for units whose ecology is
 * calculated with ecotopes.
 */
using System.Linq;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
    public static class SurfaceWaterUnitExtensions
    {
        public static float GetTotalEcotopeArea(this SurfaceWaterUnit surfaceWaterUnit, int year)
        {
            // Units with any other calculation method fall through to NaN, which callers can tell
            // apart from a real zero area.
            if (surfaceWaterUnit.EcologyCalculationMethod == EcologyCalculationMethod.Ecotopes)
            {
                var ecotopeData = (DataObjects.Ecology.Ecotopes.EcotopeData)(object)surfaceWaterUnit.EcologicalData;
                var ecotopeAreaDefinitions = ecotopeData.EcotopeAreaDefinitions.Where(ad => ad.Year == year);
                
                // A year with no area definitions gives 0 rather than NaN.
                if(!ecotopeAreaDefinitions.Any())
                {
                    return 0.0f;
                }

                // For example, areas of 1.5 and 2.5 defined for the year give 4.0.
                return ecotopeAreaDefinitions.Sum(ad => ad.Area);

            }

            return float.NaN;
        }
    }
}
