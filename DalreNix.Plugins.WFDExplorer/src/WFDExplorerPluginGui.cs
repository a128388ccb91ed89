/*
 * Connects the WFD explorer plugin to the host GUI: setting Gui attaches handlers to document
 * views, the activity runner, project open and close, and the project root folder, and hands the
 * GUI to static providers. The handlers keep views in step with the data. Finished WFD models
 * re-theme and redraw their output coverage views, removed models are disposed, and some property
 * changes refresh the project tree. Newly added views get themes, icons, zoom, column fitting and
 * the WFD project. The class also supplies the project tree node presenters and a validation
 * context menu for WFD networks, and refuses drag and drop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Data;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.ProjectExplorer;
using DalreNix.Plugins.SharpMapGis;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.SharpMapGis.Forms.CoverageViews;
using DalreNix.Plugins.Series.Forms;
using ObraZo.Shell.Gui.Swf;
using DalreNix.Gui.Forms.ViewManager;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.Extensions;
using DalreNix.Plugins.WFDExplorer.Services;
using ObraZo.Controls.Swf;
using ObraZo.Controls.Swf.Table;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Forms;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.NodePresenters;
using DalreNix.Plugins.WFDExplorer.Properties;
using GeoAPI.Extensions.Coverages;


namespace DalreNix.Plugins.WFDExplorer
{
    public class WFDExplorerPluginGui : Component, IPluginGui
    {
        /// <summary>
        /// Static, and set to the last object whose Gui was assigned; the context menu click
        /// handlers use it to find the WFD project when clicked.
        /// </summary>
        private static WFDExplorerPluginGui instance;
        private IGui gui;
        /// <summary>
        /// Only Activate and Deactivate change it and only IsActive reads it; no handler here
        /// checks it.
        /// </summary>
        private bool isActive;

        public IPlugin Plugin { get; set; }

        public IGui Gui
        {
            get
            {
                return gui;
            }
            set
            {
                // Detach from the previous GUI first, so replacing it neither leaves handlers on
                // the old one nor adds them twice to the same one.
                if (gui != null)
                {
                    gui.DocumentViews.CollectionChanging -= DocumentViewsCollectionChanging;
                    gui.DocumentViews.CollectionChanged -= DocumentViewsCollectionChanged;
                    gui.Application.ActivityRunner.ActivityCompleted -= ActivityRunnerActivityCompleted;
                    gui.Application.ProjectOpened -= ApplicationProjectOpened;
                    gui.Application.ProjectClosing -= ApplicationProjectClosing;
                    gui.Application.Project.RootFolder.CollectionChanged -= RootFolderCollectionChanged;
                    gui.Application.Project.RootFolder.PropertyChanged -= RootFolderPropertyChanged;
                }

                gui = value;
                // The new value, null included, is copied to StaticGui and the three static
                // providers so code without a reference to this object can reach it.
                StaticGui = gui;
                WFDExplorerModelProvider.Gui = gui;
                WFDExplorerPropertyProvider.Gui = gui;
                WFDExplorerDataProvider.Gui = gui;
                instance = this;

                // Root folder handlers go on the current project here and on each later project in
                // ApplicationProjectOpened.
                if (gui != null)
                {
                    gui.DocumentViews.CollectionChanging += DocumentViewsCollectionChanging;
                    gui.DocumentViews.CollectionChanged += DocumentViewsCollectionChanged;
                    gui.Application.ActivityRunner.ActivityCompleted += ActivityRunnerActivityCompleted;
                    gui.Application.ProjectOpened += ApplicationProjectOpened;
                    gui.Application.ProjectClosing += ApplicationProjectClosing;
                    gui.Application.Project.RootFolder.CollectionChanged += RootFolderCollectionChanged;
                    gui.Application.Project.RootFolder.PropertyChanged += RootFolderPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Re-attach the root folder handlers to each newly opened project;
        /// ApplicationProjectClosing removes them again so a closed project stops raising events
        /// into this object.
        /// </summary>
        private void ApplicationProjectOpened(Project project)
        {
            project.RootFolder.CollectionChanged += RootFolderCollectionChanged;
            project.RootFolder.PropertyChanged += RootFolderPropertyChanged;
        }

        private void ApplicationProjectClosing(Project project)
        {
            project.RootFolder.CollectionChanged -= RootFolderCollectionChanged;
            project.RootFolder.PropertyChanged -= RootFolderPropertyChanged;
        }

        public bool IsActive
        {
            get
            {
                return isActive;
            }
        }

        public void Activate()
        {
            isActive = true;
        }

        public void Deactivate()
        {
            isActive = false;
        }

        /// <summary>
        /// Only IWFDNetwork data gets a menu, and only when a WFD project exists in the root
        /// folder; otherwise null is returned. The three items call IsValid on the network with the
        /// flag sets (true, true, false), (false, false, true) and (true, true, true), each
        /// together with the project's knowledge base water substance.
        /// </summary>
        public IMenuItem GetContextMenu(object sender, object data)
        {
            var wfdNetwork = data as IWFDNetwork;
            if (wfdNetwork != null)
            {


                var project = GetWfdProject();
                if (project == null)
                    return null;
                var menu = new ContextMenuStrip();
                // Each item keeps the network in Tag; the click handlers read it back and look the
                // project up again at click time through the static instance.
                var substancesMenuItem = new ClonableToolStripMenuItem
                {
                    Text = Resources.WFDExplorerPluginGui_GetContextMenu_Validate_network_for_Substances,
                    Tag = data,
                    Image = Resources.clipboard_task,
                };
                
                substancesMenuItem.Click += (param0, param1) =>
                    {
                        var network = substancesMenuItem.Tag as IWFDNetwork;
                        var project2 = instance.GetWfdProject();
                        network.IsValid(true, true, false, project2.KnowledgeBaseModel.WaterSubstance);
                    };
                menu.Items.Add(substancesMenuItem);
                var ecologyMenuItem = new ClonableToolStripMenuItem
                {
                    Text = Resources.WFDExplorerPluginGui_GetContextMenu_Validate_network_for_Ecology,
                    Tag = data,
                    Image = Resources.clipboard_task,
                };
                ecologyMenuItem.Click += (param0, param1) =>
                {
                    var network = substancesMenuItem.Tag as IWFDNetwork;
                    var project2 = instance.GetWfdProject();
                    network.IsValid(false, false, true, project2.KnowledgeBaseModel.WaterSubstance);
                };
                menu.Items.Add(ecologyMenuItem);
                var bothMenuItem = new ClonableToolStripMenuItem
                {
                    Text = Resources.WFDExplorerPluginGui_GetContextMenu_Validate_network_for_Substances_and_Ecology,
                    Tag = data,
                    Image = Resources.clipboard_task,
                };
                bothMenuItem.Click += (param0, param1) =>
                {
                    var network = substancesMenuItem.Tag as IWFDNetwork;
                    var project2 = instance.GetWfdProject();
                    network.IsValid(true, true, true, project2.KnowledgeBaseModel.WaterSubstance);
                };
                menu.Items.Add(bothMenuItem);


                // Wraps the WinForms strip so it can be returned as an IMenuItem.
                return new MenuItemContextMenuStripAdapter(menu);
            }
            return null;
        }

        /// <summary>
        /// Lazy iterator: the project explorer plugin GUI is looked up only when enumeration
        /// starts, and each enumeration creates a new set of presenters. Model presenters receive
        /// this object, the case and project presenters receive the project explorer plugin GUI,
        /// and the folder presenter gets this object through PluginGui.
        /// </summary>
        public IEnumerable<ITreeNodePresenter> GetProjectTreeViewNodePresenters()
        {
            var plugin = gui.GetPluginGuiForType(typeof (ProjectExplorerPlugin));
            yield return new AreaDivisionListNodePresenter();
            yield return new EcologicalNetworkFilterNodePresenter();
            yield return new EcologyModelReportNodePresenter();
            yield return new EcotopeListNodePresenter();
            yield return new MeasureCostReportNodePresenter();
            yield return new MeasureTreeViewItemNodePresenter();
            yield return new MetricCollectionListNodePresenter();
            yield return new SourceEmissionTypeListNodePresenter();
            yield return new SubstancesAndProcessesViewModelNodePresenter();
            yield return new WaterFlowModelNodePresenter(this);
            yield return new WaterQualityModelNodePresenter(this);
            yield return new SubstanceMeanModelNodePresenter(this);
            yield return new EcologyModelNodePresenter(this);
            yield return new MetricModelNodePresenter(this);
            yield return new WFDCaseNodePresenter(plugin); 
            yield return new WFDNetworkCoverageNodePresenter();
            yield return new WFDNetworkNodePresenter();
            yield return new WFDNetworkTreeViewItemNodePresenter();
            yield return new WFDProjectFolderNodePresenter { PluginGui = this };
            yield return new WFDProjectNodePresenter(plugin);
            yield return new WaterFlowCoverageNodePresenter();
            yield return new PeriodDefinitionViewNodePresenter();
        }

        /// <summary>
        /// Drag and drop is refused: CanDrop always answers false and OnDragDrop does nothing.
        /// </summary>
        public void OnDragDrop(object source, object target)
        {
        }

        public bool CanDrop(object source, object target)
        {
            return false;
        }

        /// <summary>
        /// Searches the whole root folder tree and returns the first IWFDProject found, or null
        /// when there is none.
        /// </summary>
        private IWFDProject GetWfdProject()
        {
             return gui.Application.Project.RootFolder.GetAllItemsRecursive().OfType<IWFDProject>().FirstOrDefault();
        }

        /// <summary>
        /// Returns silently when the project explorer plugin or its GUI is not found; otherwise
        /// redraws the project tree view.
        /// </summary>
        [InvokeRequired]
        private void RefreshTreeView()
        {
            var ptvp = Gui.Application.Plugins.OfType<ProjectExplorerPlugin>().FirstOrDefault();
            if (ptvp == null) return;

            var projectExplorer = gui.GetPluginGui(ptvp) as ProjectExplorerPluginGui;
            if (projectExplorer == null) return;

            projectExplorer.ProjectExplorer.ProjectTreeView.TreeView.Refresh();
        }
        /// <summary>
        /// Every completed activity refreshes the tree; only IWFDModel activities go on to update
        /// the views of their output coverages.
        /// </summary>
        private void ActivityRunnerActivityCompleted(object sender, ActivityEventArgs e)
        {
            RefreshTreeView();

            var wfdModel = e.Activity as IWFDModel;
            if (wfdModel == null) return;

            var coverages = wfdModel.OutputCoverages;

            // Both queries are lazy and run in the loops below; they match views whose coverage,
            // or whose data cast to ICoverage, is one of the model's output coverages.
            var impactedCoverageViews =
                gui.DocumentViews.AllViews.OfType<CoverageView>().Where(cv => coverages.Contains(cv.Coverage));

            var impactedNetworkCoverageViews =
               gui.DocumentViews.AllViews.OfType<WFDNetworkCoverageView>().Where(cv => coverages.Contains((ICoverage)cv.Data));

            foreach (var coverageView in impactedCoverageViews)
            {
                CoverageThemeBuilder.ApplyThemeToCoverageView(coverageView);

                // After the theme is reapplied, only the first child map view of the coverage view
                // is rendered again.
                var childMapView = coverageView.ChildViews.OfType<MapView>().FirstOrDefault();
                if (childMapView != null)
                {
                    childMapView.Map.Render();
                }
            }

            foreach (var wfdNetworkCoverageView in impactedNetworkCoverageViews)
            {
                wfdNetworkCoverageView.RefreshData();
            }
        }
        /// <summary>
        /// An IWFDModel removed from the root folder is disposed here; other items and other
        /// actions are ignored.
        /// </summary>
        private void RootFolderCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (e.Action == NotifyCollectionChangeAction.Remove)
            {
                var wfdModel = e.Item as IWFDModel;
                if (wfdModel != null)
                {
                    wfdModel.Dispose();
                }
            }
        }

        private void RootFolderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // OutputOutOfSync refreshes the tree only while no activity runs, because changes
            // during a run are covered by the refresh in ActivityRunnerActivityCompleted; renaming
            // a MetricCollection always refreshes it.
            if ((e.PropertyName == "OutputOutOfSync" && !gui.Application.IsActivityRunning()) ||
                (sender is MetricCollection && e.PropertyName == "Name"))
            {
                RefreshTreeView();
            }
        }

        /// <summary>
        /// Runs before a view is added and acts on adds only. A map view is zoomed to extents only
        /// when it shows the WFD project's default map, and it returns early in either case. Other
        /// views fall through both later checks, so a coverage view of water flow data gets both
        /// the theme and the layers icon.
        /// </summary>
        private void DocumentViewsCollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            if (e.Action != NotifyCollectionChangeAction.Add)
                return;

            var mapView = e.Item as MapView;
            if (mapView != null)
            {
                var project = GetWfdProject() as WFDProject;
                if (project != null && project.DefaultMap == mapView.Data)
                {
                    mapView.Map.ZoomToExtents();
                }
                return;
            }

            var coverageView = e.Item as CoverageView;
            if (coverageView != null)
            {
                if (coverageView.Coverage is WaterFlowCoverage)
                {
                    CoverageThemeBuilder.ApplyThemeToCoverageView(coverageView);
                }
            }

            var view = e.Item as IView;
            if (view != null)
            {
                if (view.Data is WaterFlowCoverage || view.Data is WFDNetworkCoverage)
                {
                    view.Image = Resources.layers;
                }
            }
        }

        /// <summary>
        /// Runs after the collection has changed, for any action. An IWFDProjectView gets the
        /// project when added and loses it when removed.
        /// </summary>
        private void DocumentViewsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            var wfdView = e.Item as IWFDProjectView;
            if (wfdView != null)
            {
                if (e.Action == NotifyCollectionChangeAction.Add)
                    wfdView.WFDProject = GetWfdProject();
                if (e.Action == NotifyCollectionChangeAction.Remove)
                    wfdView.WFDProject = null;
            }
            
            // Column fitting for function and coverage views has no action check, so it runs on
            // every change involving such a view; the first-word flag is cleared before fitting.
            var functionView = e.Item as FunctionView;
            if (functionView != null)
            {
                ((TableView)functionView.TableView).BestFitColumnsShouldUseOnlyFirstWordOfHeader = false;
                functionView.TableView.BestFitColumns();
            }
            var coverageView = e.Item as CoverageView;
            if (coverageView != null)
            {
                ((TableView)coverageView.TableView).BestFitColumnsShouldUseOnlyFirstWordOfHeader = false;
                coverageView.TableView.BestFitColumns();
            }
        }

        /// <summary>
        /// Holds the GUI last assigned through Gui, including null.
        /// </summary>
        public static IGui StaticGui { get; set; }

    }
}
