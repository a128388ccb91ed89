using ObraZo.Shell.Core.Dao;

namespace ObraZo.Shell.Core.Services
{
    /// <summary>
    /// A project repository that keeps part of the project's data in files beside the project file.
    /// </summary>
    public interface IHybridProjectRepository : IProjectRepository
    {
        string ProjectDataDirectory { get; }
    }
}
