/*
 * Generic repository factory that builds each repository with the type's parameterless
 * constructor. Plugin and data-access listener registrations are accepted but ignored.
 */
using ObraZo.Shell.Core.Dao;

namespace DalreNix.Core
{
    public class ProjectRepositoryFactory<T> : IProjectRepositoryFactory where T : IProjectRepository, new()
    {
        public IProjectRepository CreateNew()
        {
            return new T();
        }

        public void AddPlugin(ObraZo.Shell.Core.IPlugin plugin)
        {
            //do nothing
        }

        public void AddDataAccessListener(IDataAccessListener dataAccessListener)
        {
            //do nothing
        }
    }
}
