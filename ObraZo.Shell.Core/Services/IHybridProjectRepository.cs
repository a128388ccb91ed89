using ObraZo.Shell.Core.Dao;

namespace ObraZo.Shell.Core.Services
{
    /// <summary>
    /// A project repository that keeps part of the project's data in files beside the project file.
    /// </summary>
    public interface IHybridProjectRepository : IProjectRepository
    {
        string ProjectDataDirectory { get; }

        /// <summary>
        /// A new repository of the same kind, not open.
        /// </summary>
        IHybridProjectRepository Clone();

        /// <summary>
        /// Makes (when missing) and gives the folder, below the target data directory, where the
        /// external data of imported items is copied.
        /// </summary>
        string CreateAndGetExternalDataDirectory(string targetDataDirectory);

        /// <summary>
        /// Writes the item to a new project file at path.
        /// </summary>
        void Export(IProjectItem projectItem, string path, bool copyLinkedDataIntoProject, bool clearModelOutputs);
    }
}
