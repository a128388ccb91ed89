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

        void Close();

        /// <summary>
        /// Loads the given collections of all objects of type T at once, before they are read.
        /// </summary>
        void PreLoad<T>(params Expression<Func<T, object>>[] collectionsToPreLoad);
    }
}
