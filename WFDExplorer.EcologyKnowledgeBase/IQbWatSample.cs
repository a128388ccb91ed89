namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// A sample as QBWAT scored it, in the order of the score values.
    /// </summary>
    public interface IQbWatSample
    {
        string Name { get; }

        string MeasurePointName { get; }

        QbWatMonsterType MonsterType { get; }
    }
}
