namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// Abundance of one species (or one value code) in a sample.
    /// </summary>
    public interface ISpeciesAbundance
    {
        /// <summary>
        /// Code of the species or value, e.g. "submers"
        /// </summary>
        string MainName { get; }

        string SpeciesName { get; }

        float Abundance { get; }
    }
}
