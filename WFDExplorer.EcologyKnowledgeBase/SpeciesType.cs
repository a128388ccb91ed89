namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// Kind of species data: fish, hydrobiologic (other aquatic flora), macrophyte species or
    /// abundance values.
    /// </summary>
    public enum SpeciesType
    {
        Fish,
        HydroBiologic,
        Macrophyte,
        Abundance
    }
}
