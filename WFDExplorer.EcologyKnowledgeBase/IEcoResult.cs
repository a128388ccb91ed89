namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// Score of one metric; -999.9 marks "no value".
    /// </summary>
    public interface IEcoResult
    {
        float Score { get; }

        int Number { get; }

        float Dev { get; }
    }
}
