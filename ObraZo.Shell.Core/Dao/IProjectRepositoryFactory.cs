namespace ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Makes the project repositories of the application, knowing the plugins whose types are
    /// stored and the listeners that follow data access.
    /// </summary>
    public interface IProjectRepositoryFactory
    {
        IProjectRepository CreateNew();

        void AddPlugin(IPlugin plugin);

        void AddDataAccessListener(IDataAccessListener dataAccessListener);
    }
}
