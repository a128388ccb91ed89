/*
 * Leaf metric score: a name and its score values, no submetrics.
 */
namespace WFDExplorer.EcologyKnowledgeBase.QBWAT
{
    public class QbWatMetricScore : IQbWatMetricScore
    {
        public string Name { get; set; }
        public float[] ScoreValues { get; set; }
    }
}
