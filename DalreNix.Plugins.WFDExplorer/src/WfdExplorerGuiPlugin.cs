/*
 * Registers the WFD Explorer's user-interface parts with the host shell: properties classes and
 * views per data type, project tree node presenters, a validation context menu for networks, and a
 * ribbon. The Gui setter moves every event subscription from the old gui to the new one and stores
 * the gui and this instance in static fields, which later handlers and lookups depend on. Activate
 * reads Gui, so it needs the setter to have run first. The handlers re-theme coverage views after
 * a model run, dispose models removed from the project's root folder, style views as they are
 * added, and pass selections and double clicks from the network editor to the gui.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Forms;
using ObraZo.Shell.Gui.Swf;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Extensions;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.IO;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.CommonTools.Gui;
using DalreNix.Plugins.CommonTools.Gui.Forms.Functions;
using DalreNix.Plugins.ProjectExplorer;
using DalreNix.Plugins.SharpMapGis;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.SharpMapGis.Gui;
using DalreNix.Plugins.SharpMapGis.Gui.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.CoverageViews;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.DecisionTreeMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.EmissionsOnPlotMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Input;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Periods;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using DalreNix.Plugins.WFDExplorer.Exporters;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.Forms;
using DalreNix.Plugins.WFDExplorer.Forms.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.Forms.Ecotopes;
using DalreNix.Plugins.WFDExplorer.Forms.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.Forms.Measures;
using DalreNix.Plugins.WFDExplorer.Forms.Metrics;
using DalreNix.Plugins.WFDExplorer.Forms.NetworkImport;
using DalreNix.Plugins.WFDExplorer.Forms.SourceEmissionTypes;
using DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView;
using DalreNix.Plugins.WFDExplorer.Forms.SubstancesAndProcesses;
using DalreNix.Plugins.WFDExplorer.Forms.Tools;
using DalreNix.Plugins.WFDExplorer.Importers;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.NodePresenters;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Measures;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Models;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Models.Input;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Network;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Project;
using DalreNix.Plugins.WFDExplorer.Services;
using Mono.Addins;
using SharpMap.UI.Forms;
using WaterType = WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects.WaterType;
using FunctionView = DalreNix.Plugins.CommonTools.Gui.Forms.Functions.MultipleFunctionView;

namespace DalreNix.Plugins.WFDExplorer
{
    /// <summary>
    /// The Mono.Addins Extension attribute lets the add-in engine find this class as an IPlugin
    /// extension.
    /// </summary>
    [Extension(typeof(IPlugin))]
    public class WfdExplorerGuiPlugin : GuiPlugin
    {
        /// <summary>
        /// Holds the last plugin whose Gui setter ran; the context menu click handlers look up the
        /// WFD project through it when they run.
        /// </summary>
        static WfdExplorerGuiPlugin instance;

        /// <summary>
        /// Backing field of Gui; it stays null until the host assigns a gui.
        /// </summary>
        private IGui gui;

        #region Properties

        public override string Name
        {
            get { return "WFD-Explorer Plugin (UI)"; }
        }

        public override string DisplayName
        {
            get { return "WFD-Explorer Plugin (UI)"; }
        }

        public override string Description
        {
            get { return "Water Framework Directive Explorer plugin for evaluation of ecological state of waterbodies"; }
        }

        public override string Version
        {
            // Taken from the assembly's version at each read, unlike the fixed FileFormatVersion
            // below.
            get { return GetType().Assembly.GetName().Version.ToString(); }
        }

        public override string FileFormatVersion
        {
            get { return "2.3.0.0"; }
        }

        /// <summary>
        /// Mirrors each value assigned to Gui, null included, so code without a reference to this
        /// plugin can reach the same gui.
        /// </summary>
        public static IGui StaticGui { get; set; }

        public override IGui Gui
        {
            get { return gui; }
            set
            {
                // The old gui's handlers are detached before the field is replaced, so a gui that
                // is replaced no longer calls into this plugin and a re-assigned gui does not get
                // each handler twice.
                if(gui != null)
                {
                    ((INotifyCollectionChanging)(gui.DocumentViews)).CollectionChanging -= DocumentViewsCollectionChanging;
                    gui.Application.ActivityRunner.ActivityCompleted -= ActivityRunnerActivityCompleted;
                    gui.Application.ProjectOpened -= ApplicationProjectOpened;
                    gui.Application.ProjectClosing -= ApplicationProjectClosing;
                    // This only detaches from the root folder of the project open now; root
                    // folders of projects closed earlier were already detached by
                    // ApplicationProjectClosing.
                    gui.Application.Project.RootFolder.CollectionChanged -= RootFolderCollectionChanged;
                }

                gui = value;

                // Both statics are set even when value is null, so StaticGui follows a cleared gui
                // too.
                StaticGui = gui;
                instance = this;

                if(gui != null)
                {
                    ((INotifyCollectionChanging)(gui.DocumentViews)).CollectionChanging += DocumentViewsCollectionChanging;
                    gui.Application.ActivityRunner.ActivityCompleted += ActivityRunnerActivityCompleted;
                    gui.Application.ProjectOpened += ApplicationProjectOpened;
                    gui.Application.ProjectClosing += ApplicationProjectClosing;
                    // This covers a project that is already open when the gui is assigned;
                    // projects opened later are subscribed by ApplicationProjectOpened.
                    gui.Application.Project.RootFolder.CollectionChanged += RootFolderCollectionChanged;
                }
            }
        }

        #endregion

        /// <summary>
        /// Each PropertyInfo pairs a data type with the properties class used to present objects of
        /// that type. The iterator is lazy, so nothing is created until the host enumerates it.
        /// </summary>
        public override IEnumerable<PropertyInfo> GetPropertyInfos()
        {
            yield return new PropertyInfo<WaterType, WaterTypeProperties>();

            yield return new PropertyInfo<EcotopeWaterType, EcotopeWaterTypeProperties<EcotopeWaterType>>();
            yield return new PropertyInfo<EcotopeWaterTypeChlorophyll, EcotopeWaterTypeChlorophyllProperties>();
            yield return new PropertyInfo<EcotopeWaterTypeChlorophyllTransparency, EcotopeWaterTypeChlorophyllTransparencyProperties>();
            yield return new PropertyInfo<EcotopeAreaDefinition, EcotopeAreaDefinitionProperties>();
            yield return new PropertyInfo<EcotopeDataDefinition, EcotopeDataDefinitionProperties>();
            yield return new PropertyInfo<EventedList<Ecotope>, EcotopeListProperties>();
            yield return new PropertyInfo<Ecotope, EcotopeProperties>();

            yield return new PropertyInfo<DiffuseSource, DiffuseSourceProperties>();
            yield return new PropertyInfo<Emission, EmissionProperties>();
            yield return new PropertyInfo<PointSource, PointSourceProperties>();
            yield return new PropertyInfo<EventedList<SourceEmissionType>, SourceEmissionTypeListProperties>();
            yield return new PropertyInfo<EventedList<AreaDivision>, AreaDivisionListProperties>();

            yield return new PropertyInfo<MeasureCostReport, MeasureCostReportProperties>();

            yield return new PropertyInfo<MeasureCollection, MeasureCollectionProperties>();
            yield return new PropertyInfo<DiffuseSourceMeasureDefinition, MeasureProperties<DiffuseSourceMeasureDefinition>>();
            yield return new PropertyInfo<PointSourceMeasureDefinition, MeasureProperties<PointSourceMeasureDefinition>>();
            yield return new PropertyInfo<EcologicalMeasureDefinition, MeasureProperties<EcologicalMeasureDefinition>>();
            yield return new PropertyInfo<EmissionsOnPlotMeasureDefinition, MeasureProperties<EmissionsOnPlotMeasureDefinition>>();
            yield return new PropertyInfo<MeasuresTreeViewItem, MeasuresTreeViewItemProperties>();

            yield return new PropertyInfo<EventedList<MetricCollection>, MetricCollectionListProperties>();

            yield return new PropertyInfo<EcologicalNetworkFilter, EcologicalNetworkFilterProperties>();
            yield return new PropertyInfo<EcologyModelReport, EcologyModelReportProperties>();
            yield return new PropertyInfo<SurfaceWaterUnitEcologicalWrapper, SurfaceWaterUnitEcologicalWrapperProperties>();
            yield return new PropertyInfo<WaterFlowCoverage, WaterFlowCoverageProperties>();
            yield return new PropertyInfo<WFDNetworkCoverage, WFDNetworkCoverageProperties>();

            yield return new PropertyInfo<EcologyModel, EcologyModelProperties>();
            yield return new PropertyInfo<MetricModel, MetricModelProperties>();
            yield return new PropertyInfo<SubstanceMeanModel, SubstanceMeanModelProperties>();
            yield return new PropertyInfo<WaterFlowModel, WaterFlowModelProperties>();
            yield return new PropertyInfo<WaterQualityModel, WaterQualityModelProperties<WaterQualityModel>>();
            yield return new PropertyInfo<WFDCase, WFDCaseProperties>();

            yield return new PropertyInfo<WFDLink, WFDLinkProperties>();
            yield return new PropertyInfo<DrainageBasin, DrainageBasinProperties>();
            // The properties object of a unit gets the WFD project found at the moment it is
            // created, which is null when no project is open or the root folder holds none.
            yield return new PropertyInfo<SurfaceWaterUnit, SurfaceWaterUnitProperties>
            {
                AfterCreate = op => op.WFDProject = GetWfdProject()
            };
            yield return new PropertyInfo<WaterBody, WaterBodyProperties>();
            yield return new PropertyInfo<WFDNetwork, WFDNetworkProperties>();

            yield return new PropertyInfo<EventedList<Temperature>, TemperatureListProperties>();

            yield return new PropertyInfo<WFDNetworkTreeViewItem, WFDNetworkTreeViewItemProperties>();
            yield return new PropertyInfo<WFDProjectFolder, WFDProjectFolderProperties>();
            yield return new PropertyInfo<WFDProject, WFDProjectProperties>();
        }

        /// <summary>
        /// Each ViewInfo maps a data type to a view type, with a name, an optional AfterCreate hook
        /// and an optional AdditionalDataCheck. MeasuresTreeViewItem has two entries, and its
        /// AdditionalDataCheck decides which of them applies.
        /// </summary>
        public override IEnumerable<ViewInfo> GetViewInfoObjects()
        {
            // The link editor gets this plugin's gui as soon as it is created.
            yield return new ViewInfo<WFDLink, WFDLinkView>
            {
                Description = Properties.Resources.WFDExplorerViewProvider_GetViewName_Link_editor,
                GetViewName = (v, o) => Properties.Resources.WFDExplorerViewProvider_GetViewName_Link_editor,
                AfterCreate = (v, o) => { v.Gui = gui; }
            };
            // List data types are matched through the IEventedList interface, while the matching
            // PropertyInfos above name the EventedList class.
            yield return new ViewInfo<IEventedList<AreaDivision>, AreaDivisionListView>
            {
                Description = Properties.Resources.Emissions_on_plots,
                GetViewName = (v, o) => Properties.Resources.Emissions_on_plots
            };
            yield return new ViewInfo<IEventedList<SourceEmissionType>, SourceEmissionTypeListView>
            {
                Description = Properties.Resources.Source_emission_types,
                GetViewName = (v, o) => Properties.Resources.Source_emission_types
            };
            yield return new ViewInfo<PeriodDefinitionSet, PeriodDefinitionListView>
            {
                Description = Properties.Resources.Periods,
                GetViewName = (v, o) => Properties.Resources.Periods
            };
            yield return new ViewInfo<IEventedList<Ecotope>, EcotopeListView>
            {
                Description = Properties.Resources.Ecotopes,
                GetViewName = (v, o) => Properties.Resources.Ecotopes
            };
            yield return new ViewInfo<IEventedList<MetricCollection>, MetricCollectionListView>
            {
                Description = Properties.Resources.Metric_collections,
                GetViewName = (v, o) => Properties.Resources.Metric_collections
            };
            yield return new ViewInfo<MeasureCostReport, MeasureCostReportView>
            {
                Description="Measure costs view",
                GetViewName = (v, o) => "Measure costs view"
            };
            // After creation, the coverage theme builder styles the view, as
            // ActivityRunnerActivityCompleted does again after each model run.
            yield return new ViewInfo<WFDNetworkCoverage, WFDNetworkCoverageView>
            {
                Description = "Map view",
                GetViewName = (v, o) => Properties.Resources.Emissions_on_plots,
                AfterCreate = (v, o) => { CoverageThemeBuilder.ApplyThemeToCoverageView(v); }
            };
            yield return new ViewInfo<WFDCase, CaseView>
            {
                Description = "Case view",
                GetViewName = (v, o) => "Case view",
            };
            yield return new ViewInfo<EcologyModelReport, EcologyModelReportView>
            {
                Description="Report view",
                GetViewName = (v, o) => "Report view",
            };
            yield return new ViewInfo<EcologicalNetworkFilter, EcologicalNetworkFilterMapView>
            {
                Description="Control variable map view", 
                GetViewName = (v, o) => "Control variable map view"
            };
            // Units and basins both open the node editor, and each gets the gui after creation.
            yield return new ViewInfo<SurfaceWaterUnit, WFDNodeEditorView>
            {
                Description = Properties.Resources.WFDExplorerViewProvider_GetViewName_Node_editor,
                GetViewName = (v, o) => Properties.Resources.WFDExplorerViewProvider_GetViewName_Node_editor,
                AfterCreate = (v, o) => { v.Gui = gui; }
            };
            yield return new ViewInfo<DrainageBasin, WFDNodeEditorView>
            {
                Description = Properties.Resources.WFDExplorerViewProvider_GetViewName_Node_editor,
                GetViewName = (v, o) => Properties.Resources.WFDExplorerViewProvider_GetViewName_Node_editor,
                AfterCreate = (v, o) => { v.Gui = gui; }
            };
            yield return new ViewInfo<IEventedList<Temperature>, SubstancesAndProcessesView>
            {
                Description = Properties.Resources.Substances_and_processes,
                GetViewName = (v, o) => Properties.Resources.Substances_and_processes
            };
            // One view type serves every kind of network tree item; only its name depends on the
            // item's type.
            yield return new ViewInfo<WFDNetworkTreeViewItem, NetworkTreeViewItemView>
            {
                Description = "Overview",
                GetViewName = (v, o) =>
                {
                    // For example, an item of type LinksAndFlows gets the Links_and_flows_overview
                    // resource as its name; a type not listed gets an empty name.
                    switch(o.WFDNetworkTreeViewItemType)
                    {
                        case WFDNetworkTreeViewItemType.Nodes:
                            return Properties.Resources.Nodes_overview;
                        case WFDNetworkTreeViewItemType.LinksAndFlows:
                            return Properties.Resources.Links_and_flows_overview;
                        case WFDNetworkTreeViewItemType.PointSources:
                            return Properties.Resources.Point_source_emissions_overview;
                        case WFDNetworkTreeViewItemType.DiffuseSources:
                            return Properties.Resources.Diffuse_source_emissions_overview;
                        case WFDNetworkTreeViewItemType.EcologicalVariables:
                            return Properties.Resources.Ecological_variables_overview;
                        default:
                            return "";
                    }
                }
            };
            // The schematic editor is given a node-generation tool once it is created.
            yield return new ViewInfo<WFDNetwork, SchematicNetworkEditor>
            {
                Description = "Schematic network editor",
                GetViewName = (v, o) => "Schematic network editor",
                AfterCreate = (v, o) =>
                {
                    // The tool is added only if the map control has none yet, so running this hook
                    // again on the same view adds no second tool.
                    if(!v.MapControl.Tools.OfType<GenerateNodesMapTool>().Any())
                    {
                        // The tool gets the edited network, the first WFD project found anywhere
                        // under the root folder (or null), and a callback that suspends or resumes
                        // drawing of this view.
                        v.AddMapTool(new GenerateNodesMapTool {Network = o,
                                WFDProject = Gui.Application.Project.RootFolder.GetAllItemsRecursive().
                                OfType<IWFDProject>().FirstOrDefault(), 
                                SuspendDrawingAction = (suspend) => {v.Suspended = suspend;}});
                    }
                }
            };
            yield return new ViewInfo<WFDNetworkFileExporter, ExportDialog>
            {
                Description = "Export dialog",
                GetViewName = (v, o) => "Export dialog"
            };
            // The import view needs both the gui and the WFD project; the project is the first
            // IWFDProject found recursively in the root folder.
            yield return new ViewInfo<WFDNetworkFileImporter, NetworkImportView>
            {
                GetViewName = (v, o) => "Import dialog",
                Description = "Import dialog",
                AfterCreate = (v, o) => 
                { 
                    // The gui is assigned before the project is looked up.
                    v.Gui = gui; 
                    v.WFDProject = Gui.Application.Project.RootFolder.GetAllItemsRecursive().OfType<IWFDProject>().FirstOrDefault(); 
                }
            };
            // Both entries for MeasuresTreeViewItem test UseAsCollectionList with opposite
            // results, so each item matches exactly one view: false gives the measure list.
            yield return new ViewInfo<MeasuresTreeViewItem, MeasureListView>
            {
                Description = Properties.Resources.Measures,
                GetViewName = (v, o) => Properties.Resources.Measures,
                AdditionalDataCheck = o => !o.UseAsCollectionList
            };
            // Items with UseAsCollectionList set get the measure collection list instead.
            yield return new ViewInfo<MeasuresTreeViewItem, MeasureCollectionListView>
            {
                Description = Properties.Resources.Measure_collections,
                GetViewName = (v, o) => Properties.Resources.Measure_collections,
                AdditionalDataCheck = o => o.UseAsCollectionList
            };
        }

        /// <summary>
        /// Builds a menu only for an IWFDNetwork and only when a WFD project exists; any other
        /// data, or a network without a project, gets null and no menu. All three items run the
        /// network validation with different flags and the project's water substance.
        /// </summary>
        public override IMenuItem GetContextMenu(object sender, object data)
        {
            var wfdNetwork = data as IWFDNetwork;

            if(wfdNetwork != null)
            {
                // This check decides only whether a menu is built. The click handlers look the
                // project up again when clicked.
                var wfdProject = GetWfdProject();
                if(wfdProject == null)
                {
                    return null;
                }

                // The Windows Forms strip is wrapped by MenuItemContextMenuStripAdapter at the end
                // to return the IMenuItem the shell expects.
                var contextMenuStrip = new ContextMenuStrip();

                var substancesMenuItem = new ClonableToolStripMenuItem
                {
                    Text = Properties.Resources.WFDExplorerPluginGui_GetContextMenu_Validate_network_for_Substances,
                    Tag = data,
                    Image = Properties.Resources.clipboard_task
                };
                // The network is read back from the item's Tag, which was set to data above. The
                // project is looked up again through the static instance at click time.
                substancesMenuItem.Click += (param0, param1) =>
                {
                    var network = substancesMenuItem.Tag as IWFDNetwork;
                    var project = instance.GetWfdProject();
                    
                    // Validation for substances sets the first two flags and clears the third.
                    WFDNetworkExtensions.IsValid(network, true, true, false, project.KnowledgeBaseModel.WaterSubstance);
                };
                contextMenuStrip.Items.Add(substancesMenuItem);

                var ecologyMenuItem = new ClonableToolStripMenuItem
                {
                    Text = Properties.Resources.WFDExplorerPluginGui_GetContextMenu_Validate_network_for_Ecology,
                    Tag = data,
                    Image = Properties.Resources.clipboard_task
                };


                ecologyMenuItem.Click += (param0, param1) =>
                {
                    var network = ecologyMenuItem.Tag as IWFDNetwork;
                    var project = instance.GetWfdProject();

                    // Validation for ecology sets only the third flag.
                    WFDNetworkExtensions.IsValid(network, false, false, true, project.KnowledgeBaseModel.WaterSubstance);
                };
                contextMenuStrip.Items.Add(ecologyMenuItem);

                var substancesAndEcologyMenuItem = new ClonableToolStripMenuItem
                {
                    Text = Properties.Resources.WFDExplorerPluginGui_GetContextMenu_Validate_network_for_Substances_and_Ecology,
                    Tag = data,
                    Image = Properties.Resources.clipboard_task
                };
                substancesAndEcologyMenuItem.Click += (param0, param1) =>
                {
                    var network = substancesAndEcologyMenuItem.Tag as IWFDNetwork;
                    var project = instance.GetWfdProject();

                    // The combined item sets all three flags, the union of the two items above.
                    WFDNetworkExtensions.IsValid(network, true, true, true, project.KnowledgeBaseModel.WaterSubstance);
                };
                contextMenuStrip.Items.Add(substancesAndEcologyMenuItem);

                return new MenuItemContextMenuStripAdapter(contextMenuStrip);
            }

            return null;
        }

        /// <summary>
        /// Presenters are created lazily as the host enumerates them.
        /// </summary>
        public override IEnumerable<ITreeNodePresenter> GetProjectTreeViewNodePresenters()
        {
            // Runs when enumeration starts. It is null if no ProjectExplorerGuiPlugin is loaded,
            // and this value is passed to the case and project presenters below.
            var projectExplorerGuiPlugin = Gui.Plugins.OfType<ProjectExplorerGuiPlugin>().FirstOrDefault();
            yield return new AreaDivisionListNodePresenter();
            yield return new EcologicalNetworkFilterNodePresenter();
            yield return new EcologyModelReportNodePresenter();
            yield return new EcotopeListNodePresenter();
            yield return new MeasureCostReportNodePresenter();
            yield return new MeasureTreeViewItemNodePresenter();
            yield return new MetricCollectionListNodePresenter();
            yield return new SourceEmissionTypeListNodePresenter();
            yield return new SubstancesAndProcessesViewModelNodePresenter();

            // The model presenters get this plugin itself rather than the project explorer plugin.
            yield return new WaterFlowModelNodePresenter(this);
            yield return new WaterQualityModelNodePresenter(this);
            yield return new SubstanceMeanModelNodePresenter(this);
            yield return new EcologyModelNodePresenter(this);
            yield return new MetricModelNodePresenter(this);
            yield return new WFDCaseNodePresenter(projectExplorerGuiPlugin);

            yield return new WFDNetworkCoverageNodePresenter();
            yield return new WFDNetworkNodePresenter();
            yield return new WFDNetworkTreeViewItemNodePresenter();
            yield return new WFDProjectFolderNodePresenter{GuiPlugin = this};
            yield return new WFDProjectNodePresenter(projectExplorerGuiPlugin);
            yield return new WaterFlowCoverageNodePresenter();

            yield return new PeriodDefinitionViewNodePresenter();
        }

        /// <summary>
        /// Runs the base activation first, then changes the shell's importer list and default map
        /// view. Both steps read Gui, so Gui must already be set.
        /// </summary>
        public override void Activate()
        {
            base.Activate();

            // If the importer collection is not an IList<IFileImporter>, the cast gives null and
            // the importers are left as they are.
            DisableRootLevelFileImporters(Gui.Application.FileImporters as IList<IFileImporter>);

            // Only the first view info whose view type is ProjectItemMapView is changed; if there
            // is none, Activate ends here.
            var defaultMapView = gui.DocumentViewsResolver.ViewInfos.FirstOrDefault(vi => vi.ViewType == typeof(ProjectItemMapView));
            if(defaultMapView == null)
            {
                return;
            }

            // The existing check is captured so the new one can chain it.
            var orgiginalCheck = defaultMapView.AdditionalDataCheck;
            // The default map view now accepts an item only if its previous check passes and the
            // item is not a WFD network coverage. Such coverages are then left to the
            // WFDNetworkCoverageView registered in GetViewInfoObjects.
            defaultMapView.AdditionalDataCheck = o => orgiginalCheck(o) && !IsWfdNetworkCoverage(o);
        }

        /// <summary>
        /// Replaces each importer that can import at root level with a
        /// NonRootLevelFileImporterWrapper around it. The wrapped importers end up at the end of
        /// the list, in their earlier relative order. Importers that cannot import at root level
        /// keep their places.
        /// </summary>
        private static void DisableRootLevelFileImporters(IList<IFileImporter> fileImporters)
        {
            if(fileImporters == null)
            {
                return;
            }

            // ToList takes a snapshot first, so the removals below do not change the sequence
            // being enumerated.
            var rootLevelImporters = fileImporters.Where(fi => fi.CanImportOnRootLevel).ToList();
            rootLevelImporters.ForEach(i => fileImporters.Remove(i));

            var rootLevelImportersNonRoot = rootLevelImporters.Select(i => new NonRootLevelFileImporterWrapper(i)).ToList();
            fileImporters.AddRange(rootLevelImportersNonRoot);
        }

        /// <summary>
        /// Used by the map view check set in Activate; it returns false for null.
        /// </summary>
        private bool IsWfdNetworkCoverage(object item)
        {
            // A data item is judged by the value it holds, so a data item that wraps a WFD network
            // coverage counts as one.
            if(item is IDataItem)
            {
                item = ((IDataItem) item).Value;
            }

            return item != null && item.GetType().Implements(typeof (IWFDNetworkCoverage));
        }

        /// <summary>
        /// Each newly opened project's root folder is watched, so models removed from it get
        /// disposed.
        /// </summary>
        private void ApplicationProjectOpened(Project project)
        {
            project.RootFolder.CollectionChanged += RootFolderCollectionChanged;
        }

        /// <summary>
        /// Detaching on close keeps a closed project's folder from calling back into this plugin.
        /// </summary>
        private void ApplicationProjectClosing(Project project)
        {
            project.RootFolder.CollectionChanged -= RootFolderCollectionChanged;
        }

        /// <summary>
        /// Returns the first IWFDProject in a recursive walk of the open project's root folder. It
        /// returns null when the gui, the application or the project is missing, or when none is
        /// found. If there are several, the walk order decides which one is returned.
        /// </summary>
        private IWFDProject GetWfdProject()
        {
            if(Gui == null || Gui.Application == null || Gui.Application.Project == null)
            {
                return null;
            }

            return Gui.Application.Project.RootFolder.GetAllItemsRecursive().OfType<IWFDProject>().FirstOrDefault();
        }


        /// <summary>
        /// Reacts only to activities that are WFD models. Coverage views showing one of the model's
        /// output coverages are re-themed and their first child map is re-rendered. WFD network
        /// coverage views showing an output are refreshed.
        /// </summary>
        private void ActivityRunnerActivityCompleted(object sender, ActivityEventArgs e)
        {
            var wfdModel = e.Activity as IWFDModel;

            if(wfdModel == null)
            {
                return;
            }

            var outputCoverages = wfdModel.OutputCoverages;

            // Both queries are deferred and are evaluated once, by the loops below, against the
            // views open at that time.
            var coverageViews = gui.DocumentViews.AllViews.OfType<CoverageView>().Where(cv => outputCoverages.Contains(cv.Coverage));
            var wfdNetworkCoverageView = gui.DocumentViews.AllViews.OfType<WFDNetworkCoverageView>().Where(cv => outputCoverages.Contains(cv.Data));

            foreach (var coverageView in coverageViews)
            {
                CoverageThemeBuilder.ApplyThemeToCoverageView(coverageView);

                // Only the first child MapView of each coverage view is re-rendered; a coverage
                // view without one is only re-themed.
                var mapView = coverageView.ChildViews.OfType<MapView>().FirstOrDefault();
                if(mapView != null)
                {
                    mapView.Map.Render();
                }
            }

            foreach (var wfdNetworkFlowView in wfdNetworkCoverageView)
            {
                wfdNetworkFlowView.RefreshData();
            }
        }

        /// <summary>
        /// Only removals matter here. A removed item that is an IWFDModel is disposed; adds,
        /// replaces and other items are ignored.
        /// </summary>
        private void RootFolderCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (e.Action != NotifyCollectionChangeAction.Remove)
            {
                return;
            }

            if (e.Item is IWFDModel)
            {
                ((IWFDModel)e.Item).Dispose();
            }
        }

        /// <summary>
        /// Runs while a view is being added to the document views. A map view showing the WFD
        /// project's default map is zoomed to its extents. A coverage view of a water flow coverage
        /// is themed, and any view whose data is a water flow or WFD network coverage gets the
        /// layers icon.
        /// </summary>
        private void DocumentViewsCollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            if(e.Action != NotifyCollectionChangeAction.Add)
            {
                return;
            }

            // Map views return straight after the zoom check, so they never reach the theme or
            // icon steps below.
            var mapView = e.Item as MapView;
            if(mapView != null)
            {
                var project = GetWfdProject() as WFDProject;
                // The zoom needs a project of the concrete WFDProject type; any other IWFDProject,
                // or none, leaves the map as it is.
                if(project != null && project.DefaultMap == mapView.Data)
                {
                    mapView.Map.ZoomToExtents();
                }

                return;
            }

            var coverageView = e.Item as CoverageView;
            if(coverageView != null && coverageView.Coverage is WaterFlowCoverage)
            {
                CoverageThemeBuilder.ApplyThemeToCoverageView(coverageView);
            }

            // A coverage view themed above still reaches this step, so it can also get the icon if
            // its Data is one of the two coverage types.
            var view = e.Item as IView;
            if(view != null)
            {
                if(view.Data is WaterFlowCoverage || view.Data is WFDNetworkCoverage)
                {
                    view.Image = Properties.Resources.layers;
                }
            }
        }

        /// <summary>
        /// Reverses OnViewAdded: it clears the view's WFD project and detaches the handlers that
        /// were attached there, so a closed view no longer calls into this plugin.
        /// </summary>
        public override void OnViewRemoved(IView view)
        {
            var wfdProjectView = view as IWFDProjectView;
            if(wfdProjectView != null)
            {
                wfdProjectView.WFDProject = null;
            }

            var networkEditor = view as SchematicNetworkEditor;
            if(networkEditor != null)
            {
                // Both editor handlers are detached, matching the two that OnViewAdded attaches.
                networkEditor.SelectionChanged -= NetworkEditorSelectionChanged;
                ((Control) networkEditor.MapControl).MouseDoubleClick -= NetworkEditorMapDoubleClick;
            }

            var networkOverview = view as NetworkTreeViewItemView;
            if(networkOverview != null)
            {
                networkOverview.SelectionChanged -= NetworkEditorSelectionChanged;
            }
        }

        /// <summary>
        /// Each added view that uses the WFD project gets the current one, and table-based views
        /// get their columns fitted.
        /// </summary>
        public override void OnViewAdded(IView view)
        {
            var wfdProjectView = view as IWFDProjectView;
            if(wfdProjectView != null)
            {
                // The project is looked up when the view is added, so it is null if no WFD project
                // exists at that moment.
                wfdProjectView.WFDProject = GetWfdProject();
            }

            // FunctionView is an alias of MultipleFunctionView, so the cast below is to the same
            // type.
            var functionView = view as FunctionView;
            if(functionView != null)
            {
                ((MultipleFunctionView)functionView).TableView.BestFitColumns(false);
            }

            var coverageView = view as CoverageView;
            if(coverageView != null)
            {
                coverageView.TableView.BestFitColumns(false);
            }

            // A unit, basin or link selected in the schematic network editor (or the node or link
            // of a row of the network's overviews) is the gui's selection; a double click on it in
            // the editor opens its editor.
            var networkEditor = view as SchematicNetworkEditor;
            if(networkEditor != null)
            {
                networkEditor.SelectionChanged += NetworkEditorSelectionChanged;
                ((Control) networkEditor.MapControl).MouseDoubleClick += NetworkEditorMapDoubleClick;
            }

            var networkOverview = view as NetworkTreeViewItemView;
            if(networkOverview != null)
            {
                networkOverview.SelectionChanged += NetworkEditorSelectionChanged;
            }
        }

        /// <summary>
        /// The editor and the overviews send the list of the selected objects; the first one is
        /// selected in the gui (the property panel and an open node or link editor follow it).
        /// </summary>
        private void NetworkEditorSelectionChanged(object sender, EventArgs e)
        {
            // Only the first selected object becomes the gui's selection. The sender must be a
            // non-empty list, and this handler does not check that.
            gui.Selection = ((IList) sender)[0];
        }

        /// <summary>
        /// A double click with the select tool opens the view of the selected feature, as the
        /// project tree opens the view of an item.
        /// </summary>
        private void NetworkEditorMapDoubleClick(object sender, MouseEventArgs e)
        {
            // The sender is the editor's map control, attached in OnViewAdded.
            var selectTool = ((IMapControl) sender).SelectTool;
            // The view opens only for a left click while the select tool is active and has at
            // least one selected feature; other clicks do nothing.
            if(e.Button == MouseButtons.Left && selectTool.IsActive && selectTool.Selection.Any())
            {
                // With several features selected, only the first one is opened.
                gui.CommandHandler.OpenView(selectTool.Selection.First());
            }
        }

        /// <summary>
        /// Each read creates a new Ribbon, so two reads never return the same handler instance.
        /// </summary>
        public override IRibbonCommandHandler RibbonCommandHandler
        {
            get
            {
                return new Ribbon();
            }
        }
    }
}
