/*
 * Writes two space-separated text tables for a water flow model from an IWFDNetwork for one year
 * and period. The segment table has one row per source node with its volume and surface. The link
 * table lists the flows between linked nodes and then the emissions of each node's sources as
 * exchanges with '-out-'. Each table starts with a header row, names are single-quoted, and
 * numbers are formatted with FormattedStringBuilder.CultureFormat. CreateSegmentFile also stores a
 * running CalculationId on each source node.
 */
using System;
using System.Linq;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    public static class WaterFlowModelFileFactory
    {
        public static string CreateSegmentFile(IWFDNetwork network, int year, int period)
        {
            if (network == null)
            {
                throw  new ArgumentNullException("network");
            }

            var sb = new FormattedStringBuilder();

            sb.Append("Id Name Volume HorizontalSurface Length\n");

            // Ids start at 1, follow the order of SourceNodes, and are written back to each node.
            int calculationId = 1;
            foreach (var sourceNode in network.SourceNodes)
            {
                sourceNode.CalculationId = calculationId;

                float volume;
                float horizontalSurface;

                if (sourceNode.DimensionalDataType == DimensionalDataType.Constant)
                {
                    volume = sourceNode.Volume;
                    horizontalSurface = sourceNode.HorizontalSurface;
                }
                else
                {
                    // Data for the exact period is used first, and failing that period 0 of the
                    // same year. If neither exists, First throws an InvalidOperationException.
                    var dimensionalDataDefinition = sourceNode.DimensionalDataDefinitions.FirstOrDefault(ddd => ddd.Year == year && ddd.Period == period);

                    if (dimensionalDataDefinition == null)
                    {
                        dimensionalDataDefinition = sourceNode.DimensionalDataDefinitions.First(ddd => ddd.Year == year && ddd.Period == 0);
                    }

                    var currentDimensionalDataDefinition = dimensionalDataDefinition;
                    volume = currentDimensionalDataDefinition.Volume;
                    horizontalSurface = currentDimensionalDataDefinition.HorizontalSurface;
                }

                // The Length column is always written as 0.999.
                sb.AppendFormat("{0} '{1}' {2} {3} {4}\n",
                    calculationId.ToString(), 
                    sourceNode.Name,
                    volume.ToString(FormattedStringBuilder.CultureFormat),
                    horizontalSurface.ToString(FormattedStringBuilder.CultureFormat),
                    0.999.ToString(FormattedStringBuilder.CultureFormat));

                calculationId++;
            }

            return sb.ToString();
        }

        public static string CreateLinkFile(IWFDNetwork network, int year, int period, ISubstance waterSubstance)
        {
            if (network == null)
            {
                throw new ArgumentNullException("network");
            }

            var sb = new FormattedStringBuilder();

            sb.Append("ExchangeID From To Percentage Value\n");

            foreach (var link in network.WFDLinks)
            {
                var flows = link.GetFlowsBy(year, period);

                foreach (var flow in flows)
                {
                    // The sign of the flow sets its direction: a flow of -3 on link L from A to B
                    // is written as 'L' 'B' 'A' False 3, with the absolute value.
                    string sbFormatStr = (flow.Value > 0) ? "'{0}' '{1}' '{2}' {3} {4}\n" : "'{0}' '{2}' '{1}' {3} {4}\n";
                    sb.AppendFormat(sbFormatStr,
                    link.Name,
                    link.Source.Name,
                    link.Target.Name,
                    flow.IsPercentage.ToString(FormattedStringBuilder.CultureFormat),
                    Math.Abs(flow.Value).ToString(FormattedStringBuilder.CultureFormat));

                }
            }

            foreach (var node in network.SourceNodes)
            {
                var sources = node.Sources;
                
                foreach (var eachSource in sources)
                {
                    var emissions = eachSource.GetInFlowsBy(year, period, waterSubstance);
                    if (emissions.Count() == 0) continue;

                    foreach (var emission in emissions)
                    {
                        // A positive emission flows from '-out-' into the node, and a negative one
                        // flows from the node to '-out-'. For example, -5 at node N is written as
                        // 'N_S_Exchange' 'N' '-out-' False 5, where S is the source's UniqueName.
                        string sbFormatStr = emission.EffectiveValue > 0 ? "'{0}' '-out-' '{1}' False {2}\n" : "'{0}' '{1}' '-out-' False {2}\n";
                        sb.AppendFormat(sbFormatStr,
                        node.Name + "_" + eachSource.UniqueName + "_Exchange",
                        node.Name,
                        Math.Abs(emission.EffectiveValue).ToString(FormattedStringBuilder.CultureFormat));
                    }
                    
                }
            }

            return sb.ToString();
        }
    }
}
