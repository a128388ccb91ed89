using System.Collections.Generic;
using NHibernate.Event;
using NHibernate.Event.Default;
using NHibernate.Persister.Entity;
using log4net;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao.Events
{
    /// <summary>
    /// Deletes as NHibernate does, except that an object that was never saved is passed over: its
    /// delete does not cascade to the (possibly saved) objects it holds.
    /// </summary>
    public class DalreNixDeleteEventListener : DefaultDeleteEventListener
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DalreNixDeleteEventListener));

        protected override void DeleteTransientEntity(IEventSource session, object entity, bool cascadeDeleteEnabled, IEntityPersister persister, ISet<object> transientEntities)
        {
            log.DebugFormat("{0} was never saved, nothing to delete", entity);
        }
    }
}
