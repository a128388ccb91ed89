using System.Collections.Generic;

namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// One sample handed to QBWAT: its species and its value codes (such as "submers").
    /// </summary>
    public interface ISampleInput
    {
        string SampleName { get; }

        /// <summary>
        /// Surface water unit the sample belongs to (ecotope samples)
        /// </summary>
        string MeasurePointName { get; }

        /// <summary>
        /// Water type of the sample
        /// </summary>
        string Type { get; }

        IList<ISpeciesAbundance> SpeciesAbundances { get; }

        IList<ISpeciesAbundance> ValuesAbundances { get; }
    }
}
