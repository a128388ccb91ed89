/*
 * Shows one project item's data in a map of its own. Setting Data removes the layer made for the
 * previous item. A new layer is requested from a SharpMapLayerProvider only when the item is a
 * data item with a non-null value that the provider accepts. The new layer is made visible, added
 * to the map and zoomed to. Any other input leaves the map without a data layer.
 */
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using SharpMap;
using SharpMap.Api.Layers;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms
{
    /// <summary>
    /// Shows the spatial data of a project item (the value of a data item) as a layer of a map of
    /// its own.
    /// </summary>
    public class ProjectItemMapView : UserControl, ICompositeView
    {
        private readonly MapView mapView;
        private readonly IEventedList<IView> childViews = new EventedList<IView>();
        /// <summary>
        /// Each view has its own provider instance, which decides which values can become layers.
        /// </summary>
        private readonly IMapLayerProvider layerProvider = new SharpMapLayerProvider();
        private IProjectItem projectItem;
        /// <summary>
        /// The layer made from the current item, or null; the map holds at most one such layer.
        /// </summary>
        private ILayer dataLayer;

        public ProjectItemMapView()
        {
            mapView = new MapView { Dock = DockStyle.Fill };
            mapView.Map.Name = Resources.ProjectItemMapView_AddMapView_Map;
            Controls.Add(mapView);
            childViews.Add(mapView);
        }

        public MapView MapView
        {
            get { return mapView; }
        }

        public object Data
        {
            get { return projectItem; }
            set
            {
                if (dataLayer != null)
                {
                    mapView.Map.Layers.Remove(dataLayer);
                    dataLayer = null;
                }

                // An object that is not a project item becomes null, and a project item that is
                // not a data item gives no data.
                projectItem = value as IProjectItem;
                var dataItem = projectItem as IDataItem;
                var data = dataItem != null ? dataItem.Value : null;
                if (data == null || !layerProvider.CanCreateLayerFor(data, projectItem))
                {
                    return;
                }

                dataLayer = layerProvider.CreateLayer(data, projectItem);
                if (dataLayer == null)
                {
                    return;
                }
                dataLayer.Visible = true;
                mapView.Map.Layers.Add(dataLayer);
                // The zoom runs after the layer is added, so the extents include it.
                mapView.Map.ZoomToExtents();
            }
        }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        public IEventedList<IView> ChildViews
        {
            get { return childViews; }
        }

        public void EnsureVisible(object item)
        {
            mapView.EnsureVisible(item);
        }

        bool IView.Visible
        {
            get { return Visible; }
        }
    }
}
