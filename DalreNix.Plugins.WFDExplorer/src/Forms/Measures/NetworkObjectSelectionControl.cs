/*
 * Lets the user build a list of network objects of one kind from a table of candidates beside a
 * schematic map: surface water units that use regional knowledge rules, point sources or diffuse
 * sources. Setting Network or calling SetSelectionType rebuilds the source-to-node dictionary and
 * then calls RefreshNetworkInformation, which rebinds both tables, their columns and the three map
 * overlay layers. Row selections in the candidate table and node selections on the map mirror each
 * other, with settingSelection stopping the echo. Adding or removing (buttons, right-button drag,
 * row delete) edits the caller's SelectedObjects list in place, batched under
 * updatingSelectedObjects so the selection layer is redrawn once. In diffuse mode both tables hold
 * wrappers pairing each source with its owning node, while SelectedObjects holds the sources
 * themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Table;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Threading;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.SharpMapGis.Gui.Forms;
using DalreNix.Plugins.SharpMapGis.Forms;
using SharpMap.Api.Layers;
using SharpMap.Data.Providers;
using SharpMap.Layers;
using SharpMap.Styles;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    public class NetworkObjectSelectionControl : UserControl
    {
        /// <summary>
        /// Both tables report row changes through delayed handlers that run on this control's
        /// thread and fire only the last event of a burst, so rapid clicking gives one map update;
        /// both end in TableSelectionChanged.
        /// </summary>
        private readonly DelayedEventHandler<TableSelectionChangedEventArgs> tableViewAllSelectionChangedDelayedEventHandler;
        private readonly DelayedEventHandler<TableSelectionChangedEventArgs> tableViewSelectedSelectionChangedDelayedEventHandler;

        /// <summary>
        /// Owning source node of each diffuse source, filled by CreateNodeDictionary; read to fill
        /// wrapper NodeId/NodeName and to turn selected wrappers into map nodes, and every indexer
        /// lookup throws KeyNotFoundException for a source not in it.
        /// </summary>
        private readonly Dictionary<DiffuseSource, IWFDNode> nodeDictionary = new Dictionary<DiffuseSource, IWFDNode>();

        /// <summary>
        /// Set after a right-button drag from the candidate table has been started, so the next
        /// right press clears it instead of starting another drag.
        /// </summary>
        private bool dragging;
        /// <summary>
        /// Caller-owned list edited in place; holds SurfaceWaterUnit, PointSource or DiffuseSource
        /// objects, never wrappers.
        /// </summary>
        private IList selectedObjects;
        private SelectionType selectionType = SelectionType.None;
        /// <summary>
        /// Non-null only in the two source modes; null there means no emission-type filtering of
        /// candidates.
        /// </summary>
        private SourceEmissionType emissionTypeFilter;
        /// <summary>
        /// True while this control pushes selection into a table or the map, so the
        /// SelectionChanged callbacks that this triggers are ignored instead of being bounced back.
        /// </summary>
        private bool settingSelection;
        private VectorLayer sourceLayer;
        private VectorLayer surfaceWaterUnitNonEcotopesLayer;
        private VectorLayer selectionLayer;
        /// <summary>
        /// True during batch edits of selectedObjects, so its CollectionChanged does not rebuild
        /// the selection layer once per item.
        /// </summary>
        private bool updatingSelectedObjects;
        /// <summary>
        /// True while the control itself edits the diffuse wrapper list of tableViewSelected, so
        /// only row deletions made by the user are copied back to selectedObjects.
        /// </summary>
        private bool updatingDiffuseSourceWrapperList;

        public NetworkObjectSelectionControl()
        {
            InitializeComponent();

            tableViewAllSelectionChangedDelayedEventHandler = new DelayedEventHandler<TableSelectionChangedEventArgs>(TableSelectionChanged) {SynchronizingObject = this, FireLastEventOnly = true};
            tableViewAll.SelectionChanged += tableViewAllSelectionChangedDelayedEventHandler;
            tableViewSelectedSelectionChangedDelayedEventHandler = new DelayedEventHandler<TableSelectionChangedEventArgs>(TableSelectionChanged) {SynchronizingObject = this, FireLastEventOnly = true};
            tableViewSelected.SelectionChanged += tableViewSelectedSelectionChangedDelayedEventHandler;

            // Zooms once at construction; RefreshNetworkInformation zooms again after every
            // rebuild.
            MapView.Map.ZoomToExtents();
        }

        /// <summary>
        /// The network shown in the editor. The setter unhooks the old network's events before the
        /// swap so the old network can no longer prune the selection or trigger refreshes, and
        /// hooks the new one only when it is non-null; setting null leaves an empty dictionary and
        /// tables bound to null.
        /// </summary>
        public IWFDNetwork Network
        {
            get { return schematicNetworkEditor1.Data as IWFDNetwork; }
            set
            {
                if (schematicNetworkEditor1.Data != null)
                {
                    schematicNetworkEditor1.SelectionChanged -= SchematicNetworkEditor1SelectionChanged;
                    ((IWFDNetwork) schematicNetworkEditor1.Data).CollectionChanged -= NetworkCollectionChanged;
                    ((IWFDNetwork) schematicNetworkEditor1.Data).PropertyChanged -= NetworkPropertyChanged;
                }

                schematicNetworkEditor1.Data = value;
                // Must come before the refresh, because in diffuse mode the refresh looks up each
                // selected source in the dictionary to build its wrapper.
                CreateNodeDictionary();

                RefreshNetworkInformation();

                if (schematicNetworkEditor1.Data != null)
                {
                    schematicNetworkEditor1.SelectionChanged += SchematicNetworkEditor1SelectionChanged;
                    ((IWFDNetwork) schematicNetworkEditor1.Data).CollectionChanged += NetworkCollectionChanged;
                    ((IWFDNetwork) schematicNetworkEditor1.Data).PropertyChanged += NetworkPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Reacts to property changes raised through the network, with sender being the changed
        /// object. In a source mode, a source whose SourceEmissionType no longer equals the filter
        /// is dropped from the selection; in the surface water unit mode, a unit whose
        /// EcologyCalculationMethod leaves RegionalKnowledgeRules is dropped. Either case ends in a
        /// full refresh, since the candidate table changes too.
        /// </summary>
        private void NetworkPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var source = sender as ISource;
            if (source != null)
            {
                if (selectionType == SelectionType.PointSources || selectionType == SelectionType.DiffuseSources)
                {
                    if (e.PropertyName == "SourceEmissionType")
                    {
                        // With no filter nothing is dropped, but the tables are still refreshed.
                        if (emissionTypeFilter != null && source.SourceEmissionType != emissionTypeFilter)
                        {
                            selectedObjects.Remove(sender);
                        }

                        if (selectionType == SelectionType.DiffuseSources)
                        {
                            CreateNodeDictionary();
                        }

                        RefreshNetworkInformation();
                    }
                }
            }

            if (sender is SurfaceWaterUnit)
            {
                if (selectionType == SelectionType.SurfaceWaterUnitsNonEcotopes && e.PropertyName == "EcologyCalculationMethod")
                {
                    if (((SurfaceWaterUnit) sender).EcologyCalculationMethod != EcologyCalculationMethod.RegionalKnowledgeRules)
                    {
                        selectedObjects.Remove(sender);
                    }
                    RefreshNetworkInformation();
                }
            }
        }

        /// <summary>
        /// Keeps the selection consistent with the network's contents. Adding a node refreshes in
        /// every mode. Removing a node first drops from the selection whatever it carried (its
        /// diffuse or point sources, or the unit itself), then refreshes. Adding or removing a
        /// point or diffuse source is acted on only in the matching mode.
        /// </summary>
        private void NetworkCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (e.Item is IWFDNode)
            {
                if (e.Action == NotifyCollectionChangeAction.Add)
                {
                    if (selectionType == SelectionType.DiffuseSources)
                    {
                        CreateNodeDictionary();
                    }

                    RefreshNetworkInformation();
                }

                if (e.Action == NotifyCollectionChangeAction.Remove)
                {
                    if (selectionType == SelectionType.DiffuseSources)
                    {
                        // Selected sources of the removed node are dropped before the dictionary
                        // is rebuilt; a leftover one would be missing from the rebuilt dictionary
                        // and the wrapper lookup in the refresh would throw.
                        var sourceNode = e.Item as ISourceNode;
                        if (sourceNode != null)
                        {
                            foreach (var diffuseSource in sourceNode.DiffuseSources)
                            {
                                selectedObjects.Remove(diffuseSource);
                            }
                        }
                        CreateNodeDictionary();
                    }

                    if (selectionType == SelectionType.SurfaceWaterUnitsNonEcotopes)
                    {
                        selectedObjects.Remove(e.Item);
                    }

                    if (selectionType == SelectionType.PointSources)
                    {
                        var sourceNode = e.Item as ISourceNode;
                        if (sourceNode != null)
                        {
                            foreach (var pointSource in sourceNode.PointSources)
                            {
                                selectedObjects.Remove(pointSource);
                            }
                        }
                    }

                    RefreshNetworkInformation();
                }
            }

            if (e.Item is PointSource)
            {
                if (selectionType == SelectionType.PointSources)
                {
                    if (e.Action == NotifyCollectionChangeAction.Remove)
                    {
                        selectedObjects.Remove(e.Item);
                    }
                    RefreshNetworkInformation();
                }
            }

            if (e.Item is DiffuseSource)
            {
                if (selectionType == SelectionType.DiffuseSources)
                {
                    if (e.Action == NotifyCollectionChangeAction.Remove)
                    {
                        selectedObjects.Remove(e.Item);
                    }
                    // Rebuilt on both add and remove of a diffuse source, since either changes the
                    // source-to-node pairs.
                    CreateNodeDictionary();
                    RefreshNetworkInformation();
                }
            }
        }

        /// <summary>
        /// The setter moves the CollectionChanged subscription from the old list to the new one, so
        /// only the current list redraws the selection layer. A list that is not an
        /// INotifyCollectionChange is accepted, but then the layer is redrawn only by this
        /// control's own calls. Setting it refreshes no table or layer; that happens on the next
        /// SetSelectionType, Network change or network event.
        /// </summary>
        public IList SelectedObjects
        {
            get { return selectedObjects; }
            set
            {
                if (selectedObjects != null)
                {
                    var objs = selectedObjects as INotifyCollectionChange;
                    if (objs != null)
                    {
                        objs.CollectionChanged -= ReplaceSelectionLayer;
                    }
                }
                selectedObjects = value;
                if (selectedObjects != null)
                {
                    var objs = selectedObjects as INotifyCollectionChange;
                    if (objs != null)
                    {
                        objs.CollectionChanged += ReplaceSelectionLayer;
                    }
                }
            }
        }

        public MapView MapView
        {
            // First throws InvalidOperationException if the editor has no MapView child.
            get { return schematicNetworkEditor1.ChildViews.OfType<MapView>().First(); }
        }

        public SchematicNetworkEditor SchematicNetworkEditor
        {
            get { return schematicNetworkEditor1; }
        }

        /// <summary>
        /// Raised by the resize button with the new full-view state.
        /// </summary>
        public event EventHandler<FullViewEvertArgs> FullMapView;

        /// <summary>
        /// Switches the kind of object being picked. The filter is kept only for the two source
        /// modes, so for example SetSelectionType(SurfaceWaterUnitsNonEcotopes, t) stores null and
        /// RemoveNonMatchingSelectedObjects then removes nothing. The selection is pruned first,
        /// then the dictionary and everything else are rebuilt.
        /// </summary>
        public void SetSelectionType(SelectionType selection, SourceEmissionType emissionType)
        {
            selectionType = selection;
            emissionTypeFilter = (selection == SelectionType.DiffuseSources ||
                                  selection == SelectionType.PointSources) ? emissionType : null;
            RemoveNonMatchingSelectedObjects();
            CreateNodeDictionary();
            RefreshNetworkInformation();
        }

        public bool ShowTables
        {
            get { return splitContainer1.Panel1Collapsed; }
            // Reads and writes the collapsed state of the table panel directly.
            set { splitContainer1.Panel1Collapsed = value; }
        }
        
        /// <summary>
        /// Ignored outside the two source modes or when the value equals the current filter. The
        /// candidate table is rebound to the newly filtered items before the selection is pruned to
        /// match, and the full refresh then rebuilds tables and layers.
        /// </summary>
        public void SetEmissionTypeFilter(SourceEmissionType emissionType)
        {
            if ((selectionType != SelectionType.PointSources && selectionType != SelectionType.DiffuseSources)
                || emissionType == emissionTypeFilter) return;

            emissionTypeFilter = emissionType;
            tableViewAll.Data = null;
            tableViewAll.Data = GetAllItems();

            RemoveNonMatchingSelectedObjects();
            RefreshNetworkInformation();
        }

        protected override void Dispose(bool disposing)
        {
            //stop event handler(s) before disposing view
            tableViewAllSelectionChangedDelayedEventHandler.Enabled = false;
            tableViewAllSelectionChangedDelayedEventHandler.Dispose();
            tableViewSelectedSelectionChangedDelayedEventHandler.Enabled = false;
            tableViewSelectedSelectionChangedDelayedEventHandler.Dispose();

            if (disposing && components != null)
            {
                components.Dispose();
            }
            schematicNetworkEditor1.Dispose();
            base.Dispose(disposing);
        }
        #region Private methods

        /// <summary>
        /// Pairs every diffuse source with the source node listing it. Dictionary.Add throws
        /// ArgumentException if one source object is listed under two nodes; with no network the
        /// dictionary stays empty.
        /// </summary>
        private void CreateNodeDictionary()
        {
            nodeDictionary.Clear();
            if (Network == null)
            {
                return;
            }
            foreach (var sourceNode in Network.SourceNodes)
            {
                foreach (var diffuseSource in sourceNode.DiffuseSources)
                {
                    nodeDictionary.Add(diffuseSource, sourceNode);
                }
            }
        }

        /// <summary>
        /// Drops selected sources whose SourceEmissionType differs from the filter. It runs only
        /// when both the list and a filter exist, which happens only in source modes, so casting
        /// each item to ISource matches the list's contents. Matches are gathered into a separate
        /// list first because removing from selectedObjects while enumerating it would break the
        /// enumeration.
        /// </summary>
        private void RemoveNonMatchingSelectedObjects()
        {
            if (selectedObjects != null && emissionTypeFilter != null)
            {
                var nonMatchingItems = selectedObjects.Cast<ISource>()
                                                      .Where(s => emissionTypeFilter != s.SourceEmissionType).ToList();
                updatingSelectedObjects = true;
                foreach (var item in nonMatchingItems)
                {
                    selectedObjects.Remove(item);

                    // In diffuse mode the matching wrapper row is removed as well, under its own
                    // flag so DiffuseSourceWrapperListCollectionChanged does not remove the source
                    // a second time.
                    if (selectionType == SelectionType.DiffuseSources)
                    {
                        RemoveFromDiffuseSourceWrapperList(
                            (ICollection<DiffuseSourceWrapper>)tableViewSelected.Data, (DiffuseSource)item);
                    }
                }
                // After the batch, the selection layer and the selected table are redrawn once.
                updatingSelectedObjects = false;
                ReplaceSelectionLayer();
                tableViewSelected.RefreshData();
                tableViewSelected.BestFitColumns();
            }
        }

        /// <summary>
        /// Mirrors a map selection into the candidate table; sender is the editor's list of
        /// selected map objects. The map selects nodes, so in point mode each selected source node
        /// becomes its point sources. In diffuse mode it becomes the wrapper rows of its diffuse
        /// sources: selecting one node that carries two diffuse sources highlights both of their
        /// rows.
        /// </summary>
        private void SchematicNetworkEditor1SelectionChanged(object sender, EventArgs e)
        {
            if (settingSelection || !(sender is IList)) return;

            var selectedItems = (IList)sender;

            if (selectionType == SelectionType.PointSources)
            {
                selectedItems = selectedItems.OfType<ISourceNode>().SelectMany(n => n.PointSources).ToList();
            }

            if (selectionType == SelectionType.DiffuseSources)
            {
                var diffuseSources = selectedItems.OfType<ISourceNode>().SelectMany(n => n.DiffuseSources).ToList();
                // Wrappers are taken from tableViewAll.Data itself, because GetAllItems builds new
                // wrapper instances on each call and SetTableSelection finds rows with IndexOf,
                // which needs the same instances.
                selectedItems = ((IList<DiffuseSourceWrapper>) tableViewAll.Data).Where(
                    dsw => diffuseSources.Contains(dsw.DiffuseSource)).ToList();
            }

            SetTableSelection(selectedItems, tableViewAll);
        }

        /// <summary>
        /// Rebuilds the whole view from Network, selectionType and SelectedObjects.
        /// settingSelection stays true throughout so rebinding the tables does not push selections
        /// back to the map. Afterwards the layers are ordered selection at index 0, non-ecotope
        /// units at 1 and sources at 2, because the later inserts at index 1 push the source layer
        /// down.
        /// </summary>
        private void RefreshNetworkInformation()
        {
            settingSelection = true;
            var selectedData = tableViewSelected.Data as IEventedList<DiffuseSourceWrapper>;
            if (selectedData != null)
            {
                // The outgoing wrapper list is unhooked so that changes to a discarded list no
                // longer reach selectedObjects.
                selectedData.CollectionChanged -= DiffuseSourceWrapperListCollectionChanged;
            }

            //resetting the table data views is necessary in order to avoid 
            //wrong Table redraws (showing entries in rows that do no longer exist)
            tableViewAll.Data = null;
            tableViewSelected.Data = null;

            tableViewAll.Data = GetAllItems();
            if (selectionType != SelectionType.DiffuseSources)
            {
                tableViewSelected.Data = SelectedObjects;
            }
            else
            {
                // In diffuse mode the selected table gets a fresh wrapper list built from
                // SelectedObjects and is hooked so that user row deletions come back through
                // DiffuseSourceWrapperListCollectionChanged.
                var diffuseSourceWrapperList = GetDiffuseSourceWrapperList(SelectedObjects);
                tableViewSelected.Data = diffuseSourceWrapperList;
                if (diffuseSourceWrapperList != null)
                {
                    diffuseSourceWrapperList.CollectionChanged += DiffuseSourceWrapperListCollectionChanged;
                }
            }
            SetTableViewColumns(tableViewAll);
            tableViewAll.RefreshData();
            tableViewAll.BestFitColumns();
            SetTableViewColumns(tableViewSelected);
            tableViewSelected.RefreshData();
            tableViewSelected.BestFitColumns();
            SetMapSelectionRestrictions();
            ReplaceSelectionLayer();
            ReplaceSourceLayer();
            ReplaceSurfaceWaterUnitNonEcotopesLayer();
            settingSelection = false;

            MapView.Map.ZoomToExtents();
        }

        /// <summary>
        /// Copies only user-made removals back: deleting a row in tableViewSelected, which allows
        /// row deletion, removes the wrapped source from selectedObjects. Additions are not copied,
        /// and internal edits are skipped by the flag.
        /// </summary>
        void DiffuseSourceWrapperListCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (!updatingDiffuseSourceWrapperList)
            {
                if (e.Action == NotifyCollectionChangeAction.Remove)
                {
                    selectedObjects.Remove(((DiffuseSourceWrapper)e.Item).DiffuseSource);
                }
            }
        }

        /// <summary>
        /// Wraps each selected source with its owning node's id and long name from the dictionary.
        /// Every item must be a DiffuseSource, or the cast throws InvalidCastException, and must be
        /// in the dictionary; without a network or a list it returns null.
        /// </summary>
        private IEventedList<DiffuseSourceWrapper> GetDiffuseSourceWrapperList(IList list)
        {
            if (Network == null || list == null) return null;

            var diffuseSources = list.Cast<DiffuseSource>();
            var result =
                new EventedList<DiffuseSourceWrapper>(
                    diffuseSources.Select(
                        ds => new DiffuseSourceWrapper(ds)
                        {
                            NodeId = nodeDictionary[ds].Name,
                            NodeName = nodeDictionary[ds].LongName
                        }));
            return result;
        }

        
        /// <summary>
        /// Appends one wrapper for a newly selected source; the flag marks the change as internal
        /// to the wrapper list's handler.
        /// </summary>
        private void AddToDiffuseSourceWrapperList(
            ICollection<DiffuseSourceWrapper> diffuseSourceWrapperList, DiffuseSource source)
        {
            updatingDiffuseSourceWrapperList = true;
            diffuseSourceWrapperList.Add(new DiffuseSourceWrapper(source)
                                             { NodeId = nodeDictionary[source].Name, NodeName = nodeDictionary[source].LongName });
            updatingDiffuseSourceWrapperList = false;
        }
        
        /// <summary>
        /// Removes the first wrapper holding this exact source instance; First throws
        /// InvalidOperationException if there is none. The flag keeps the handler from removing the
        /// source from selectedObjects again.
        /// </summary>
        private void RemoveFromDiffuseSourceWrapperList(
            ICollection<DiffuseSourceWrapper> diffuseSourceWrapperList, DiffuseSource source)
        {
            updatingDiffuseSourceWrapperList = true;
            diffuseSourceWrapperList.Remove(diffuseSourceWrapperList.First(dsw => dsw.DiffuseSource == source));
            updatingDiffuseSourceWrapperList = false;
        }

        /// <summary>
        /// Replaces the "Sources" layer with a freshly built one. The selection layer is created
        /// first when absent so that index 0 is already taken before this layer goes in at index 1;
        /// in None mode nothing is inserted and sourceLayer becomes null.
        /// </summary>
        private void ReplaceSourceLayer()
        {
            if (selectionLayer == null)
            {
                ReplaceSelectionLayer();
            }

            if (sourceLayer != null)
            {
                schematicNetworkEditor1.Map.Layers.Remove(sourceLayer);
            }
            sourceLayer = CreateSourceLayer();

            if (sourceLayer == null)
            {
                return;
            }
            schematicNetworkEditor1.Map.Layers.Insert(1, sourceLayer);
        }

        /// <summary>
        /// Same pattern as ReplaceSourceLayer for the layer of rule-based surface water units, also
        /// inserted at index 1.
        /// </summary>
        private void ReplaceSurfaceWaterUnitNonEcotopesLayer()
        {
            if (selectionLayer == null)
            {
                ReplaceSelectionLayer();
            }
            
            if (surfaceWaterUnitNonEcotopesLayer != null)
            {
                schematicNetworkEditor1.Map.Layers.Remove(surfaceWaterUnitNonEcotopesLayer);
            }
            surfaceWaterUnitNonEcotopesLayer = CreateSurfaceWaterUnitNonEcotopesLayer();

            if (surfaceWaterUnitNonEcotopesLayer == null)
            {
                return;
            }
            schematicNetworkEditor1.Map.Layers.Insert(1, surfaceWaterUnitNonEcotopesLayer);
        }

        /// <summary>
        /// Handler for changes to SelectedObjects; skipped during batch edits, whose callers redraw
        /// once at the end.
        /// </summary>
        private void ReplaceSelectionLayer(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (!updatingSelectedObjects)
            {
                ReplaceSelectionLayer();
            }
        }

        /// <summary>
        /// The selection layer is always rebuilt from scratch rather than updated. In None mode the
        /// old layer is removed and none is added, leaving selectionLayer null.
        /// </summary>
        private void ReplaceSelectionLayer()
        {
            if (selectionLayer != null)
            {
                schematicNetworkEditor1.Map.Layers.Remove(selectionLayer);
            }
            selectionLayer = CreateSelectionLayer();

            if (selectionLayer == null)
            {
                return;
            }
            schematicNetworkEditor1.Map.Layers.Insert(0, selectionLayer);
        }

        /// <summary>
        /// Every editor layer is made unselectable on each refresh; a value outside the four listed
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private void SetMapSelectionRestrictions()
        {
            schematicNetworkEditor1.MakeAllLayersUnSelectable();
            switch (selectionType)
            {
                case SelectionType.None:
                    return;
                case SelectionType.SurfaceWaterUnitsNonEcotopes:
                    break;
                case SelectionType.PointSources:
                    break;
                case SelectionType.DiffuseSources:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Columns are rebuilt on each refresh and bound by property name: surface water units and
        /// point sources show their own properties, while diffuse mode shows the wrapper's NodeId
        /// and NodeName, so each row names the owning node. None mode ends with no columns.
        /// </summary>
        private void SetTableViewColumns(TableView tableView)
        {
            tableView.Columns.Clear();
            switch (selectionType)
            {
                case SelectionType.SurfaceWaterUnitsNonEcotopes:
                    tableView.AddColumn("Name", Resources.NetworkObjectSelectionControl_SetTableViewColumns_Id, true, 200);
                    tableView.AddColumn("WFDTypeName",
                                        Resources.NetworkObjectSelectionControl_SetTableViewColumns_WFD_type, true, 200);
                    tableView.AddColumn("WaterBodyName",
                                        Resources.NetworkObjectSelectionControl_SetTableViewColumns_Water_body, true, 200);
                    tableView.BestFitColumns();
                    break;
                case SelectionType.PointSources:
                    tableView.AddColumn("Name", Resources.NetworkObjectSelectionControl_SetTableViewColumns_Id_PointSources, true, 200);
                    tableView.AddColumn("LongName", Resources.NetworkObjectSelectionControl_SetTableViewColumns_Name, true, 200);
                    tableView.BestFitColumns();
                    break;
                case SelectionType.DiffuseSources:
                    tableView.AddColumn("NodeId", Resources.NetworkObjectSelectionControl_SetTableViewColumns_Node_id, true, 200);
                    tableView.AddColumn("NodeName", Resources.NetworkObjectSelectionControl_SetTableViewColumns_Node_name, true, 200);
                    tableView.BestFitColumns();
                    break;
                case SelectionType.None:
                    tableView.BestFitColumns();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Candidate list for the current mode: units using RegionalKnowledgeRules, point sources
        /// flattened over all source nodes, or new diffuse wrappers paired with their node, with
        /// source modes filtered by emission type when a filter is set. Null is returned without a
        /// network or in None mode; an unknown mode throws ArgumentOutOfRangeException.
        /// </summary>
        private IList GetAllItems()
        {
            if (Network == null) return null;

            switch (selectionType)
            {
                case SelectionType.None:
                    return null;
                case SelectionType.SurfaceWaterUnitsNonEcotopes:
                    return
                        Network.SurfaceWaterUnits.Where(
                            s => s.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules).ToList();
                case SelectionType.PointSources:
                    if (emissionTypeFilter != null)
                    {
                        return
                            Network.SourceNodes.SelectMany(n => n.PointSources).Where(
                                s => s.SourceEmissionType == emissionTypeFilter).ToList();
                    }
                    return Network.SourceNodes.SelectMany(n => n.PointSources).ToList();
                case SelectionType.DiffuseSources:
                    if (emissionTypeFilter != null)
                    {
                        var source = Network.SourceNodes.SelectMany(
                            sourceNode => sourceNode.DiffuseSources, (sourceNode, diffuseSource) => new {sourceNode, diffuseSource})
                                    .Where(a => a.diffuseSource.SourceEmissionType == emissionTypeFilter);
                        //ids are not unique over all source nodes, so give them new names
                        return source.Select(a => new DiffuseSourceWrapper(a.diffuseSource){NodeId = a.sourceNode.Name, NodeName = a.sourceNode.LongName}).ToList();
                    }
                    return
                        Network.SourceNodes.SelectMany(
                            sourceNode => sourceNode.DiffuseSources,
                            (sourceNode, diffuseSource) => new DiffuseSourceWrapper(diffuseSource){ NodeId = sourceNode.Name, NodeName = sourceNode.LongName}).ToList();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A right press on the candidate table starts a Link drag of its selected rows, as the
        /// List&lt;object&gt; that GetSelectedObjects returns, which is the format the drop target
        /// asks for. DoDragDrop returns only when the drag ends, so dragging is set afterwards:
        /// presses one and three start a drag, press two only clears the flag.
        /// </summary>
        private void TableViewAllMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && !dragging)
            {
                var list = GetSelectedObjects(tableViewAll);
                if (list == null) return;
                DoDragDrop(list, DragDropEffects.Link);
                dragging = true;
            }
            else
            {
                dragging = false;
            }
        }

        /// <summary>
        /// Accepts only a List&lt;object&gt; dropped with the Link effect; the items follow the
        /// same path as the Add button.
        /// </summary>
        private void TableViewSelectedDragDrop(object sender, DragEventArgs e)
        {
            var list = (IList)e.Data.GetData(typeof(List<object>));
            if (list == null || e.Effect != DragDropEffects.Link) return;

            AddListToSelected(list);
        }

        /// <summary>
        /// Turns selected table rows into map features and selects them on the map. It runs through
        /// the delayed handlers and also directly on Enter, so focusing a table sends its current
        /// rows to the map again. Without a network, while the control sets selections itself, or
        /// with no rows selected, nothing happens.
        /// </summary>
        private void TableSelectionChanged(object sender, EventArgs e)
        {
            var tableView = sender as TableView;
            if (settingSelection || tableView == null || Network == null) return;
            var selectedItems = GetSelectedObjects(tableView);
            if (selectedItems == null) return;

            IList curSelectedObjects = null;
            if (selectionType == SelectionType.PointSources)
            {
                // Each source node is selected once if any of its sources is among the rows: point
                // sources P1 and P2 on node N give just N.
                curSelectedObjects = Network.SourceNodes.Where(sourceNode => sourceNode.Sources.Any(selectedItems.Contains)).ToList();
            }
                
            if (selectionType == SelectionType.DiffuseSources)
            {
                var dsw = selectedItems.Cast<DiffuseSourceWrapper>();
                // One node per wrapper through the dictionary, so two wrappers of one node give
                // that node twice.
                curSelectedObjects = dsw.Select(dsw1 => nodeDictionary[dsw1.DiffuseSource]).ToList();
            }

            // In surface water unit mode the selected rows are map features themselves and are
            // passed on unchanged.
            curSelectedObjects = curSelectedObjects ?? selectedItems;
            
            SetMapSelection(curSelectedObjects);
        }

        /// <summary>
        /// Shows the Link effect only when the source allows exactly Link and carries a
        /// List&lt;object&gt;; otherwise the effect is left unchanged.
        /// </summary>
        private void TableViewSelectedDragOver(object sender, DragEventArgs e)
        {
            var list = (IList)e.Data.GetData(typeof(List<object>));
            if (list == null || e.AllowedEffect != DragDropEffects.Link) return;
            e.Effect = DragDropEffects.Link;
        }

        private void ButtonAddToSelectedClick(object sender, EventArgs e)
        {
            AddListToSelected(GetSelectedObjects(tableViewAll));
        }

        /// <summary>
        /// Removes the selected rows of tableViewSelected from SelectedObjects. In diffuse mode
        /// rows are unwrapped to their sources first, and the matching wrappers are taken out of
        /// the selected table's list too.
        /// </summary>
        private void ButtonRemoveFromSelectedClick(object sender, EventArgs e)
        {
            var list = GetSelectedObjects(tableViewSelected);
            if (list == null) return;

            if (selectionType == SelectionType.DiffuseSources)
            {
                list = list.Cast<DiffuseSourceWrapper>().Select(dsw => dsw.DiffuseSource).ToList();
            }

            updatingSelectedObjects = true;
            foreach (var item in list)
            {
                SelectedObjects.Remove(item);

                if (selectionType == SelectionType.DiffuseSources)
                {
                    RemoveFromDiffuseSourceWrapperList(
                            (ICollection<DiffuseSourceWrapper>)tableViewSelected.Data, (DiffuseSource)item);
                }
            }
            updatingSelectedObjects = false;

            ReplaceSelectionLayer();
            tableViewSelected.RefreshData();
            tableViewSelected.BestFitColumns();

            // Row selection is cleared once the removed rows are gone.
            tableViewSelected.ClearSelection();
        }

        /// <summary>
        /// Selects in tableView the rows holding the given items. Items are located with IndexOf in
        /// the bound list, those not found (-1) are dropped, and each data index becomes a
        /// displayed row index, since column sorting can reorder rows: items at data indices 3 and
        /// 7 shown as rows 0 and 5 select rows 0 and 5.
        /// </summary>
        private void SetTableSelection(IEnumerable list, TableView tableView)
        {
            settingSelection = true;
            tableView.ClearSelection();
            var listData = (IList)tableView.Data;
            if (listData == null) return;
            
            var dataSourceIndices = list.Cast<object>().Select(item => listData.IndexOf(item)).Where(di => di != -1);
            var rows = new int[dataSourceIndices.Count()];
            var i = 0;
            foreach (var di in dataSourceIndices)
            {
                rows[i] = tableView.GetRowIndexByDataSourceIndex(di);
                i++;
            }
            tableView.SelectRows(rows);
            settingSelection = false;
        }

        /// <summary>
        /// Only items that implement IFeature reach the editor; the flag keeps the editor's
        /// resulting SelectionChanged from being copied back into the table.
        /// </summary>
        private void SetMapSelection(IEnumerable objectsToSelect)
        {
            settingSelection = true;
            schematicNetworkEditor1.SetSelectedObjects(objectsToSelect.OfType<GeoAPI.Extensions.Feature.IFeature>());
            settingSelection = false;
        }

        /// <summary>
        /// Bound items behind the table's selected rows, in selection order. Row entries equal to
        /// int.MinValue are skipped, and row indices are converted to data-source indices because
        /// sorting changes the displayed order. Returns null, not an empty list, when no row is
        /// selected; callers test for null.
        /// </summary>
        private static IList GetSelectedObjects(ITableView tableView)
        {
            var indices = tableView.SelectedRowsIndices.Where(row => row != int.MinValue);
            if (!indices.Any()) return null;

            var dataSourceIndices = indices.Select(tableView.GetDataSourceIndexByRowIndex);
            var list = (IList) tableView.Data;
            var selected = dataSourceIndices.Select(i => list[i]).ToList();
            return selected;
        }

        /// <summary>
        /// Adds dropped or chosen rows to SelectedObjects, unwrapping diffuse wrappers to their
        /// sources first.
        /// </summary>
        private void AddListToSelected(IEnumerable list)
        {
            if (SelectedObjects == null || list == null) return;

            var itemsToAdd = list.Cast<object>();

            if (selectionType == SelectionType.DiffuseSources)
            {
                itemsToAdd = itemsToAdd.Cast<DiffuseSourceWrapper>().Select(dsw => dsw.DiffuseSource).Cast<object>();
            }

            // The filter is lazy and runs during the loop below, after earlier adds, so repeats
            // inside list are also skipped: rows A and A add A once.
            itemsToAdd = itemsToAdd.Where(i => !SelectedObjects.Contains(i));

            //set flag such that the CollectionChanged event of SelectedObjects does not replace
            //the selection layer for every added item; the selection layer and tableViewSelected
            //are refreshed once at the end of this function
            updatingSelectedObjects = true;
            foreach (var item in itemsToAdd)
            {
                SelectedObjects.Add(item);

                if (selectionType == SelectionType.DiffuseSources)
                {
                    AddToDiffuseSourceWrapperList(
                            (ICollection<DiffuseSourceWrapper>)tableViewSelected.Data, (DiffuseSource)item);
                }
            }
            updatingSelectedObjects = false;

            ReplaceSelectionLayer();

            tableViewSelected.RefreshData();
            tableViewSelected.BestFitColumns();
        }

        /// <summary>
        /// Toggles the table panel; fullView true means the tables are collapsed and the map fills
        /// the control, and FullMapView then reports the new state.
        /// </summary>
        private void ButtonResizeClick(object sender, EventArgs e)
        {
            var fullView = !splitContainer1.Panel1Collapsed;
            splitContainer1.Panel1Collapsed = fullView;
            buttonResize.Image = fullView ? Resources.image_resize_actual : Resources.image_resize;
            if (FullMapView != null)
            {
                FullMapView(sender, new FullViewEvertArgs() { fullView = fullView});
            }
        }

        /// <summary>
        /// Builds the layer of source nodes shown beside the candidates. Outside the source modes,
        /// without a network or without a filter it returns a hidden, empty "Sources" layer, so an
        /// unfiltered source mode draws no source symbols; None mode returns null.
        /// </summary>
        private VectorLayer CreateSourceLayer()
        {
            if (selectionType == SelectionType.None) return null;
            if (Network == null || (selectionType != SelectionType.PointSources
                                    && selectionType != SelectionType.DiffuseSources)
                || emissionTypeFilter == null)
            {
                var emptylayer = new VectorLayer("Sources")
                {
                    Style = new VectorStyle(),
                    DataSource = new FeatureCollection(new List<WFDNode>(), typeof(WFDNode)),
                    ShowInTreeView = false
                };

                return emptylayer;
            }

            Type sourceType = null;
            if (selectionType == SelectionType.DiffuseSources) sourceType = typeof(DiffuseSource);
            if (selectionType == SelectionType.PointSources) sourceType = typeof(PointSource);
            
            // A node is included if it owns at least one source whose runtime type equals the
            // mode's source type exactly (subclasses do not match) and whose emission type equals
            // the filter.
            var nodes =
                Network.SourceNodes.Where(
                    n => n.Sources.Any(
                        s => s.GetType() == sourceType && emissionTypeFilter == s.SourceEmissionType))
                       .Cast<WFDNode>().ToList();

            return new VectorLayer("Sources")
            {
                Style = new VectorStyle
                {
                    Symbol = sourceType == typeof(PointSource) ? Resources.arrow_315_small : Resources.funnel_small
                },
                DataSource =
                    new FeatureCollection(nodes, typeof(WFDNode))
            };
        }
        /// <summary>
        /// Builds the highlight layer for SelectedObjects, with red variants of the base symbols.
        /// None mode returns null; without a network or a list a hidden, empty layer is returned.
        /// </summary>
        private VectorLayer CreateSelectionLayer()
        {
            if (selectionType == SelectionType.None) return null;
            if (Network == null || selectedObjects == null)
            {
                var emptylayer = new VectorLayer("Selection")
                {
                    Style = new VectorStyle(),
                    DataSource = new FeatureCollection(new List<WFDNode>(), typeof(WFDNode)),
                    ShowInTreeView = false,
                    Selectable = false
                };

                return emptylayer;
            }

            if (selectionType == SelectionType.PointSources || selectionType == SelectionType.DiffuseSources)
            {
                var nodes = new List<SourceNode>();

                foreach (var sel in selectedObjects)
                {
                    // Searches the SourceNode instances for the one owning each selected source; a
                    // node is added once per selected source it owns, and sources whose owner is
                    // not a SourceNode are left out.
                    var node = Network.SourceNodes.OfType<SourceNode>().FirstOrDefault(n => n.Sources.Contains((ISource) sel));
                    if (node != null)
                    {
                        nodes.Add(node);
                    }
                }

                if (selectionType == SelectionType.PointSources)
                {
                    var layer = new VectorLayer("Selected point sources")
                    {
                        Style = new VectorStyle()
                        {
                            Symbol = Resources.arrow_315_small_red
                        },
                        DataSource = new FeatureCollection(nodes, typeof(SourceNode)),
                        Selectable = false
                    };
                    return layer;
                }
                if (selectionType == SelectionType.DiffuseSources)
                {
                    var layer = new VectorLayer("Selected diffuse sources")
                    {
                        Style = new VectorStyle()
                        {
                            Symbol = Resources.funnel_small_red
                        },
                        DataSource = new FeatureCollection(nodes, typeof(SourceNode)),
                        Selectable = false
                    };
                    return layer;
                }
            }
            
            // Reached only in surface water unit mode; selected items that are not
            // SurfaceWaterUnit objects are left out.
            var suWLayer = new VectorLayer("Selected surface water units")
            {
                Style = new VectorStyle()
                {
                    Symbol = Resources.leaf_small_red
                },
                DataSource =
                    new FeatureCollection(selectedObjects.OfType<SurfaceWaterUnit>().ToList(),
                                          typeof(SurfaceWaterUnit)),
                Selectable = false
            };

            return suWLayer;
        }

        /// <summary>
        /// Uses the same RegionalKnowledgeRules filter as GetAllItems, so the map shows exactly the
        /// candidate units. In other modes it returns a hidden, empty layer; in None mode it
        /// returns null.
        /// </summary>
        private VectorLayer CreateSurfaceWaterUnitNonEcotopesLayer()
        {
            if (selectionType == SelectionType.None) return null;
            if (Network == null || selectionType != SelectionType.SurfaceWaterUnitsNonEcotopes)
            {
                var emptylayer = new VectorLayer("Non-ecotope surface water units")
                {
                    Style = new VectorStyle(),
                    DataSource = new FeatureCollection(new List<WFDNode>(), typeof(WFDNode)),
                    ShowInTreeView = false
                };

                return emptylayer;
            }
            var nodes =
                Network.SurfaceWaterUnits.Where(
                    s => s.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules)
                       .Cast<WFDNode>().ToList();
            var layer = new VectorLayer("Non-ecotope surface water units")
            {
                Style = new VectorStyle()
                {
                    Symbol = Resources.leaf_small
                },
                DataSource =
                    new FeatureCollection(nodes, typeof(WFDNode))
            };
            return layer;
        }
        #endregion

        #region Component Designer generated code

        private IContainer components;
        private TableView tableViewAll;
        private SplitContainer splitContainer1;
        private SchematicNetworkEditor schematicNetworkEditor1;
        private Label label2;
        private TableLayoutPanel tableLayoutPanel1;
        private TableView tableViewSelected;
        private Label label1;
        private Panel panel1;
        private Button buttonAddToSelected;
        private Panel panel2;
        private Button buttonRemoveFromSelected;
        private Button buttonResize;

        /// <summary>
        /// Both tables are read-only with multi-row selection and column sorting; only
        /// tableViewSelected accepts drops and row deletion, and the editor may select items but
        /// not add, move or delete them. Enter of both tables is wired to TableSelectionChanged and
        /// MouseDown of tableViewAll starts drags.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(NetworkObjectSelectionControl));
            this.tableViewAll = new TableView();
            this.splitContainer1 = new SplitContainer();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.buttonAddToSelected = new Button();
            this.panel2 = new Panel();
            this.tableViewSelected = new TableView();
            this.buttonRemoveFromSelected = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.buttonResize = new Button();
            this.schematicNetworkEditor1 = new SchematicNetworkEditor();
            ((ISupportInitialize)(this.tableViewAll)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize)(this.tableViewSelected)).BeginInit();
            this.SuspendLayout();
            // 
            // tableViewAll
            // 
            this.tableViewAll.AllowAddNewRow = false;
            this.tableViewAll.AllowColumnSorting = true;
            this.tableViewAll.AllowDeleteRow = false;
            this.tableViewAll.AutoGenerateColumns = false;
            this.tableViewAll.ColumnAutoWidth = true;
            this.tableViewAll.DisplayCellFilter = null;
            this.tableViewAll.Dock = DockStyle.Fill;
            this.tableViewAll.HeaderHeigth = -1;
            this.tableViewAll.InputValidator = null;
            this.tableViewAll.InvalidCellBackgroundColor = Color.Tomato;
            this.tableViewAll.InvalidCellFilter = null;
            this.tableViewAll.Location = new Point(0, 0);
            this.tableViewAll.MultipleCellEdit = true;
            this.tableViewAll.MultiSelect = true;
            this.tableViewAll.Name = "tableViewAll";
            this.tableViewAll.ReadOnly = true;
            this.tableViewAll.ReadOnlyCellBackColor = Color.FromArgb(244, 244, 244);
            this.tableViewAll.ReadOnlyCellFilter = null;
            this.tableViewAll.ReadOnlyCellForeColor = Color.Black;
            this.tableViewAll.RowHeight = -1;
            this.tableViewAll.RowSelect = true;
            this.tableViewAll.RowValidator = null;
            this.tableViewAll.EditButtons = true;
            this.tableViewAll.ShowRowNumbers = false;
            this.tableViewAll.Size = new Size(182, 386);
            this.tableViewAll.TabIndex = 0;
            this.tableViewAll.UseCenteredHeaderText = false;
            this.tableViewAll.Enter += new EventHandler(this.TableSelectionChanged);
            this.tableViewAll.MouseDown += new MouseEventHandler(this.TableViewAllMouseDown);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.buttonResize);
            this.splitContainer1.Panel2.Controls.Add(this.schematicNetworkEditor1);
            this.splitContainer1.Size = new Size(789, 440);
            this.splitContainer1.SplitterDistance = 377;
            this.splitContainer1.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(377, 440);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tableViewAll);
            this.panel1.Controls.Add(this.buttonAddToSelected);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(3, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(182, 409);
            this.panel1.TabIndex = 2;
            // 
            // buttonAddToSelected
            // 
            this.buttonAddToSelected.Dock = DockStyle.Bottom;
            this.buttonAddToSelected.Image = Resources.plus;
            this.buttonAddToSelected.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonAddToSelected.Location = new Point(0, 386);
            this.buttonAddToSelected.Name = "buttonAddToSelected";
            this.buttonAddToSelected.Size = new Size(182, 23);
            this.buttonAddToSelected.TabIndex = 1;
            this.buttonAddToSelected.Text = "Add to Selected";
            this.buttonAddToSelected.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.buttonAddToSelected.UseVisualStyleBackColor = true;
            this.buttonAddToSelected.Click += new EventHandler(this.ButtonAddToSelectedClick);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tableViewSelected);
            this.panel2.Controls.Add(this.buttonRemoveFromSelected);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(191, 28);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(183, 409);
            this.panel2.TabIndex = 1;
            // 
            // tableViewSelected
            // 
            this.tableViewSelected.AllowAddNewRow = false;
            this.tableViewSelected.AllowColumnSorting = true;
            this.tableViewSelected.AllowDeleteRow = true;
            this.tableViewSelected.AllowDrop = true;
            this.tableViewSelected.AutoGenerateColumns = false;
            this.tableViewSelected.ColumnAutoWidth = true;
            this.tableViewSelected.DisplayCellFilter = null;
            this.tableViewSelected.Dock = DockStyle.Fill;
            this.tableViewSelected.HeaderHeigth = -1;
            this.tableViewSelected.InputValidator = null;
            this.tableViewSelected.InvalidCellBackgroundColor = Color.Tomato;
            this.tableViewSelected.InvalidCellFilter = null;
            this.tableViewSelected.Location = new Point(0, 0);
            this.tableViewSelected.MultipleCellEdit = true;
            this.tableViewSelected.MultiSelect = true;
            this.tableViewSelected.Name = "tableViewSelected";
            this.tableViewSelected.ReadOnly = true;
            this.tableViewSelected.ReadOnlyCellBackColor = Color.FromArgb(244, 244, 244);
            this.tableViewSelected.ReadOnlyCellFilter = null;
            this.tableViewSelected.ReadOnlyCellForeColor = Color.Black;
            this.tableViewSelected.RowHeight = -1;
            this.tableViewSelected.RowSelect = true;
            this.tableViewSelected.RowValidator = null;
            this.tableViewSelected.EditButtons = true;
            this.tableViewSelected.ShowRowNumbers = false;
            this.tableViewSelected.Size = new Size(183, 386);
            this.tableViewSelected.TabIndex = 0;
            this.tableViewSelected.UseCenteredHeaderText = false;
            this.tableViewSelected.DragDrop += new DragEventHandler(this.TableViewSelectedDragDrop);
            this.tableViewSelected.DragOver += new DragEventHandler(this.TableViewSelectedDragOver);
            this.tableViewSelected.Enter += new EventHandler(this.TableSelectionChanged);
            // 
            // buttonRemoveFromSelected
            // 
            this.buttonRemoveFromSelected.Dock = DockStyle.Bottom;
            this.buttonRemoveFromSelected.Image = Resources.minus;
            this.buttonRemoveFromSelected.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonRemoveFromSelected.Location = new Point(0, 386);
            this.buttonRemoveFromSelected.Name = "buttonRemoveFromSelected";
            this.buttonRemoveFromSelected.Size = new Size(183, 23);
            this.buttonRemoveFromSelected.TabIndex = 1;
            this.buttonRemoveFromSelected.Text = "Remove from Selected";
            this.buttonRemoveFromSelected.TextImageRelation = TextImageRelation.TextBeforeImage;
            this.buttonRemoveFromSelected.UseVisualStyleBackColor = true;
            this.buttonRemoveFromSelected.Click += new EventHandler(this.ButtonRemoveFromSelectedClick);
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.None;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(85, 6);
            this.label1.Name = "label1";
            this.label1.Size = new Size(18, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "All";
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.None;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(258, 6);
            this.label2.Name = "label2";
            this.label2.Size = new Size(49, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Selected";
            // 
            // buttonResize
            // 
            this.buttonResize.Image = Resources.image_resize;
            this.buttonResize.Location = new Point(3, 3);
            this.buttonResize.Name = "buttonResize";
            this.buttonResize.Size = new Size(36, 28);
            this.buttonResize.TabIndex = 4;
            this.buttonResize.UseVisualStyleBackColor = true;
            this.buttonResize.Click += new EventHandler(this.ButtonResizeClick);
            // 
            // schematicNetworkEditor1
            // 
            this.schematicNetworkEditor1.CanAddItems = false;
            this.schematicNetworkEditor1.CanAddPoint = false;
            this.schematicNetworkEditor1.CanDeleteItem = false;
            this.schematicNetworkEditor1.CanMoveItem = false;
            this.schematicNetworkEditor1.CanMoveItemLinear = false;
            this.schematicNetworkEditor1.CanSelectItem = true;
            this.schematicNetworkEditor1.Data = null;
            this.schematicNetworkEditor1.Dock = DockStyle.Fill;
            this.schematicNetworkEditor1.Image = ((Image)(resources.GetObject("schematicNetworkEditor1.Image")));
            this.schematicNetworkEditor1.Location = new Point(0, 0);
            this.schematicNetworkEditor1.Name = "schematicNetworkEditor1";
            this.schematicNetworkEditor1.Size = new Size(408, 440);
            this.schematicNetworkEditor1.Suspended = true;
            this.schematicNetworkEditor1.TabIndex = 0;
            // 
            // NetworkObjectSelectionControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "NetworkObjectSelectionControl";
            this.Size = new Size(789, 440);
            ((ISupportInitialize)(this.tableViewAll)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.tableViewSelected)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
