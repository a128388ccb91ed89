using ObraZo.Shell.Core.Services;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// Imports the items of another project file, read through a repository of the same kind as
    /// the open project's.
    /// </summary>
    public interface IProjectImporter : IFileImporter
    {
        IHybridProjectRepository HybridProjectRepository { get; set; }
    }
}
