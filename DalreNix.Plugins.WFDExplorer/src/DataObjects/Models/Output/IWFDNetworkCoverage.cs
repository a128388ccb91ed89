/*
 * Feature coverage for WFD results, tied to an ecology knowledge variable, a theme choice and a
 * double-valued result variable.
 */
using System.ComponentModel;
using ObraZo.Functions.Generic;
using GeoAPI.Extensions.Coverages;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output
{
    public interface IWFDNetworkCoverage : IFeatureCoverage
    {
        IWFDVariable WFDVariable { get; set; }
        WFDNetworkCoverageThemeType ThemeType { get; set; }
        Variable<double> ResultVariable { get; }
    }

    /// <summary>
    /// Theme choices for the coverage, each carrying description text.
    /// </summary>
    public enum WFDNetworkCoverageThemeType
    {
        [Description("Reference concentration")]
        ReferenceConcentration,
        [Description("Natural metric")]
        NaturalMetric,
        [Description("Normal metric")]
        NormalMetric
    }
}
