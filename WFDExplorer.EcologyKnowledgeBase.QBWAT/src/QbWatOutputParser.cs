/*
 * Reads the CSV text that QBWAT writes and builds a score tree from it. Parse picks the main
 * metric row, whose text starts with the species' metric name, and all rows numbered under the
 * species' metric number. GetSubMetrics nests those rows by the number of dots in their leading
 * number. Each row is split on commas into a cleaned name and float scores, with placeholder cells
 * turned into -999.9.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace WFDExplorer.EcologyKnowledgeBase.QBWAT
{
    public static class QbWatOutputParser
    {
        public static IQbWatMetricScore Parse(string output, SpeciesType speciesType)
        {
            // Empty lines are dropped by the split. The First call below throws
            // InvalidOperationException when no line starts with the metric name, and both
            // StartsWith tests are case-sensitive.
            string[] lines = output.Split( new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries );

            //search for the main metric line (f.e. for non fish samples: Overige Waterflora)
            string metricLine = lines.First( l => l.StartsWith( GetMetricName( speciesType ) ) );

            //search for the sub metric lines (f.e. for non fish samples: 2.xxx)
            IEnumerable<string> subMetricLines =
                lines.Where( l => l.StartsWith( GetMetricNumber( speciesType ) + "." ) );

            QbWatGroupMetricScore mainMetric = GetMetricScore<QbWatGroupMetricScore>(metricLine);
            // Replaces the empty Submetrics collection created by the constructor with the parsed
            // parent rows.
            mainMetric.Submetrics = GetSubMetrics(subMetricLines).ToList();
            return mainMetric;

        } 

        private static IEnumerable<IQbWatMetricScore> GetSubMetrics(IEnumerable<string> subMetricLines)
        {
            QbWatGroupMetricScore parentMetric = null;
            var infoLines = new List<IQbWatMetricScore>();
            foreach (var subMetricLine in subMetricLines)
            {
                // Counts the dots in the leading token before the first space. For example, 2.1
                // has one dot and opens a parent, while 2.1.3 has two and becomes a child of the
                // most recent parent. Child rows before any parent and rows with more dots are
                // skipped. A row with no space makes IndexOf return -1, and Substring then throws.
                var separatorCount = subMetricLine.Substring( 0, subMetricLine.IndexOf( ' ' ) ).Count( c => c == '.' );
                //parent line
                if (separatorCount == 1)
                {
                    parentMetric = GetMetricScore<QbWatGroupMetricScore>( subMetricLine );
                    infoLines.Add( parentMetric );
                }

                //child line
                if (separatorCount == 2 && parentMetric != null)
                {
                    parentMetric.Submetrics.Add( GetMetricScore<QbWatMetricScore>( subMetricLine ) );
                }
            }

            return infoLines;
        }

        private static string GetMetricName(SpeciesType speciesType)
        {
            switch (speciesType)
            {
                case SpeciesType.Fish:
                    return "Vissen";
                case SpeciesType.HydroBiologic:
                    return "Overige waterflora";
                default:
                    throw new ArgumentOutOfRangeException( "speciesType" );
            }
        }

        /// <summary>
        /// Leading number of the species' submetric rows. Parse matches rows that start with this
        /// number and a dot, so Fish collects rows starting with 4.
        /// </summary>
        private static int GetMetricNumber(SpeciesType speciesType)
        {
            switch (speciesType)
            {
                case SpeciesType.Fish:
                    return 4;
                case SpeciesType.HydroBiologic:
                    return 2;
                default:
                    throw new ArgumentOutOfRangeException( "speciesType" );
            }
        }

        /// <summary>
        /// Splits a row on commas; the first cell gives the name and the rest become scores. The
        /// cells -, -/- and empty become -999.9, and anything else must parse as an
        /// invariant-culture float or Convert throws FormatException. Example: the row 2.1 abc
        /// eqr:,0.5,-,0.7 gives the name abc and the scores 0.5, -999.9 and 0.7.
        /// </summary>
        private static TMetricType GetMetricScore<TMetricType>(string metricLine) where TMetricType : IQbWatMetricScore, new()
        {
            var metricSegments = metricLine.Split( new[] { ',' } ).ToList();

            string metricName = GetMetricName( metricSegments[0] );

            metricSegments.RemoveAt( 0 );

            var values = metricSegments.Select(
                                               f =>
                                               ( f != "-" && f != "-/-" && f != "" )
                                                   ? Convert.ToSingle( f, CultureInfo.InvariantCulture )
                                                   : -999.9f ).ToArray();


            var mainMetric = new TMetricType {Name = metricName, ScoreValues = values};
            return mainMetric;
        }

        /// <summary>
        /// When a label starts with a digit, the label is cut after its first space, dropping the
        /// number. Then every eqr and colon is removed, case-sensitively, and the rest is trimmed.
        /// An empty label makes metricName[0] throw.
        /// </summary>
        private static string GetMetricName(string metricName)
        {
            int number;
            var hasNumbers = Int32.TryParse( metricName[0].ToString(), out number );
            string subMetricName = hasNumbers
                                       ? metricName.Substring( metricName.IndexOf( ' ' ) + 1 )
                                       : metricName;

            string cleanName = subMetricName.Replace( "eqr", "" ).Replace( ":", "" ).Trim();

            return cleanName;
        }
    }
}
