/*
 * Turns a set of samples into the CSV text that the QBWAT program reads, with one column per
 * sample and one row per attribute or species. Abundances are first collected into a table keyed
 * by species name, with one slot per sample. Then the header rows, an optional block of fixed rows
 * for HydroBiologic input, and one row per species are joined with CRLF line ends. Numbers are
 * written with the invariant culture, so decimals use a dot whatever the machine culture is, and
 * zero or NaN cells become a single space.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace WFDExplorer.EcologyKnowledgeBase.QBWAT
{
    public static class QbWatInputFileDataBuilder
    {
        public static string CreateInputFileData(IQbwatSampleInput qbwatSampleInput)
        {
            // Maps each species name to one abundance per sample, indexed by sample position. A
            // species absent from a sample keeps the default 0 in that slot, and a species listed
            // twice in one sample keeps its last abundance. Example: sample A has X=3 and sample B
            // has Y=5, which gives X→[3,0] and Y→[0,5].
            var speciesDictionary = new Dictionary<string, float[]>();
            for (int sampleIndex = 0; sampleIndex < qbwatSampleInput.Samples.Count; sampleIndex++)
            {
                foreach (var speciesAbundance in qbwatSampleInput.Samples[sampleIndex].SpeciesAbundances)
                {
                    if (!speciesDictionary.ContainsKey( speciesAbundance.SpeciesName ))
                    {
                        speciesDictionary[speciesAbundance.SpeciesName] = new float[qbwatSampleInput.Samples.Count];
                    }
                    speciesDictionary[speciesAbundance.SpeciesName][sampleIndex] = speciesAbundance.Abundance;
                }
            }

            const string delimitter = ",";
            const string newLine = "\r\n";

            // Each header row starts with its label, then adds each sample's value followed by a
            // comma, and TrimEnd drops the final comma; samples A and B give monster,A,B.
            string sampleNames = qbwatSampleInput.Samples.Aggregate("monster" + delimitter,
                                                                    (current, sample) =>
                                                                    current + sample.SampleName + delimitter).TrimEnd(
                                                                        new[] {','} );

            string sampleTypes = qbwatSampleInput.Samples.Aggregate("type" + delimitter,
                                                                    (current, sample) =>
                                                                    current + sample.Type + delimitter).TrimEnd(
                                                                        new[] {','} );

            string sampleSubmers = qbwatSampleInput.Samples.Aggregate("submers" + delimitter,
                                                                      (current, sample) =>
                                                                      current +
                                                                      (float.IsNaN( sample.GetSubmers() )
                                                                           ? " "
                                                                           : sample.GetSubmers().ToString(
                                                                               CultureInfo.InvariantCulture )) + delimitter).TrimEnd(
                                                                                   new[] {','} );

            // The submers row and the fixed rows only appear for HydroBiologic input. Each fixed
            // row repeats its value once per sample, so three samples give ge2,10,10,10. The block
            // ends with a line break so the species rows start on their own line.
            string emptyMetricLines = qbwatSampleInput.GetSpeciesType() != SpeciesType.HydroBiologic
                                          ? ""
                                          : sampleSubmers
                                            + "\r\noever," + RepeatString( "0,", qbwatSampleInput.Samples.Count ).TrimEnd( new[] {','} )
                                            + "\r\nflab," + RepeatString( "0,", qbwatSampleInput.Samples.Count ).TrimEnd( new[] {','} )
                                            + "\r\nkroos," + RepeatString( "0,", qbwatSampleInput.Samples.Count ).TrimEnd( new[] {','} )
                                            + "\r\nemers," + RepeatString( "0,", qbwatSampleInput.Samples.Count ).TrimEnd( new[] {','} )
                                            + "\r\ndrijvend," + RepeatString( "0,", qbwatSampleInput.Samples.Count ).TrimEnd( new[] {','} )
                                            + "\r\nge2," + RepeatString( "10,", qbwatSampleInput.Samples.Count ).TrimEnd( new[] {','} )
                                            + "\r\nge3," + RepeatString( "50,", qbwatSampleInput.Samples.Count ).TrimEnd( new[] {','} )
                                            + newLine;

            // Each species row is its name followed by its abundances. TrimEnd strips every
            // trailing CR and LF character, so the text ends without a line break. With the
            // example above this gives X,3, with a space as the last cell, and then Y, ,5.
            string speciesLines = speciesDictionary.Aggregate("",
                                                              (current, pv) =>
                                                              current + (pv.Key + delimitter + FloatsToString( pv.Value ) + newLine))
                .TrimEnd( newLine.ToCharArray() );

            return sampleNames + newLine
                   + sampleTypes + newLine
                   + emptyMetricLines
                   + speciesLines;
        }

        /// <summary>
        /// Zero is written as a single space rather than 0, so an abundance missing from a sample
        /// and an explicit zero end up identical in the file.
        /// </summary>
        private static string FloatsToString(IEnumerable<float> floats)
        {
            return floats.Aggregate("",
                                    (current, floatValue) =>
                                    current +
                                    (floatValue != 0.0f
                                         ? floatValue.ToString( CultureInfo.InvariantCulture )
                                         : " ") + ",").TrimEnd( new[] {','} );
        }

        /// <summary>
        /// StringBuilder.Insert with a count inserts that many copies in one call, so "0," with a
        /// count of 3 gives 0,0,0,; a count of zero gives an empty string.
        /// </summary>
        private static string RepeatString(string value, int count)
        {
            return new StringBuilder().Insert( 0, value, count ).ToString();
        }
    }
}
