/*
 * Read-only row view of a link and its flow. Each property returns a default value instead of
 * failing when the link, its nodes or the flow are missing.
 */
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    internal class FlowLinkInfo
    {
        public IWFDLink Link { get; set; }
        public Flow Flow { get; set; }

        public bool Percentage
        {
            get
            {
                // Without a Flow, the flow properties read false or 0, so a link with no flow
                // still yields values.
                if (Flow != null)
                {
                    return Flow.IsPercentage;
                }
                return false;
            }
        }

        public float Value
        {
            get
            {
                if (Flow != null)
                {
                    return Flow.Value;
                }
                return 0;
            }
        }

        public int Year
        {
            get
            {
                if (Flow != null)
                {
                    return Flow.Year;
                }
                return 0;
            }
        }

        public int Period
        {
            get
            {
                if (Flow != null)
                {
                    return Flow.Period;
                }
                return 0;
            }
        }

        public string FromNode
        {
            get
            {
                // Returns "-" when there is no link or no source node, and the node's ToString
                // text otherwise. ToNode follows the same rule for the target node.
                if (Link == null ||  Link.Source == null)
                {
                    return "-";
                }
                return Link.Source.ToString();
            }
        }

        public string ToNode
        {
            get
            {
                if (Link == null || Link.Target == null)
                {
                    return "-";
                }
                return Link.Target.ToString();
            }
        }
    }
}
