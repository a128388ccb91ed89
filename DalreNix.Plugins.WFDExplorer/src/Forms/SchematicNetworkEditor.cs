/*
 * Hosts a SharpMap map view for editing a WFD network schematically, with a
 * SchematicNetworkEditorMapTool registered on its map control doing the network work. The network
 * set through Data is handed to that tool, and Suspended detaches it by giving the tool null.
 * Replacing the tool carries the network, CanAddItems and the selectable state over to the new
 * one. Selection in the map's select tool is passed outward through SelectionChanged. The map's
 * coordinate system follows the DefaultMap of the project held in WFDProject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Linq.Expressions;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.SharpMapGis;
using DalreNix.Plugins.SharpMapGis.Gui.Forms;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Forms.Tools;
using DalreNix.Plugins.WFDExplorer.Properties;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Features;
using SharpMap.Api.Layers;
using SharpMap.UI;
using SharpMap.UI.Forms;
using SharpMap.UI.Tools;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public partial class SchematicNetworkEditor : UserControl, ICompositeView, ISuspendableView, IWFDProjectView
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(SchematicNetworkEditor));

        private readonly IMapControl mapControl;
        private readonly MapView mapView;

        private SchematicNetworkEditorMapTool schematicNetworkEditorMapTool;
        private WFDNetwork network;
        private IWFDProject wfdProject;


        /// <summary>
        /// Holds the map view as the only child view, added in the constructor.
        /// </summary>
        private readonly IEventedList<IView> childViews = new EventedList<IView>();

        public SchematicNetworkEditor()
        {
            InitializeComponent();

            // The map view creates its own map control, and mapControl and Map read through it, so
            // it has to exist before any handler below is attached.
            mapView = new MapView{ Dock = DockStyle.Fill,Map = { Name = Resources.SchematicNetworkEditor_SchematicNetworkEditor_Map }};
            schematicNetworkEditorMapTool = new SchematicNetworkEditorMapTool();
            mapControl = mapView.MapControl;
            
            // Registering the tool on the control lets it receive map events; the
            // SchematicNetworkEditorMapTool setter removes it from here again before a swap.
            mapControl.Tools.Add(schematicNetworkEditorMapTool);
            mapControl.SelectTool.SelectionChanged += SelectToolSelectionChanged;
            Map.Layers.CollectionChanged += LayersCollectionChanged;
            
            panel1.Controls.Add(mapView);
            childViews.Add(mapView);
        }

        public object Data
        {
            get
            {
                return network;
            }
            set
            {
                // The cast throws for a non-null value that is not a WFDNetwork; null passes
                // through and leaves the tool with no network.
                network = (WFDNetwork) value;
                schematicNetworkEditorMapTool.Network = network;
            }
        }

        public Image Image
        {
            get { return Resources.WFDNetwork; }
            set {}
        }

        public void EnsureVisible(object item) {}
      
        public ViewInfo ViewInfo { get; set; }

        public IEventedList<IView> ChildViews
        {
            get { return childViews; }
        }

        public bool HandlesChildViews
        {
            get { return true; }
        }

        public void ActivateChildView(IView childView){}

        public bool CanAddItems 
        {
            get 
            {
                // Stored on the tool itself, so the value belongs to whichever tool is current;
                // the tool setter copies it to a replacement.
                return schematicNetworkEditorMapTool.CanAddItems;
            }
            set 
            {
                schematicNetworkEditorMapTool.CanAddItems = value;
            } 
        }

        public void MakeAllLayersUnSelectable()
        {
            schematicNetworkEditorMapTool.MakeAllLayersUnSelectable();
        }

        public void MakeDrainageBasinsSelectable()
        {
            schematicNetworkEditorMapTool.MakeDrainageBasinsSelectable();
        }

        public void MakeSurfaceWaterUnitsSelectable()
        {
            schematicNetworkEditorMapTool.MakeSurfaceWaterUnitsSelectable();
        }
        
        public bool CanAddPoint 
        { 
            get 
            { 
                return mapView.CanAddPoint; 
            } 
            set 
            { 
                mapView.CanAddPoint = value; 
            } 
        }
        
        public bool CanDeleteItem 
        { 
            get 
            { 
                return mapView.CanDeleteItem; 
            } 
            set 
            { 
                mapView.CanDeleteItem = value; 
            } 
        }
        
        public bool CanMoveItem 
        { 
            get { return mapView.CanMoveItem; } 
            set { mapView.CanMoveItem = value; }
        }
        
        public bool CanMoveItemLinear 
        { 
            get 
            { 
                return mapView.CanMoveItemLinear;
            } 
            set 
            {
                mapView.CanMoveItemLinear = value; 
            } 
        }
        
        public bool CanSelectItem 
        {
            get 
            { 
                return mapView.CanSelectItem; 
            }
            set 
            { 
                mapView.CanSelectItem = value; 
            }
        }
        
        public bool Suspended
        {
            get
            {
                // Reports true when the tool no longer holds the current network, which is the
                // suspended state set below.
                return schematicNetworkEditorMapTool.Network != network;
            }
            set
            {
                // Suspending gives the tool null, and resuming gives back the network and
                // re-renders the map. While no network is set, both sides of the getter's
                // comparison are null, so it reads false whatever was assigned.
                schematicNetworkEditorMapTool.Network = value ? null : network;
                
                if(!value) 
                {
                    Map.Render();
                }
            }
        }

        public IMapControl MapControl
        {
            get
            {
                return mapControl;
            }
        }

        public SharpMap.Map Map
        {
            get
            {
                return (SharpMap.Map) mapControl.Map;
            }
        }

        public SchematicNetworkEditorMapTool SchematicNetworkEditorMapTool 
        {
            set
            {
                // The old tool is removed and detached before the new one is added and attached,
                // so only one of them holds the network at a time. The old tool is kept in a local
                // only to copy CanAddItems and the selectable state from. The new tool always
                // receives the network, so a suspended editor is no longer suspended after the
                // swap.
                mapControl.Tools.Remove(schematicNetworkEditorMapTool);

                schematicNetworkEditorMapTool.Network = null;

                SchematicNetworkEditorMapTool oldTool = schematicNetworkEditorMapTool;
                schematicNetworkEditorMapTool = value;
                
                mapControl.Tools.Add(schematicNetworkEditorMapTool);
                schematicNetworkEditorMapTool.Network = network;

                schematicNetworkEditorMapTool.CanAddItems = oldTool.CanAddItems;
                schematicNetworkEditorMapTool.CopySelectableStateFrom(oldTool);
            }
        }

        public IWFDProject WFDProject
        {
            get { return wfdProject; }
            set
            {
                // The handler is taken off the previous project's DefaultMap before the project is
                // replaced, so that map's changes stop reaching this editor.
                if(wfdProject != null && wfdProject.DefaultMap != null)
                {
                    wfdProject.DefaultMap.PropertyChanged -= DefaultMapPropertyChanged;
                }

                wfdProject = value;

                // Subscribing and the first sync happen only when the new project has a
                // DefaultMap. The handler stays on the map object held at this moment.
                if(wfdProject != null && wfdProject.DefaultMap != null)
                {
                    wfdProject.DefaultMap.PropertyChanged += DefaultMapPropertyChanged;
                    SynchronizeMapCoordinateSystem();
                }
            }
        }
        
        public event EventHandler SelectionChanged;
        
        public void AddMapTool(IMapTool mapTool)
        {
            mapControl.Tools.Add(mapTool);
        }
        
        public void SetSelectedObjects(IEnumerable<IFeature> features)
        {
            // The old selection is cleared first, so with no layers the method returns with
            // nothing selected rather than the previous selection.
            mapControl.SelectTool.Clear();

            if (Map.Layers.Count == 0)
            {
                return;
            }

            mapControl.SelectTool.AddSelection(features);
        }
        
        private void LayersCollectionChanged(object sender, ObraZo.Utils.Collections.NotifyCollectionChangingEventArgs e)
        {
            // Runs on every change of the layer collection; only a change whose item is a
            // BackGroundMapLayer zooms the map to its full extents.
            var addedLayer = e.Item as BackGroundMapLayer;
            
            if (addedLayer == null) 
            { 
                return;
            }

            Map.ZoomToExtents();
        }
        
        private void SelectToolSelectionChanged(object sender, EventArgs e)
        {
            // Nothing is raised when no one listens or the selection is empty, so clearing the
            // selection in the map does not notify subscribers. The event's sender is a list copy
            // of the selected features, not this control.
            if (SelectionChanged == null) 
            {
                return;
            }

            if (!mapControl.SelectTool.Selection.Any()) 
            {
                return;
            }

            var selection = mapControl.SelectTool.Selection.ToList();
            SelectionChanged(selection, new EventArgs());
        }
        
        private void DefaultMapPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The member name is read from the expression, so only a change of CoordinateSystem on
            // the default map leads to a resync.
            if (e.PropertyName != TypeUtils.GetMemberName<SharpMap.Map>(m => m.CoordinateSystem))
            {
                return;
            }

            SynchronizeMapCoordinateSystem();
        }
        
        private void SynchronizeMapCoordinateSystem()
        {
            // Only called with wfdProject and its DefaultMap set, from the WFDProject setter or
            // from the handler attached there. The method skips when both systems are set and have
            // equal authority codes. In every other case, including a null on either side, the
            // default map's system is assigned, even when that system is null.
            if(Map.CoordinateSystem != null && wfdProject.DefaultMap.CoordinateSystem != null && Map.CoordinateSystem.AuthorityCode == wfdProject.DefaultMap.CoordinateSystem.AuthorityCode)
            {
                return;
            }

            try
            {
                Map.CoordinateSystem = wfdProject.DefaultMap.CoordinateSystem;
            }
            catch (Exception e)
            {
                // A failed assignment is logged as a warning and not rethrown.
                Log.Warn("Could not set Default map coordinate system : " + e.Message);
            }
        }
    }
}
