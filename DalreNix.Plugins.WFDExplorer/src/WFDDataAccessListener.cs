/*
 * Loader hook that asks the project repository to preload related collections while entities load.
 * A WFDProject triggers the preload for ecotope water types. A WFDNetwork triggers the preloads
 * for source nodes, water bodies and ecotope data. Loading a Project resets two flags, so each
 * group runs at most once per project. The other hooks do nothing, and the pre-hooks return false.
 */
using System.Linq.Expressions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;

namespace DalreNix.Plugins.WFDExplorer
{
    public class WFDDataAccessListener : IDataAccessListener
    {
        public IProjectRepository ProjectRepository { get; set; }

        /// <summary>
        /// Stays true until the first WFDNetwork is seen after the last Project load.
        /// </summary>
        private bool firstNetwork = true;
        private bool firstWfdProject = true;

        public void OnPreLoad(object entity, object[] loadedState, string[] propertyNames)
        {
            // This is an else-if chain, so a Project entity only resets the flags and preloads
            // nothing.
            if (entity is Project)
            {
                firstNetwork = true;
                firstWfdProject = true;
            }else

            if (firstWfdProject && entity is WFDProject)
            {
                // ProjectRepository must be assigned by now, otherwise this throws
                // NullReferenceException.
                ProjectRepository.PreLoad<Ecotope>(e => e.WaterTypes);
                firstWfdProject = false;
            }else

            if (firstNetwork && entity is WFDNetwork)
            {
                ProjectRepository.PreLoad<SourceNode>(s => s.Sources);
                ProjectRepository.PreLoad<WaterBody>(wb => wb.SurfaceWaterUnits);
                // One call registers three collections of EcotopeData at once.
                ProjectRepository.PreLoad<EcotopeData>(d => d.EcotopeAreaDefinitions, d => d.EcotopeDataDefinitions, d => d.PhytoPlanktonDefinitions);
                firstNetwork = false;
            }
        }

        public void OnPostLoad(object entity, object[] state, string[] propertyNames)
        {
        }

        public bool OnPreUpdate(object entity, object[] state, string[] propertyNames)
        {
            return false;
        }

        public bool OnPreInsert(object entity, object[] state, string[] propertyNames)
        {
            return false;
        }

        public void OnPostUpdate(object entity, object[] state, string[] propertyNames)
        {
        }

        public void OnPostInsert(object entity, object[] state, string[] propertyNames)
        {
        }

        public bool OnPreDelete(object entity, object[] deletedState, string[] propertyNames)
        {
            return false;
        }

        public void OnPostDelete(object entity, object[] deletedState, string[] propertyNames)
        {
        }

        public object Clone()
        {
            // The clone shares the repository but starts with both flags true, so it preloads
            // again on its first project and network.
            return new WFDDataAccessListener { ProjectRepository = ProjectRepository };
        }
    }
}
