/*
 * Chooses whether a measure cost report covers measure collections or individual measures.
 */
using System.ComponentModel;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts
{
    public enum MeasureCostReportType
    {
        [Description("Measure collections")]
        MeasureCollections,
        [Description("Measures")]
        Measures
    }
}
