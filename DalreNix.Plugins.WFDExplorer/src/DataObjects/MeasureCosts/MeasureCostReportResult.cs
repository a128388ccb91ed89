/*
 * Holds three cost totals that the addition operator combines field by field.
 */
namespace DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts
{
    public class MeasureCostReportResult
    {
        public float InvestmentCosts { get; set; }
        public float LandCosts { get; set; }
        public float AnnualCosts { get; set; }

        public static MeasureCostReportResult operator +(MeasureCostReportResult result1, MeasureCostReportResult result2)
        {
            // A new object is returned, so neither operand changes; a null operand throws
            // NullReferenceException.
            return new MeasureCostReportResult{InvestmentCosts = result1.InvestmentCosts + result2.InvestmentCosts, LandCosts = result1.LandCosts + result2.LandCosts, AnnualCosts = result1.AnnualCosts + result2.AnnualCosts};
        }
    }
}
