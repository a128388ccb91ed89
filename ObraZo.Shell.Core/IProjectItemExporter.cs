using ObraZo.Shell.Core.Services;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// Exports project items to a new project file, written through a repository of the same kind
    /// as the open project's.
    /// </summary>
    public interface IProjectItemExporter : IFileExporter
    {
        IHybridProjectRepository HybridProjectRepository { get; set; }
    }
}
