using ObraZo.Shell.Core.Dao;
using ObraZo.Utils.Aop;

namespace DalreNix.Plugins.Data.NHibernate.DataAccessListeners
{
    /// <summary>
    /// Switches off the passing on of events from child objects while loaded state is set on
    /// objects, so loading does not set off the reactions of the objects holding them.
    /// </summary>
    public class BubblingDataAccessListener : DataAccessListenerBase
    {
        private int loadingCount;
        private bool bubblingWasEnabled;

        public override void OnPreLoad(object entity, object[] loadedState, string[] propertyNames)
        {
            if (loadingCount == 0)
            {
                bubblingWasEnabled = EventSettings.BubblingEnabled;
                EventSettings.BubblingEnabled = false;
            }
            loadingCount++;
        }

        public override void OnPostLoad(object entity, object[] state, string[] propertyNames)
        {
            if (loadingCount == 0)
            {
                return;
            }
            loadingCount--;
            if (loadingCount == 0)
            {
                EventSettings.BubblingEnabled = bubblingWasEnabled;
            }
        }

        public override object Clone()
        {
            return new BubblingDataAccessListener { ProjectRepository = ProjectRepository };
        }
    }
}
