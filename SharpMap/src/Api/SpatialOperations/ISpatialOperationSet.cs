using System.Collections.Generic;
using ObraZo.Utils.Collections.Generic;

namespace SharpMap.Api.SpatialOperations
{
    /// <summary>
    /// A chain of spatial operations, each working on the output of the one before; its output is
    /// that of the last operation.
    /// </summary>
    public interface ISpatialOperationSet : ISpatialOperation
    {
        IEventedList<ISpatialOperation> Operations { get; set; }

        /// <summary>
        /// The set, then its operations depth first (nested sets with their operations).
        /// </summary>
        IEnumerable<ISpatialOperation> GetOperationsRecursive();
    }
}
