using System;
using System.Linq.Expressions;

namespace ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Where a project is stored.
    /// </summary>
    public interface IProjectRepository : IDisposable
    {
        /// <summary>
        /// Path of the project file; null when none was created or opened.
        /// </summary>
        string Path { get; }

        bool IsOpen { get; }

        /// <summary>
        /// Makes new, empty storage at the path.
        /// </summary>
        void Create(string path);

        Project Open(string path);

        /// <summary>
        /// Writes the project (all its items) to the storage at Path.
        /// </summary>
        void SaveOrUpdate(Project project);

        /// <summary>
        /// Writes the project to new storage at path, which becomes the repository's Path.
        /// </summary>
        void SaveProjectAs(Project project, string path);

        void Close();

        /// <summary>
        /// Loads the given collections of all objects of type T at once, before they are read.
        /// </summary>
        void PreLoad<T>(params Expression<Func<T, object>>[] collectionsToPreLoad);
    }
}
