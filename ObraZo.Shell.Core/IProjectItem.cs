using ObraZo.Utils;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// An item held in a project folder: a folder, data item or model.
    /// </summary>
    public interface IProjectItem : INameable, IItemContainer
    {
    }
}
