using System.Collections.Generic;

namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// The samples of one QBWAT run.
    /// </summary>
    public interface IQbwatSampleInput
    {
        QbwatType QbwatType { get; }

        IList<ISampleInput> Samples { get; }
    }
}
