/*
 * Builds test samples for the QBWAT interfaces: SampleInput pairs a QBWAT type with its samples,
 * and Sample turns short "name=value" strings into the species and vegetation abundance lists.
 */
using System.Collections.Generic;
using System.Linq;

namespace WFDExplorer.EcologyKnowledgeBase.QBWAT.Tests
{
    /// <summary>
    /// Made samples, in the shape the WFD Explorer hands them to QBWAT.
    /// </summary>
    public class SampleInput : IQbwatSampleInput
    {
        public SampleInput(QbwatType qbwatType, params ISampleInput[] samples)
        {
            QbwatType = qbwatType;
            Samples = samples.ToList();
        }

        public QbwatType QbwatType { get; private set; }
        public IList<ISampleInput> Samples { get; private set; }
    }

    public class Sample : ISampleInput
    {
        public Sample(string name, string type, string species, string values = "")
        {
            SampleName = name;
            Type = type;
            // The optional second string fills ValuesAbundances; left at its default it gives an
            // empty list.
            SpeciesAbundances = Parse(species);
            ValuesAbundances = Parse(values);
        }

        /// <summary>
        /// "Baars=3 Snoek=1" gives two abundances.
        /// </summary>
        private static IList<ISpeciesAbundance> Parse(string pairs)
        {
            // Splitting on spaces with RemoveEmptyEntries skips repeated spaces; the text before
            // '=' fills both names, and the invariant culture makes "2.5" parse the same under any
            // locale; a pair without '=' throws IndexOutOfRangeException.
            return pairs.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(p => (ISpeciesAbundance) new SpeciesAbundance { MainName = p.Split('=')[0], SpeciesName = p.Split('=')[0], Abundance = float.Parse(p.Split('=')[1], System.Globalization.CultureInfo.InvariantCulture) })
                .ToList();
        }

        public string SampleName { get; private set; }
        /// <summary>
        /// The constructor never sets it, so it stays null unless assigned.
        /// </summary>
        public string MeasurePointName { get; set; }
        public string Type { get; private set; }
        public IList<ISpeciesAbundance> SpeciesAbundances { get; private set; }
        public IList<ISpeciesAbundance> ValuesAbundances { get; private set; }
    }

    public class SpeciesAbundance : ISpeciesAbundance
    {
        public string MainName { get; set; }
        public string SpeciesName { get; set; }
        public float Abundance { get; set; }
    }
}
