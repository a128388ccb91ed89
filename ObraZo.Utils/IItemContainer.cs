using System.Collections.Generic;

namespace ObraZo.Utils
{
    /// <summary>
    /// An object that holds other objects (a project, folder, data item, model, network, ...), so
    /// that the whole tree below it can be walked.
    /// </summary>
    public interface IItemContainer
    {
        IEnumerable<object> GetDirectChildren();
    }
}
