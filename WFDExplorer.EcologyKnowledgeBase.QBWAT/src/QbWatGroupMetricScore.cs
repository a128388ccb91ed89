using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WFDExplorer.EcologyKnowledgeBase.QBWAT
{
    /// <summary>
    /// Score for one metric that also holds its child metric scores, so the output can be kept as a
    /// tree.
    /// </summary>
    public class QbWatGroupMetricScore : IQbWatMetricScore
    {
        public QbWatGroupMetricScore()
        {
            Submetrics = new Collection<IQbWatMetricScore>();
        }

        public string Name { get; set; }
        public float[] ScoreValues { get; set; }
        public ICollection<IQbWatMetricScore> Submetrics { get; set; }

        /// <summary>
        /// The scored samples, in the order of <see cref="ScoreValues"/>; set on the result of a run.
        /// </summary>
        public IList<IQbWatSample> Samples { get; set; }
    }
}
