using System;
using System.Linq.Expressions;
using DalreNix.Core.Properties;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;

namespace DalreNix.Core
{
    /// <summary>
    /// Repository of an application without project file support: projects live in memory only.
    /// </summary>
    public class InMemoryProjectRepository : IProjectRepository
    {
        public string Path { get; private set; }

        public bool IsOpen { get; private set; }

        public void Create(string path)
        {
            Path = path;
            IsOpen = true;
        }

        public Project Open(string path)
        {
            throw new NotSupportedException(Resources.InMemoryProjectRepository_Open_Can_t_read_project_from_path__project_can_be_only_created_in_memory_using_this_project_repository);
        }

        /// <summary>
        /// Nothing to write: the project is kept in memory only.
        /// </summary>
        public void SaveOrUpdate(Project project)
        {
        }

        public void SaveProjectAs(Project project, string path)
        {
            throw new NotSupportedException(Resources.InMemoryProjectRepository_Open_Can_t_read_project_from_path__project_can_be_only_created_in_memory_using_this_project_repository);
        }

        public void Close()
        {
            Path = null;
            IsOpen = false;
        }

        /// <summary>
        /// Nothing to load: a project in memory holds all its objects.
        /// </summary>
        public void PreLoad<T>(params Expression<Func<T, object>>[] collectionsToPreLoad)
        {
        }

        public void Dispose()
        {
            Close();
        }
    }
}
