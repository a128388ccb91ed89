using System;
using System.Linq;

namespace WFDExplorer.EcologyKnowledgeBase.QBWAT
{
    /// <summary>
    /// What the input file and the run read from the samples: the species type of the run and the
    /// submerged vegetation cover of a sample.
    /// </summary>
    public static class QbwatSampleInputExtensions
    {
        /// <summary>
        /// Fish runs score fish; macrophyte runs score the other aquatic flora (hydrobiologic).
        /// </summary>
        public static SpeciesType GetSpeciesType(this IQbwatSampleInput qbwatSampleInput)
        {
            switch (qbwatSampleInput.QbwatType)
            {
                case QbwatType.Fish:
                    return SpeciesType.Fish;
                case QbwatType.Macrophytes:
                    return SpeciesType.HydroBiologic;
                default:
                    throw new ArgumentOutOfRangeException( "qbwatSampleInput" );
            }
        }

        /// <summary>
        /// The value of the code "submers" among the sample's values, or NaN when the sample has none.
        /// </summary>
        public static float GetSubmers(this ISampleInput sample)
        {
            var submers = sample.ValuesAbundances == null
                              ? null
                              : sample.ValuesAbundances.FirstOrDefault( v => String.Equals( v.MainName, "submers", StringComparison.OrdinalIgnoreCase ) );
            return submers != null ? submers.Abundance : float.NaN;
        }
    }
}
