namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// What a QBWAT sample stands for: a station (surface water unit) or a water body.
    /// </summary>
    public enum QbWatMonsterType
    {
        Station,
        Waterbody
    }
}
