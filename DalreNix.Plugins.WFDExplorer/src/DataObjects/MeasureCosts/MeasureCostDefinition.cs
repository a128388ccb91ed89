/*
 * Stores investment, land and maintenance costs for one cost object and turns them into a cost
 * report. Calculate annualizes investment and land costs over their own depreciation periods at
 * the given rate, and then adds maintenance as an annual amount.
 */
using System;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts
{
    [Entity]
    public class MeasureCostDefinition<TObject> : Unique<long>
    {
        public MeasureCostDefinition()
        {
            // New definitions count as active unless set otherwise.
            IsActive = true;
        }
        
        public bool IsActive { get; set; }

        public float InvestmentCosts { get; set; }

        public float InvestmentCostsDepreciationPeriod { get; set; }

        public float MaintenanceCosts { get; set; }
        
        public float LandCosts { get; set; }

        public float LandCostsDepreciationPeriod { get; set; }

        public TObject CostObject { get; set; }

        public virtual MeasureCostReportResult Calculate(float rate)
        {            
            return new MeasureCostReportResult
                       {
                           InvestmentCosts = InvestmentCosts,
                           LandCosts = LandCosts,
                           AnnualCosts = 
                            CalculateAnnualCosts(InvestmentCosts, InvestmentCostsDepreciationPeriod, rate) + // from deprecation => annual costs.
                            CalculateAnnualCosts(LandCosts, LandCostsDepreciationPeriod, rate) + // from deprecation => annual costs.
                            MaintenanceCosts // the maintenance are already annual costs.
                       };
        }

        /// <summary>
        /// Divides costs by the annuity factor (1 - (1 + rate)^-period) / rate, so rate is a
        /// fraction. For example, 1000 over 10 years at 0.05 gives a factor of about 7.722, or
        /// about 129.50 a year. A period of 0 returns 0, so those costs add nothing. A rate of 0
        /// falls back to straight-line, so 1000 over 10 years gives 100.
        /// </summary>
        private static float CalculateAnnualCosts(float costs, float depreciationPeriod, float rate)
        {
            if (depreciationPeriod == 0)
            {
                return depreciationPeriod;
            }
            if (rate == 0)
            {
                return costs / depreciationPeriod;
            }
            return costs/ (float)((1 - Math.Pow( (1+rate), (-1 * depreciationPeriod))) / rate);
        }
    }
}
