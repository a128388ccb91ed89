using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Metrics
{
    /// <summary>
    /// Class <see cref="Metric"/> contains a Node and an ecological variable for which there is a value
    /// contained withing the discrete classification.
    /// </summary>
    public class Metric : DiscreteClassification<MetricClass>
    {
        public DataObjects.Network.Nodes.IWFDNode Node { get; set; }

        public IWFDVariable Variable { get; set; }

        public override bool IsValid()
        {
            // Without both a node and a variable, the metric is invalid regardless of its classes.
            if (Node == null ||
                Variable == null)
            {
                return false;
            }

            return base.IsValid();
        }

        protected override bool? ClassLimitsAreAscending()
        {
            // Null means ascending order cannot be judged without a node and variable.
            if (Node == null || Variable == null)
            {
                return null;
            }
            return base.ClassLimitsAreAscending();
        }
    }
}
