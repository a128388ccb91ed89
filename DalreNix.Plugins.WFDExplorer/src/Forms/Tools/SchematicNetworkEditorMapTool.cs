/*
 * Shows a water network as editable map layers and keeps the network and the map in step. Setting
 * Network or MapControl triggers PrepareMapControl, which builds a topology helper, type-filtered
 * views of the network's nodes and branches, and a group of three vector layers for drainage
 * basins, surface water units and links, plus one creation tool per kind. Each filtered view calls
 * back here on add or remove, so new items get unique names and the topology and redraw flag are
 * updated. Network events push coordinate system changes into the layer data sources and reconnect
 * moved links to the nodes under their end points.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Editing;
using ObraZo.Utils.Reflection;
using ObraZo.Utils.Threading;
using GeoAPI.Extensions.Feature;
using GeoAPI.Extensions.Networks;
using GeoAPI.Geometries;
using DalreNix.Plugins.WFDExplorer.Containers;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.EditActions;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using SharpMap.Api;
using SharpMap.Api.Editors;
using SharpMap.Api.Layers;
using SharpMap.Editors.Interactors.Network;
using SharpMap.Editors.Snapping;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;
using SharpMap.UI.Forms;
using SharpMap.UI.Tools;
using System.Linq.Expressions;
using Network=NetTopologySuite.Extensions.Networks.Network;

namespace DalreNix.Plugins.WFDExplorer.Forms.Tools
{
    public class SchematicNetworkEditorMapTool : MapTool
    {
        /// <summary>
        /// Backing field of Network; replace it only through the setter, which moves event
        /// subscriptions from the old network to the new one.
        /// </summary>
        private IWFDNetwork network;
        /// <summary>
        /// Rebuilt by every successful PrepareMapControl and set to null by ClearMapControl, so the
        /// node and link callbacks expect a prepared map control.
        /// </summary>
        internal BranchNodeTopology branchNodeTopology;

        /// <summary>
        /// One group instance per tool, reused across rebuilds; its name is also how an existing
        /// group on the map is found again.
        /// </summary>
        private readonly GroupLayer networkLayer =
            new GroupLayer(Resources.SchematicNetworkEditorMapTool_networkLayer_NetworkLayer);

        /// <summary>
        /// Live views over network.Nodes and network.Branches that hold one node or branch type
        /// each; they are disposed and recreated on each rebuild.
        /// </summary>
        private TypeFilteredList<INode, DrainageBasin> drainageBasins;
        private TypeFilteredList<INode, SurfaceWaterUnit> surfaceWaterUnits;
        private TypeFilteredList<IBranch, WFDLink> links;

        /// <summary>
        /// The three add flags are only ever changed together, through CanAddItems.
        /// </summary>
        private bool canAddDrainageBasin = true;
        private bool canAddSurfaceWaterUnit = true;
        private bool canAddLink = true;
        
        /// <summary>
        /// Tools this instance has put on the map control, kept so ClearMapControl can remove
        /// exactly these and leave other tools alone.
        /// </summary>
        protected readonly List<IMapTool> MapTools = new List<IMapTool>();
        private bool canSelectDrainageBasin = true;
        private bool canSelectSurfaceWaterUnit = true;
        private bool canSelectLink = true;

        public override IMapControl MapControl
        {
            get { return base.MapControl; }
            // Old layers and tools are taken off the previous control before switching; the new
            // control is filled only if a network is already set.
            set
            {
                ClearMapControl();
                base.MapControl = value;
                PrepareMapControl();
            }
        }

        /// <summary>
        /// Network to use for feature collection
        /// </summary>
        public IWFDNetwork Network
        {
            get { return network; }
            // Unsubscribing before the field changes keeps handlers from staying attached to the
            // old network; the rebuild then points layers and views at the new one.
            set
            {
                UnRegisterEvents();
                network = value;
                RegisterEvents();
                PrepareMapControl();
            }
        }

        /// <summary>
        /// The setter changes all three add flags; the getter reports only the drainage basin flag.
        /// </summary>
        public virtual bool CanAddItems
        {
            get { return canAddDrainageBasin; }
            set
            {
                canAddDrainageBasin = value;
                canAddSurfaceWaterUnit = value;
                canAddLink = value;
            }
        }

        public bool CanAddDrainageBasin
        {
            get
            {
                return canAddDrainageBasin;
            }
        }
        public bool CanAddSurfaceWaterUnit
        {
            get
            {
                return canAddSurfaceWaterUnit;
            }
        }
        public bool CanAddLink
        {
            get
            {
                return canAddLink;
            }
        }

        private SharpMap.UI.Tools.NewPointFeatureTool newDrainageBasinTool;
        private SharpMap.UI.Tools.NewPointFeatureTool newSurfaceWaterUnitTool;
        private SharpMap.UI.Tools.NewArrowLineTool newArrowLineTool;
        public SharpMap.UI.Tools.NewPointFeatureTool NewDrainageBasinTool
        {
            get { return newDrainageBasinTool; }
            // Swapping the tool removes the old one from both the map control and MapTools before
            // adding the new one, so MapControl must be non-null whenever a tool is assigned.
            private set 
            {
                if(newDrainageBasinTool!=null)
                {
                    MapControl.Tools.Remove(newDrainageBasinTool);
                    MapTools.Remove(newDrainageBasinTool);
                }
                newDrainageBasinTool = value;
                if(newDrainageBasinTool!=null)
                {
                    MapControl.Tools.Add(newDrainageBasinTool);
                    MapTools.Add(newDrainageBasinTool);
                }
            }
        }

        public SharpMap.UI.Tools.NewPointFeatureTool NewSurfaceWaterUnitTool
        {
            get { return newSurfaceWaterUnitTool; }
            private set
            {
                if (newSurfaceWaterUnitTool != null)
                {
                    MapControl.Tools.Remove(newSurfaceWaterUnitTool);
                    MapTools.Remove(newSurfaceWaterUnitTool);
                }
                newSurfaceWaterUnitTool = value;
                if (newSurfaceWaterUnitTool != null)
                {
                    MapControl.Tools.Add(newSurfaceWaterUnitTool);
                    MapTools.Add(newSurfaceWaterUnitTool);
                }
            }
        }
        public SharpMap.UI.Tools.NewArrowLineTool NewArrowLineTool
        {
            get { return newArrowLineTool; }
            protected set
            {
                if (newArrowLineTool != null)
                {
                    MapControl.Tools.Remove(newArrowLineTool);
                    MapTools.Remove(newArrowLineTool);
                }
                newArrowLineTool = value;
                if (newArrowLineTool != null)
                {
                    MapControl.Tools.Add(newArrowLineTool);
                    MapTools.Add(newArrowLineTool);
                }
            }
        }

        /// <summary>
        /// The flag is kept even when no tool exists yet, and PrepareMapControl reads it when it
        /// builds the layer; if the tool already exists, the first layer it matches is updated at
        /// once.
        /// </summary>
        public bool CanSelectDrainageBasin
        {
            get { return canSelectDrainageBasin; }
            private set
            {
                canSelectDrainageBasin = value;
                if (NewDrainageBasinTool != null && NewDrainageBasinTool.Layers.Any())
                {
                    NewDrainageBasinTool.Layers.First().Selectable = value;
                }
            }
        }

        public bool CanSelectSurfaceWaterUnit
        {
            get { return canSelectSurfaceWaterUnit; }
            private set
            {
                canSelectSurfaceWaterUnit = value;
                if (NewSurfaceWaterUnitTool != null && NewSurfaceWaterUnitTool.Layers.Any())
                {
                    NewSurfaceWaterUnitTool.Layers.First().Selectable = value;
                }
            }
        }

        public bool CanSelectLink
        {
            get { return canSelectLink; }
            private set
            {
                canSelectLink = value;
                // Links use the tool's VectorLayer rather than its first matched layer.
                if (NewArrowLineTool != null)
                {
                    NewArrowLineTool.VectorLayer.Selectable = value;
                }
            }
        }

        public virtual void MakeAllLayersUnSelectable()
        {
            CanSelectDrainageBasin = false;
            CanSelectSurfaceWaterUnit = false;
            CanSelectLink = false;
        }

        public void MakeDrainageBasinsSelectable()
        {
            CanSelectDrainageBasin = true;
        }

        public void MakeSurfaceWaterUnitsSelectable()
        {
            CanSelectSurfaceWaterUnit = true;
        }

        public void MakeLinksSelectable()
        {
            CanSelectLink = true;
        }

        /// <summary>
        /// Starts from all-unselectable and then turns on only what the other tool has on, so
        /// afterwards both tools have the same three flags; it reads the other tool's fields
        /// directly.
        /// </summary>
        public virtual void CopySelectableStateFrom(SchematicNetworkEditorMapTool other)
        {
            MakeAllLayersUnSelectable();
            if (other.canSelectDrainageBasin)
            {
                MakeDrainageBasinsSelectable();
            }
            if (other.canSelectSurfaceWaterUnit)
            {
                MakeSurfaceWaterUnitsSelectable();
            }
            if (other.canSelectLink)
            {
                MakeLinksSelectable();
            }
        }

        /// <summary>
        /// Resets the topology even when there is no control, then removes the group layer and
        /// every tool in MapTools and empties the list so no tool is removed twice.
        /// </summary>
        private void ClearMapControl()
        {
            branchNodeTopology = null;
            if (MapControl == null)
            {
                return;
            }

            MapControl.Map.Layers.Remove(networkLayer);

            foreach (var t in MapTools)
            {
                MapControl.Tools.Remove(t);
            }
            MapTools.Clear();
        }

        /// <summary>
        /// Runs from both the Network and MapControl setters, so the map is built by whichever of
        /// the two is set last; with either one missing nothing happens.
        /// </summary>
        protected virtual void PrepareMapControl()
        {
            if (network == null || MapControl == null)
            {
                return;
            }
            ClearMapControl();
            // The cast requires the network to be a NetTopologySuite Network. With reuse and
            // removal of unused nodes turned off, links stay tied to the nodes they were drawn
            // between.
            branchNodeTopology = new BranchNodeTopology
            {
                Branches = ((Network)network).Branches,
                Nodes = ((Network)network).Nodes,
                AllowRemoveUnusedNodes = false,
                AllowReUseNodes = false
            };
            
            // Disposing the previous views before wrapping network.Nodes again keeps old views
            // from also running the add and remove callbacks.
            if (drainageBasins != null)
                drainageBasins.Dispose();
            if (surfaceWaterUnits != null)
                surfaceWaterUnits.Dispose();
            if (links != null)
                links.Dispose();

            // Both node views wrap the same node list; each runs the callbacks only for its own
            // node type.
            drainageBasins = new TypeFilteredList<INode, DrainageBasin>(network.Nodes)
            {
                AddAction = OnAddingNode,
                RemoveAction = OnRemovingNode
            };
            surfaceWaterUnits = new TypeFilteredList<INode, SurfaceWaterUnit>(network.Nodes)
            {
                AddAction = OnAddingNode,
                RemoveAction = OnRemovingNode
            };

            links = new TypeFilteredList<IBranch, WFDLink>(Network.Branches)
                    {
                        AddAction = OnAddingLink,
                        RemoveAction = OnRemovingLink
                    };
            
            // A group with the same name already on the map is reused, and only its link layer is
            // fetched, so a second tool on the same map adds no second set of layers.
            var oldGroup = MapControl.Map.Layers.OfType<GroupLayer>().FirstOrDefault(gl => gl.Name == networkLayer.Name);

            var drainageBasinLayerName = Resources.Layer_name_drainage_basins;
            var surfaceWaterUnitLayerName = Resources.Layer_name_surface_water_units;
            var linkLayerName = Resources.Layer_name_links;
            VectorLayer linkLayer;
            
            if (oldGroup == null)
            {
                networkLayer.Layers.Clear();

                // Each layer's data source is the filtered view passed through a filter function,
                // so the layer shows only items the network's tag filters let through.
                var drainageBaisinsLayer = new VectorLayer
                {
                    Name = drainageBasinLayerName,
                    RenderRequired = true,
                    Selectable = canSelectDrainageBasin,
                    DataSource = new FilteredFeatureCollection<DrainageBasin>(
                                     drainageBasins, DrainageBasinFilterFunction)
                                 {
                                     CoordinateSystem = network.CoordinateSystem
                                 },
                    Style = CoverageThemeBuilder.CreatePointStyle(ShapeType.Ellipse, Color.WhiteSmoke, Color.Green),
                    FeatureEditor = new SchematicNetworkFeatureEditor(this)
                };

                var surfaceWaterUnitsLayer = new VectorLayer
                {
                    Name = surfaceWaterUnitLayerName,
                    RenderRequired = true,
                    Selectable = canAddSurfaceWaterUnit,
                    DataSource = new FilteredFeatureCollection<SurfaceWaterUnit>(
                                     surfaceWaterUnits, SurfaceWaterUnitFilterFunction)
                                 {
                                     CoordinateSystem = network.CoordinateSystem
                                 },
                    Style = CoverageThemeBuilder.CreatePointStyle(ShapeType.Square, Color.WhiteSmoke, Color.Blue),
                    FeatureEditor = new SchematicNetworkFeatureEditor(this)
                };

                linkLayer = new VectorLayer
                {
                    Name = linkLayerName,
                    Selectable = canSelectLink,
                    RenderRequired = true,
                    DataSource = new FilteredFeatureCollection<WFDLink>(links, WFDLinkFilterFunction)
                                 {
                                     CoordinateSystem = network.CoordinateSystem
                                 },
                    Style = new VectorStyle
                            {
                                Line = new Pen(Color.LightBlue, 3), // increase width to make it easier to select
                                Outline = new Pen(Color.Transparent), // hide black outline
                                GeometryType = typeof(ILineString)
                            },
                    FeatureEditor = new SchematicNetworkFeatureEditor(this)
                };

                // Links are drawn by WFDLinkRenderer in addition to the vector style.
                linkLayer.CustomRenderers.Add(new WFDLinkRenderer());

                networkLayer.Layers.AddRange(new[] { drainageBaisinsLayer, surfaceWaterUnitsLayer, linkLayer });
                // The group goes to index 0 of the map's layer list.
                MapControl.Map.Layers.Insert(0, networkLayer);
            }
            else
            {
                // this value is not allowed to be null and is also used to create new links!
                linkLayer = oldGroup.Layers.First(layer => layer.Name == linkLayerName) as VectorLayer;
            }
            // Link ends snap, with snapping obligatory, to drainage basins or surface water units,
            // so new or moved links must start and end on a node.
            AddSnappingRule(linkLayer, (ILayer layer, IFeature feature) => feature is DrainageBasin);
            AddSnappingRule(linkLayer, (ILayer layer, IFeature feature) => feature is SurfaceWaterUnit);

            // Each tool is given the first layer whose feature type matches its node or link type,
            // as chosen by FeatureTypeLayerFilter.
            NewDrainageBasinTool = new SharpMap.UI.Tools.NewPointFeatureTool(FeatureTypeLayerFilter<DrainageBasin>, "add drainage basin");
            NewSurfaceWaterUnitTool = new SharpMap.UI.Tools.NewPointFeatureTool(FeatureTypeLayerFilter<SurfaceWaterUnit>, "add surface water unit");
            NewArrowLineTool = new SharpMap.UI.Tools.NewArrowLineTool(FeatureTypeLayerFilter<WFDLink>, "add link");
        }

        /// <summary>
        /// Matches when the data source's feature type is T or a base type of T, since
        /// IsAssignableFrom is also true for base types; layers without a data source never match.
        /// </summary>
        private bool FeatureTypeLayerFilter<T>(ILayer layer)
        {
            if (layer.DataSource == null)
            {
                return false;
            }
            return layer.DataSource.FeatureType.IsAssignableFrom(typeof(T));
        }

        /// <summary>
        /// Subscribes to property changes and to both tag filters, because a tag filter change
        /// alters which items the filter functions return.
        /// </summary>
        private void RegisterEvents()
        {
            if (network == null)
            {
                return;
            }
            network.PropertyChanged += NetworkPropertyChanged;
            network.WFDLinkTagFilter.CollectionChanged += NetworkTagFilterChanged;
            network.WFDNodeTagFilter.CollectionChanged += NetworkTagFilterChanged;
        }

        /// <summary>
        /// Disposes the views as well, since they are tied to the current network's collections; it
        /// must run before the field is replaced, or handlers stay on the old network.
        /// </summary>
        protected virtual void UnRegisterEvents()
        {
            if(drainageBasins != null)
                drainageBasins.Dispose();
            if(surfaceWaterUnits != null)
                surfaceWaterUnits.Dispose();
            if(links != null)
                links.Dispose();

            if (network == null) return;
            network.PropertyChanged -= NetworkPropertyChanged;
            network.WFDLinkTagFilter.CollectionChanged -= NetworkTagFilterChanged;
            network.WFDNodeTagFilter.CollectionChanged -= NetworkTagFilterChanged;
        }
        
        /// <summary>
        /// For a CoordinateSystem change, every vector layer with a data source in the group takes
        /// the network's new system; the group is found by name and nothing happens if it is
        /// absent.
        /// </summary>
        private void NetworkPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TypeUtils.GetMemberName<WFDNetwork>(n => n.CoordinateSystem))
            {
                var oldGroup = MapControl.Map.Layers.OfType<GroupLayer>().FirstOrDefault(gl => gl.Name == networkLayer.Name);

                if (oldGroup == null)
                {
                    return;
                }

                foreach (var layer in oldGroup.Layers.OfType<VectorLayer>().Where(l=>l.DataSource!=null))
                {
                    layer.DataSource.CoordinateSystem = network.CoordinateSystem;
                }

                return;
            }

            // Only a Geometry change goes on; any other property name is ignored.
            if (e.PropertyName != "Geometry")
            {
                return;
            }

            // When the sender is a link, each end is reconnected to a node whose geometry equals
            // that end point; for example, a link whose end point is moved onto node B gets B as
            // Target. If no node lies at an end, that end keeps its current connection.
            var branch = sender as IWFDLink;
            {
                if (branch != null)
                {
                    var lineString = ((ILineString)branch.Geometry);
                    var startNode = network.Nodes.FirstOrDefault(n => n.Geometry.Equals(lineString.StartPoint));
                    var endNode = network.Nodes.FirstOrDefault(n => n.Geometry.Equals(lineString.EndPoint));

                    if (startNode != null && branch.Source != startNode)
                    {
                        branch.Source = startNode;
                    }
                    if (endNode != null && branch.Target != endNode)
                    {
                        branch.Target = endNode;
                    }
                }

                // Runs for every Geometry change, whether or not the sender was a link.
                networkLayer.RenderRequired = true;
            }
        }

        /// <summary>
        /// Expects the group layer to be on the map; First throws when no group with that name
        /// exists.
        /// </summary>
        private void NetworkTagFilterChanged(object sender, EventArgs e)
        {
            MapControl.Map.Layers.OfType<GroupLayer>().First(gl => gl.Name == networkLayer.Name).RenderRequired = true;
        }

        /// <summary>
        /// Called by a node view for each node added; it opens and then closes a node-type edit
        /// action on the network before naming the node.
        /// </summary>
        protected void OnAddingNode(INode node, bool addedBySource)
        {
            network.BeginEdit(new WFDNetworkEditAction("Adding wfd node", WFDNetworkEditActionType.Nodes));
            network.EndEdit();
            // Nodes that arrive with addedBySource set keep their name; others get a name from the
            // "Node{0}" pattern that is unique among the network's WFD nodes.
            if (!addedBySource)
            {
                node.Name = NamingHelper.GetUniqueName("Node{0}", network.WFDNodes, typeof(WFDNode));
            }
            networkLayer.RenderRequired = true;
        }

        /// <summary>
        /// The topology is told first so that links tied to the deleted node can be handled before
        /// the redraw.
        /// </summary>
        protected void OnRemovingNode(INode node, bool removedBySource)
        {
            branchNodeTopology.OnNodeDeleted(node);
            networkLayer.RenderRequired = true;
        }
        /// <summary>
        /// Same flow as OnAddingNode, with one more step: the link is registered with the topology
        /// before it is named from the "Link{0}" pattern.
        /// </summary>
        private void OnAddingLink(IBranch link, bool addedBySource)
        {
            network.BeginEdit(new WFDNetworkEditAction("Adding wfd link", WFDNetworkEditActionType.Links));
            network.EndEdit();
            branchNodeTopology.OnBranchAdded(link);
            if (!addedBySource)
            {
                link.Name = NamingHelper.GetUniqueName("Link{0}", network.WFDLinks, typeof(WFDLink));
            }
            networkLayer.RenderRequired = true;
        }

        private void OnRemovingLink(IBranch link, bool removedBySource)
        {
            branchNodeTopology.OnBranchDeleted(link);
            networkLayer.RenderRequired = true;
        }

        /// <summary>
        /// Adds an obligatory rule that applies to all trackers with a snap distance of 15 pixels;
        /// the layer must already have a FeatureEditor, since its SnapRules list is used directly.
        /// </summary>
        protected void AddSnappingRule(ILayer vectorLayerLine, Func<ILayer, IFeature, bool> criteria)
        {
            var rule = new SnapRule
                           {
                               SnapRole = SnapRole.AllTrackers,
                               Criteria = criteria,
                               Obligatory = true,
                               PixelGravity = 15
                           };

            vectorLayerLine.FeatureEditor.SnapRules.Add(rule);
        }

        /// <summary>
        /// Without a network it returns an empty list; otherwise it keeps only basins found both in
        /// the network's filtered nodes and in the given list, in the order of the filtered set.
        /// For example, filtered {A, B} and unfiltered {B, C} give {B}.
        /// </summary>
        private IList<DrainageBasin> DrainageBasinFilterFunction(
            IList<DrainageBasin> unfilteredDrainageBasins)
        {
            if (network == null)
            {
                return new List<DrainageBasin>();
            }

            // fetch from filtered wfd nodes DO NOT USE internal collections of network they are never filtered!!!!
            return network.FilteredWFDNodes.OfType<DrainageBasin>()
                                           .Intersect(unfilteredDrainageBasins)
                                           .ToList();
        }

        /// <summary>
        /// Same rule as for drainage basins: without a network the list is empty; otherwise it
        /// holds the surface water units found both in FilteredWFDNodes and in the given list.
        /// </summary>
        private IList<SurfaceWaterUnit> SurfaceWaterUnitFilterFunction(
            IList<SurfaceWaterUnit> unfilteredSurfaceWaterUnits)
        {
            if (network == null)
            {
                return new List<SurfaceWaterUnit>();
            }

            // fetch from filtered wfd nodes DO NOT USE internal collections of network they are never filtered!!!!
            return network.FilteredWFDNodes.OfType<SurfaceWaterUnit>()
                                           .Intersect(unfilteredSurfaceWaterUnits)
                                           .ToList();
        }

        /// <summary>
        /// Same rule for links, but checked against FilteredWFDLinks, so a link hidden by the link
        /// tag filter drops out even though it is still in the view.
        /// </summary>
        private IList<WFDLink> WFDLinkFilterFunction(IList<WFDLink> unfilteredWFDLinks)
        {
            if (network == null)
            {
                return new List<WFDLink>();
            }

            // fetch from filtered wfd links DO NOT USE internal collections of network they are never filtered!!!!
            return network.FilteredWFDLinks.OfType<WFDLink>()
                                           .Intersect(unfilteredWFDLinks)
                                           .ToList();
        }
    }

}
