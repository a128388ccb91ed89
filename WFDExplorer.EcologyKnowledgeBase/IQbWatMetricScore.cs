namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// Score of one QBWAT metric: one value per sample.
    /// </summary>
    public interface IQbWatMetricScore
    {
        string Name { get; set; }

        float[] ScoreValues { get; set; }
    }
}
