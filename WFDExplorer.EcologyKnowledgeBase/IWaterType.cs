namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// A water type, identified by its name.
    /// </summary>
    public interface IWaterType
    {
        string Name { get; set; }

        string Description { get; set; }
    }
}
