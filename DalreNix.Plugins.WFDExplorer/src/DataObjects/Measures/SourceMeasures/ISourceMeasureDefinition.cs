/*
 * Adds emission type, removal-efficiency and improvements-only settings and typed source rules to
 * a rule measure definition; ApplyMeasure turns one Emission into a float.
 */
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures
{
    public interface ISourceMeasureDefinition : IRuleMeasureDefinition
    {
        // Measure Parameters
        SourceEmissionType SourceEmissionType { get; set; }
        bool IsRemovalEfficiency { get; set; }
        bool ApplyImprovementsOnly { get; set; }
        IEventedList<SourceMeasureRule> Rules { get; }

        float ApplyMeasure(Emission emission);
    }
}
