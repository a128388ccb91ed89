/*
 * Raises the shared static ModelBase.SaveLoadCounter before NHibernate loads, inserts or updates a
 * ModelBase, and lowers it afterwards. One counter serves all models, so with nested or
 * overlapping loads it stays above zero until the last one ends. Deletes do not touch it.
 */
using ObraZo.Shell.Core.Dao;
using ObraZo.Shell.Core.Workflow;

namespace DalreNix.Plugins.Data.NHibernate.DataAccessListeners
{
    /// <summary>
    /// Keeps <see cref="ModelBase.SaveLoadCounter"/> above zero while a model is loaded or
    /// written, so models keep their data as it is meanwhile.
    /// </summary>
    public class ModelBaseDataAccessListener : DataAccessListenerBase
    {
        public override void OnPreLoad(object entity, object[] loadedState, string[] propertyNames)
        {
            Enter(entity);
        }

        public override void OnPostLoad(object entity, object[] state, string[] propertyNames)
        {
            Leave(entity);
        }

        public override bool OnPreInsert(object entity, object[] state, string[] propertyNames)
        {
            Enter(entity);
            // Never vetoes the insert; updates behave the same way.
            return false;
        }

        public override void OnPostInsert(object entity, object[] state, string[] propertyNames)
        {
            Leave(entity);
        }

        public override bool OnPreUpdate(object entity, object[] state, string[] propertyNames)
        {
            Enter(entity);
            return false;
        }

        public override void OnPostUpdate(object entity, object[] state, string[] propertyNames)
        {
            Leave(entity);
        }

        public override object Clone()
        {
            return new ModelBaseDataAccessListener { ProjectRepository = ProjectRepository };
        }

        private static void Enter(object entity)
        {
            if (entity is ModelBase)
            {
                ModelBase.SaveLoadCounter++;
            }
        }

        private static void Leave(object entity)
        {
            // The check keeps the counter from going below zero when a post event comes without
            // its pre event.
            if (entity is ModelBase && ModelBase.SaveLoadCounter > 0)
            {
                ModelBase.SaveLoadCounter--;
            }
        }
    }
}
