using NHibernate.Event.Default;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao.Events
{
    /// <summary>
    /// Replication of objects from one project file into another (with their identifiers) by
    /// NHibernate's own rules; registered on each configuration so a plugin can adapt it.
    /// </summary>
    public class CustomReplicateEventListener : DefaultReplicateEventListener
    {
    }
}
