using System.Collections.Generic;

namespace ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// A plugin that gives listeners to the project repositories.
    /// </summary>
    public interface IDataAccessListenersProvider
    {
        IEnumerable<IDataAccessListener> CreateDataAccessListeners();
    }
}
