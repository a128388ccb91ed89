/*
 * Holds the settings of a ProjectItemMapView for one project item: its map, a data layer index, a
 * spatial operation layer name and a list of generated map layer infos. As an entity with a long
 * identifier from Unique<long>, it implements IViewContext, whose ViewType links it to
 * ProjectItemMapView.
 */
using System.Collections.Generic;
using SharpMap;
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;
using PostSharp.Extensibility;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms
{
    [Entity]
    public class ProjectItemMapViewContext : Unique<long>, IViewContext
    {
        private IProjectItem projectItem;

        [NoNotifyPropertyChange]
        [NoNotifyCollectionChange]
        public virtual object Data
        {
            get { return projectItem; }
            set { projectItem = (IProjectItem)value; }
        }
		
        public virtual Map Map { get; set; }

        public virtual int DataLayerIndex { get; set; }

        public virtual System.Type ViewType
        {
            get { return typeof(ProjectItemMapView); }
        }
        
        public override string ToString()
        {
            // Data must be set before this is called, because with no project item,
            // projectItem.Name throws NullReferenceException.
            return string.Format(Resources.ProjectItemMapViewContext_ToString_central_map_view_settings___0__, projectItem.Name);
        }

        public virtual string SpatialOperationLayerName { get; set; }

        public virtual IList<GeneratedMapLayerInfo> GeneratedMapLayerInfoList { get; set; }

    }
}
