namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// Kind of QBWAT run: fish, or macrophytes (other aquatic flora).
    /// </summary>
    public enum QbwatType
    {
        Fish,
        Macrophytes
    }
}
