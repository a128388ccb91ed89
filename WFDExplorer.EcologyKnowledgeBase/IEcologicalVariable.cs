using System.Collections.Generic;

namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// A control variable or metric of the knowledge base, with its legend classes.
    /// </summary>
    public interface IEcologicalVariable : IWFDVariable
    {
        /// <summary>
        /// Group of the variable, e.g. "Chemical"
        /// </summary>
        string Group { get; }

        /// <summary>
        /// True for a metric, false for a control variable
        /// </summary>
        bool IsMetric { get; set; }

        /// <summary>
        /// Lowest valid value (the lowest legend bound)
        /// </summary>
        float MinValue { get; }

        /// <summary>
        /// Highest valid value (the highest legend bound)
        /// </summary>
        float MaxValue { get; }

        /// <summary>
        /// Legend classes of the variable
        /// </summary>
        IList<IEcoLegendItem> EcoLegend { get; }
    }
}
