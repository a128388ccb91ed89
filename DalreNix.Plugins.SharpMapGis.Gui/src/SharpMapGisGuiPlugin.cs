/*
 * Connects the GIS plugin to the gui shell. Activate must run before map views are added. It
 * builds the operations and map contents tool windows, creates the spatial operation commands, and
 * hooks the gui's active-view and selection events. Deactivate unhooks these, removes the windows
 * and empties the command list. The gui selection drives everything else: a selected layer becomes
 * the source layer of every command and picks the matching set layer in the operations window,
 * while the map contents window follows the focused map view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Functions;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.SharpMapGis.Forms.MapLegendView;
using DalreNix.Plugins.SharpMapGis.Gui.Commands.SpatialOperations;
using DalreNix.Plugins.SharpMapGis.Gui.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.CoverageViews;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.LayerPropertiesEditor;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations;
using DalreNix.Plugins.SharpMapGis.Gui.NodePresenters;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using DalreNix.Plugins.SharpMapGis.Gui.Tools;
using DalreNix.Plugins.SharpMapGis.ImportExport;
using DalreNix.Plugins.SharpMapGis.ImportExport.Dialog;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using log4net;
using Mono.Addins;
using SharpMap;
using SharpMap.Api.Layers;
using SharpMap.Layers;
using SharpMap.UI.Tools.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.Gui
{
    /// <summary>
    /// Gui of the GIS plugin: the views of maps, spatial data and coverages, the map contents
    /// (legend) and spatial operations tool windows, the spatial operation commands of the map
    /// views, the property panels of maps, layers, styles and operations, the wizards of the
    /// network coverage and time-dependent grid importers.
    /// </summary>
    [Extension(typeof(IPlugin))]
    public class SharpMapGisGuiPlugin : GuiPlugin
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SharpMapGisGuiPlugin));

        /// <summary>
        /// Used only to ask whether a data item's value can be shown as a layer, in
        /// IsSpatialDataItem.
        /// </summary>
        private readonly SharpMapLayerProvider layerProvider = new SharpMapLayerProvider();
        /// <summary>
        /// Filled by CreateCommands during Activate and emptied by Deactivate. OnViewAdded takes
        /// each command from it by type, so every map view shares the same command objects.
        /// </summary>
        private readonly List<SpatialOperationCommandBase> spatialOperationCommands = new List<SpatialOperationCommandBase>();
        private SpatialOperationSetLayerView spatialOperationSetLayerView;
        private MapLegendView mapLegendView;
        /// <summary>
        /// The draw commands are kept only in fields and never receive SourceLayer. The add-samples
        /// command is held both here and in the list.
        /// </summary>
        private DrawPolygonCommand drawPolygonCommand;
        private DrawLineCommand drawLineCommand;
        private AddSamplesCommand addSamplesCommand;
        /// <summary>
        /// The last layer accepted by GuiSelectionChanged; a selection that is not a layer leaves
        /// it unchanged. The draw commands and FocusSpatialOperationView read it.
        /// </summary>
        private ILayer selectedLayer;

        public SharpMapGisGuiPlugin()
        {
            // Each new instance replaces the previous one as Instance.
            Instance = this;
            SpatialOperationsEnabled = true;
        }

        /// <summary>
        /// The plugin as loaded by the gui (the last one made).
        /// </summary>
        public static SharpMapGisGuiPlugin Instance { get; private set; }

        /// <summary>
        /// The map the data of the open project is shown on by default (set by the first plugin
        /// that asks for it).
        /// </summary>
        public static Map DefaultMap { get; set; }

        public override string Name
        {
            get { return "GIS (UI)"; }
        }

        public override string DisplayName
        {
            get { return Resources.SharpMapGisGuiPlugin_DisplayName_SharpMap_GIS_Plugin__UI_; }
        }

        public override string Description
        {
            get { return Resources.SharpMapGisGuiPlugin_DisplayName_SharpMap_GIS_Plugin__UI_; }
        }

        public override string FileFormatVersion
        {
            get { return "1.2.0.0"; }
        }

        /// <summary>
        /// The spatial operation commands are offered (in the map's context menu).
        /// </summary>
        public bool SpatialOperationsEnabled { get; set; }

        /// <summary>
        /// The tool window showing the spatial operation set of the selected layer.
        /// </summary>
        public SpatialOperationSetLayerView SpatialOperationSetLayerTreeView
        {
            get { return spatialOperationSetLayerView; }
        }

        public MapLegendView MapLegendView
        {
            get { return mapLegendView; }
        }

        public override void Activate()
        {
            spatialOperationSetLayerView = new SpatialOperationSetLayerView
                                               {
                                                   Gui = Gui,
                                                   Text = Resources.SharpMapGisGuiPlugin_InitializeSpatialOperationSetLayerView_Operations
                                               };
            // A selection in the operations tree is passed to Gui.Selection and comes back through
            // GuiSelectionChanged. That handler ignores operation layers and layers inside the
            // shown set layer, so picking an operation does not change which layer the commands
            // work on.
            spatialOperationSetLayerView.SelectionChanged += o => Gui.Selection = o;
            Gui.ToolWindowViews.Add(spatialOperationSetLayerView, ViewLocation.Right);

            mapLegendView = new MapLegendView(this) { Text = Resources.SharpMapGisPluginGui_InitializeMapLegend_Map_Contents };
            // Selecting a node in the map contents makes its tag the gui selection, and a
            // right-click on a layer opens its properties menu.
            mapLegendView.TreeView.AfterSelect += MapLegendAfterSelect;
            mapLegendView.TreeView.NodeMouseClick += MapLegendNodeMouseClick;
            Gui.ToolWindowViews.Add(mapLegendView, ViewLocation.Left);

            // Must run before any OnViewAdded call, because that method fetches commands from the
            // list with First and would throw on an empty list.
            CreateCommands();

            Gui.DocumentViews.ActiveViewChanged += DocumentViewsActiveViewChanged;
            Gui.SelectionChanged += GuiSelectionChanged;
            base.Activate();
        }

        public override void Deactivate()
        {
            Gui.DocumentViews.ActiveViewChanged -= DocumentViewsActiveViewChanged;
            Gui.SelectionChanged -= GuiSelectionChanged;
            // the tool windows and commands go; Activate makes them anew
            Gui.ToolWindowViews.Remove(spatialOperationSetLayerView);
            Gui.ToolWindowViews.Remove(mapLegendView);
            // Emptying the list keeps a later Activate from adding a second set of commands
            // alongside the first.
            spatialOperationCommands.Clear();
            base.Deactivate();
        }

        public override IEnumerable<PropertyInfo> GetPropertyInfos()
        {
            return SharpMapGisPropertyInfoProvider.GetPropertyInfos();
        }

        public override IEnumerable<ViewInfo> GetViewInfoObjects()
        {
            // Project items whose value can be a map layer open in a map view. IsSpatialDataItem
            // excludes coverages, so they get the table view below instead.
            yield return new ViewInfo<IProjectItem, ProjectItemMapView>
                             {
                                 Description = Resources.SharpMapGisGuiPlugin_GetViewInfoObjects_Map__spatial_data_,
                                 Image = Resources.Map,
                                 AdditionalDataCheck = IsSpatialDataItem,
                                 GetViewName = (v, o) => o.Name
                             };
            yield return new ViewInfo<Map, MapView>
                             {
                                 Description = Resources.SharpMapGisGuiPlugin_GetViewInfoObjects_Map,
                                 Image = Resources.Map,
                                 GetViewName = (v, o) => o.Name
                             };
            yield return new ViewInfo<ICoverage, CoverageView>
                             {
                                 Description = Resources.SharpMapGisGuiPlugin_GetViewInfoObjects_Table,
                                 Image = Resources.table,
                                 GetViewName = (v, o) => o.Name
                             };
            // Geometries get an editor view with no description or image.
            yield return new ViewInfo<IGeometry, GeometryEditor>();
            // The two importers open as wizard dialogs.
            yield return new ViewInfo<NetworkCoverageCsvFileImporter, NetworkCoverageCsvImportWizardDialog>
                             {
                                 Description = Resources.SharpMapGisGuiPlugin_GetViewInfoObjects_Network_Data__CSV_
                             };
            yield return new ViewInfo<TimeDependentGridFileImporter, ImportMultipleFilesIntoTimeDependentGridWizardDialog>
                             {
                                 Description = Resources.ImportMultipleFilesIntoTimeDependentGridWizardDialog_ImportMultipleFilesIntoTimeDependentGridWizardDialog_Import
                             };
        }

        /// <summary>
        /// A function or coverage of one or two arguments (in a folder) can be filtered on its
        /// argument values and components into a new data item beside it (the data item is the
        /// tag of the tree node that sends the function).
        /// </summary>
        public override IMenuItem GetContextMenu(object sender, object data)
        {
            // The menu needs the data item behind the tree node in order to find its owning
            // folder. A sender that is not a tree node, or a tag that is not a data item, gives no
            // menu.
            var dataItem = sender is ITreeNode ? ((ITreeNode) sender).Tag as IDataItem : null;
            var function = data as IFunction;
            var folder = dataItem != null ? dataItem.Owner as Folder : null;
            // Only functions with one or two arguments and at least one component qualify, and
            // only inside a folder. For example, a function of three arguments returns null here,
            // and null means no menu entry.
            if (function == null || folder == null || function.Arguments.Count < 1 || function.Arguments.Count > 2 || function.Components.Count == 0)
            {
                return null;
            }

            var filterItem = new ClonableToolStripMenuItem { Text = string.Format(Resources.FilterFunctionDialog_FillDialog_Filter___0__, function.Name) + "...", Tag = dataItem };
            // The closure captures the folder and function found now, and the click acts on those.
            filterItem.Click += (s, e) => FilterFunction(folder, function);
            var contextMenu = new ContextMenuStrip();
            contextMenu.Items.Add(filterItem);
            return new MenuItemContextMenuStripAdapter(contextMenu);
        }

        private void FilterFunction(Folder folder, IFunction function)
        {
            // The dialog is disposed when the block ends, whether or not anything was added.
            using (var dialog = new FilterFunctionDialog())
            {
                dialog.SetFunction(function, "copy");
                // Cancel, or OK with no filtered result, adds nothing.
                if (dialog.ShowDialog() != DialogResult.OK || dialog.FilteredFunction == null)
                {
                    return;
                }
                // The new item gets the menu entry's caption without the trailing dots. It is
                // added to the same folder as the source and becomes the selection.
                var filteredItem = new DataItem(dialog.FilteredFunction, string.Format(Resources.FilterFunctionDialog_FillDialog_Filter___0__, function.Name));
                folder.Add(filteredItem);
                Gui.Selection = filteredItem;
                log.InfoFormat("Added {0} to {1}", filteredItem.Name, folder.Name);
            }
        }

        public override IEnumerable<ITreeNodePresenter> GetProjectTreeViewNodePresenters()
        {
            // DiscretizationProjectTreeViewNodePresenter takes the plugin through its constructor;
            // the other presenters take it through GuiPlugin.
            yield return new DiscreteGridPointCoverageTreeViewNodePresenter { GuiPlugin = this };
            yield return new DiscretizationProjectTreeViewNodePresenter(this);
            yield return new RegularGridCoverageTreeViewNodePresenter { GuiPlugin = this };
            yield return new UnstructuredGridCoverageNodePresenter { GuiPlugin = this };
            yield return new UnstructuredGridNodePresenter { GuiPlugin = this };
        }

        /// <summary>
        /// Map views get the tools of the spatial operations: drawing polygons and lines, picking
        /// samples, and the map context menus offering the operations.
        /// </summary>
        public override void OnViewAdded(IView view)
        {
            // A view that is not a map view gives null. A map control that already has the context
            // menu tool has been set up before and is skipped, so its tools are never added twice.
            var mapView = Gui.GetFocusedMapView(view);
            if (mapView == null || mapView.MapControl.GetToolByType<SpatialOperationContextMenuTool>() != null)
            {
                return;
            }

            var mapControl = mapView.MapControl;
            // The polygon and line tools are the same tool type, and CloseLine decides whether the
            // drawn line is closed into a ring.
            mapControl.Tools.Add(new StatefulNewLineTool { Name = "draw polygon", CloseLine = true });
            mapControl.Tools.Add(new StatefulNewLineTool { Name = "draw line", CloseLine = false });
            mapControl.Tools.Add(new SamplePointTool());
            // Each First throws if CreateCommands has not filled the list, so map views can be set
            // up only while the plugin is active.
            mapControl.Tools.Add(new SpatialOperationContextMenuTool
                                     {
                                         CropCommand = spatialOperationCommands.OfType<CropCommand>().First(),
                                         EraseCommand = spatialOperationCommands.OfType<EraseCommand>().First(),
                                         SetValueCommand = spatialOperationCommands.OfType<SetValueCommand>().First(),
                                         GradientOperationCommand = spatialOperationCommands.OfType<GradientOperationCommand>().First(),
                                         InterpolateCommand = spatialOperationCommands.OfType<InterpolateCommand>().First(),
                                         ContourCommand = spatialOperationCommands.OfType<ContourCommand>().First(),
                                         SmoothingCommand = spatialOperationCommands.OfType<SmoothingCommand>().First()
                                     });
            mapControl.Tools.Add(new SpatialOperationDrawContextMenuTool
                                     {
                                         DrawPolygonCommand = drawPolygonCommand,
                                         DrawLineCommand = drawLineCommand,
                                         AddSamplesCommand = addSamplesCommand,
                                         ImportSamplesCommand = spatialOperationCommands.OfType<ImportSamplesCommand>().First(),
                                         OperationCommands = spatialOperationCommands.Where(c => c is CopyToSamplesCommand || c is CopyToSpatialDataCommand || c is MergeSpatialDataCommand).ToList()
                                     });
        }

        /// <summary>
        /// Shows the spatial operation set of the layer the commands work on in the operations
        /// tool window, and brings the window forward.
        /// </summary>
        public void FocusSpatialOperationView()
        {
            // There is nothing to show before Activate.
            if (spatialOperationSetLayerView == null)
            {
                return;
            }
            // Uses the last selected layer. When that layer has no set layer, the window keeps
            // what it showed before; GuiSelectionChanged, by contrast, clears the window in that
            // case.
            var setLayer = GetSpatialOperationSetLayer(selectedLayer);
            if (setLayer != null && !ReferenceEquals(spatialOperationSetLayerView.Data, setLayer))
            {
                spatialOperationSetLayerView.Data = setLayer;
            }
            // Adds the window back if it has been removed, then makes it the active tool window.
            if (!Gui.ToolWindowViews.Contains(spatialOperationSetLayerView))
            {
                Gui.ToolWindowViews.Add(spatialOperationSetLayerView, ViewLocation.Right);
            }
            Gui.ToolWindowViews.ActiveView = spatialOperationSetLayerView;
        }

        private void CreateCommands()
        {
            // addSamplesCommand is assigned inside the array, so the same object ends up both in
            // the list and in its field.
            spatialOperationCommands.AddRange(new SpatialOperationCommandBase[]
                                                  {
                                                      new CropCommand(), new EraseCommand(), new SetValueCommand(), new GradientOperationCommand(),
                                                      new InterpolateCommand(), new ContourCommand(), new SmoothingCommand(), new ImportSamplesCommand(),
                                                      addSamplesCommand = new AddSamplesCommand(), new CopyToSamplesCommand(), new CopyToSpatialDataCommand(),
                                                      new MergeSpatialDataCommand()
                                                  });
            foreach (var command in spatialOperationCommands)
            {
                command.Gui = Gui;
                // Any plugin that provides spatial operations can name layer data types a command
                // must exclude. The lists are gathered once per Activate from the plugins loaded
                // at that moment.
                command.ExcludedLayerTypes = Gui.Plugins.OfType<ISpatialOperationProviderPlugin>().SelectMany(p => p.GetExcludedLayerDataTypesForSpatialOperation(command)).ToList();
            }
            // The draw commands read selectedLayer through a delegate when they run, so they
            // follow later selection changes without needing updates.
            drawPolygonCommand = new DrawPolygonCommand { Gui = Gui, GetSelectedLayer = () => selectedLayer };
            drawLineCommand = new DrawLineCommand { Gui = Gui, GetSelectedLayer = () => selectedLayer };
        }

        /// <summary>
        /// A layer selected (in the map contents, or an operation's layer in the operations tree)
        /// becomes the layer the spatial operation commands work on.
        /// </summary>
        private void GuiSelectionChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // Non-layers, operation layers, and layers inside the set layer shown in the
            // operations window are ignored. For example, selecting a layer nested under the shown
            // set layer keeps the commands on their current source.
            var layer = Gui.Selection as ILayer;
            if (layer == null || layer is SpatialOperationLayer || (spatialOperationSetLayerView != null && ContainsLayer(spatialOperationSetLayerView.Data as ILayer, layer)))
            {
                return;
            }

            selectedLayer = layer;
            // All commands in the list get the same source layer; the draw commands are not in the
            // list.
            foreach (var command in spatialOperationCommands)
            {
                command.SourceLayer = layer;
            }
            // May be null, and then the operations window is cleared.
            var setLayer = GetSpatialOperationSetLayer(layer);
            if (spatialOperationSetLayerView != null && !ReferenceEquals(spatialOperationSetLayerView.Data, setLayer))
            {
                spatialOperationSetLayerView.Data = setLayer;
            }
        }

        private void DocumentViewsActiveViewChanged(object sender, EventArgs e)
        {
            // The map contents follow the focused map view and are cleared when there is none. The
            // reference check avoids resetting the tree to the map it already shows.
            var mapView = Gui.GetFocusedMapView();
            if (mapLegendView != null && (mapView == null || !ReferenceEquals(mapLegendView.Data, mapView.Map)))
            {
                mapLegendView.Data = mapView != null ? mapView.Map : null;
            }
        }

        private void MapLegendAfterSelect(object sender, TreeViewEventArgs e)
        {
            // A node with no tag leaves the selection as it is.
            if (e.Node != null && e.Node.Tag != null)
            {
                Gui.Selection = e.Node.Tag;
            }
        }

        /// <summary>
        /// The context menu of a layer in the map contents: its properties, with the theme editor.
        /// </summary>
        private void MapLegendNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            var layer = e.Node.Tag as ILayer;
            // Only right-clicks on layer nodes open a menu; all other clicks return here.
            if (e.Button != MouseButtons.Right || layer == null)
            {
                return;
            }
            // Selects the clicked node before showing the menu. The cast requires the node to
            // implement ITreeNode.
            mapLegendView.TreeView.SelectedNode = (ITreeNode) e.Node;
            var menu = new ContextMenuStrip();
            menu.Items.Add("Properties...", Resources.Properties, (s, a) => ShowLayerProperties(layer));
            menu.Show(mapLegendView.TreeView, e.Location);
        }

        private void ShowLayerProperties(ILayer layer)
        {
            using (var dialog = new LayerPropertiesEditorDialog { Layer = layer })
            {
                // After OK, a redraw is requested only for a layer that is still on a map; Cancel
                // changes nothing here.
                if (dialog.ShowDialog() == DialogResult.OK && layer.Map != null)
                {
                    layer.RenderRequired = true;
                }
            }
        }

        /// <summary>
        /// The spatial operation set layer of the layer: the layer itself, the set layer around it,
        /// or none.
        /// </summary>
        private static SpatialOperationSetLayer GetSpatialOperationSetLayer(ILayer layer)
        {
            // There are four cases. Null gives null. A set layer is its own answer. A layer on no
            // map gives null, because setLayer is null at that point. Otherwise the map's layers
            // are searched for the first set layer whose InputLayer equals this layer, giving null
            // if there is none.
            if (layer == null)
            {
                return null;
            }
            var setLayer = layer as SpatialOperationSetLayer;
            if (setLayer != null || layer.Map == null)
            {
                return setLayer;
            }
            return layer.Map.GetAllLayers(true).OfType<SpatialOperationSetLayer>().FirstOrDefault(l => Equals(l.InputLayer, layer));
        }

        private static bool ContainsLayer(ILayer parent, ILayer layer)
        {
            var groupLayer = parent as GroupLayer;
            // Walks group layers depth-first, comparing by reference; a null or non-group parent
            // contains nothing. For example, if group G holds group H, which holds L, then the
            // pair (G, L) gives true.
            return groupLayer != null && groupLayer.Layers.Any(l => ReferenceEquals(l, layer) || ContainsLayer(l, layer));
        }

        /// <summary>
        /// A data item (or other project item) whose value is shown as a layer of a map; coverages
        /// open in their table view.
        /// </summary>
        private bool IsSpatialDataItem(IProjectItem projectItem)
        {
            var dataItem = projectItem as IDataItem;
            // Returns false for project items that are not data items, for empty values, and for
            // coverages, which open in the table view. In all other cases the layer provider
            // decides, asked with a null second argument.
            return dataItem != null && dataItem.Value != null && !(dataItem.Value is ICoverage) &&
                   layerProvider.CanCreateLayerFor(dataItem.Value, null);
        }
    }
}
