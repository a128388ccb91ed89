using System.Drawing;

namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// One legend class of a variable: a value range (NaN bounds are open) and its colour.
    /// </summary>
    public interface IEcoLegendItem
    {
        string Name { get; }

        float Min { get; }

        float Max { get; }

        Color Color { get; }
    }
}
