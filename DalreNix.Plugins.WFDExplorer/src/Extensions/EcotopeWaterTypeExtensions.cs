/*
 * Turns total nitrogen and phosphorus concentrations into an EQR value for two ecotope water-type
 * records. Each overload picks an N and a P coefficient for the requested quantile, and for the
 * transparency variant also the low or high column. It multiplies each concentration by its
 * coefficient and keeps the smaller product as the chlorophyll estimate. That estimate goes
 * through the record's EqrClassification, and the result is rounded to two decimals.
 */
using System;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
    public static class EcotopeWaterTypeExtensions
    {
        /// <summary>
        /// Calculate the EQR for total N and total P concentration
        /// </summary>
        public static float CalculateEqr(this EcotopeWaterTypeChlorophyll ecotopeWaterTypeChlorophyll,
            float concentrationN, float concentrationP, PhytoPlanktonQuantileType quantileType)
        {
            // Either concentration being NaN short-circuits to the fixed value -999.9 before any
            // coefficient or classification is touched.
            if (float.IsNaN(concentrationN) || float.IsNaN(concentrationP))
                return -999.9f;

            var nq = quantileType == PhytoPlanktonQuantileType.Q75 ? ecotopeWaterTypeChlorophyll.NQ75 : ecotopeWaterTypeChlorophyll.NQ90;
            var pq = quantileType == PhytoPlanktonQuantileType.Q75 ? ecotopeWaterTypeChlorophyll.PQ75 : ecotopeWaterTypeChlorophyll.PQ90;
            // The limiting nutrient wins: with N = 2, nq = 0.5, P = 0.1 and pq = 20 the products
            // are 1 and 2, so chlorophyll is 1.
            var chlorophyll = Math.Min(concentrationN * nq, concentrationP * pq);
            // Math.Round with two digits uses banker's rounding on exact halves; the result is
            // then narrowed back to float.
            return (float)Math.Round(ecotopeWaterTypeChlorophyll.EqrClassification.EvaluateClassNumber(chlorophyll), 2);
        }

        /// <summary>
        /// Calculate the EQR for total N and total P concentration
        /// </summary>
        public static float CalculateEqr(this EcotopeWaterTypeChlorophyllTransparency ecotopeWaterTypeChlorophyllTransparency,
            float concentrationN, float concentrationP, PhytoPlanktonTransparencyType transparencyType, PhytoPlanktonQuantileType quantileType)
        {
            if (float.IsNaN(concentrationN) || float.IsNaN(concentrationP))
                return -999.9f;

            // Quantile is decided first, then transparency, giving four possible coefficients each
            // for N and P.
            var nq = quantileType == PhytoPlanktonQuantileType.Q75
                         ? (transparencyType == PhytoPlanktonTransparencyType.Low ? ecotopeWaterTypeChlorophyllTransparency.NQ75Low : ecotopeWaterTypeChlorophyllTransparency.NQ75High)
                         : (transparencyType == PhytoPlanktonTransparencyType.Low ? ecotopeWaterTypeChlorophyllTransparency.NQ90Low : ecotopeWaterTypeChlorophyllTransparency.NQ90High);
            var pq = quantileType == PhytoPlanktonQuantileType.Q75
                         ? (transparencyType == PhytoPlanktonTransparencyType.Low ? ecotopeWaterTypeChlorophyllTransparency.PQ75Low : ecotopeWaterTypeChlorophyllTransparency.PQ75High)
                         : (transparencyType == PhytoPlanktonTransparencyType.Low ? ecotopeWaterTypeChlorophyllTransparency.PQ90Low : ecotopeWaterTypeChlorophyllTransparency.PQ90High);
            var chlorophyll = Math.Min(concentrationN * nq, concentrationP * pq);
            return (float)Math.Round(ecotopeWaterTypeChlorophyllTransparency.EqrClassification.EvaluateClassNumber(chlorophyll), 2);
        }
    }
}
