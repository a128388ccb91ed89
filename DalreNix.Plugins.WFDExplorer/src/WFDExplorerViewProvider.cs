/*
 * Builds a fixed table that pairs data item types with view types and display names, and answers
 * the shell's view requests from it. CreateView finds a table entry by view type and creates the
 * view by reflection. It then sets the view's data (unwrapping IDataItem) and title, and makes
 * extra changes for some view types: overview titles, a project reference for the import dialog, a
 * coverage theme, and a node-generation map tool. GetCompatibleViewTypes goes the other way, from
 * data to at most one view type, and GetViewName reads the table's names. Gui must be set before
 * CreateView builds a NetworkImportView or SchematicNetworkEditor, or any CoverageView, because
 * those paths read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Controls;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis;
using DalreNix.Plugins.SharpMapGis.Forms.CoverageViews;
using DalreNix.Plugins.WFDExplorer.DataObjects;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Input;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Periods;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.DataObjects.Substances;
using DalreNix.Plugins.WFDExplorer.Exporters;
using DalreNix.Plugins.WFDExplorer.Forms;
using DalreNix.Plugins.WFDExplorer.Forms.EmissionsOnPlots;
using DalreNix.Plugins.WFDExplorer.Forms.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.Forms.Measures;
using DalreNix.Plugins.WFDExplorer.Forms.Metrics;
using DalreNix.Plugins.WFDExplorer.Forms.NetworkImport;
using DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView;
using DalreNix.Plugins.WFDExplorer.Forms.SourceEmissionTypes;
using DalreNix.Plugins.WFDExplorer.Forms.SubstancesAndProcesses;
using DalreNix.Plugins.WFDExplorer.Importers;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;

namespace DalreNix.Plugins.WFDExplorer
{
    /// <summary>
    /// ViewProvider is responsible for providing IView instances based on 'type' or 'name'. 
    /// </summary>
    public class WFDExplorerViewProvider : ViewProviderBase, IGuiViewProvider
    {
        /// <summary>
        /// Lookup table built once in the constructor. Every lookup takes the first matching entry,
        /// so entry order decides which entry wins when types repeat.
        /// </summary>
        private readonly List<ViewBuildInfo> viewBuildInformation;

        public WFDExplorerViewProvider()
        {
            // MeasuresTreeViewItem appears twice as ItemType, with MeasureListView first.
            // WFDNodeEditorView appears twice as ViewType, for SurfaceWaterUnit and DrainageBasin,
            // with the same name, so a lookup by view type gives the same title whichever entry is
            // found.
            var viewBuildInfo = new List<ViewBuildInfo>
                                {
                                    new ViewBuildInfo
                                    {
                                        ItemType = typeof(WFDLink),
                                        ViewType = typeof(WFDLinkView),
                                        Name = Resources.WFDExplorerViewProvider_GetViewName_Link_editor,
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType = typeof(AreaDivisionList),
                                        ViewType = typeof(AreaDivisionListView),
                                        Name = Resources.Emissions_on_plots
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType = typeof(SourceEmissionTypeList),
                                        ViewType = typeof(SourceEmissionTypeListView),
                                        Name = Resources.Source_emission_types
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType = typeof(DataObjects.Ecology.Ecotopes.EcotopeList),
                                        ViewType = typeof(Forms.Ecotopes.EcotopeListView),
                                        Name = Resources.Ecotopes
                                    },
                                    new ViewBuildInfo
                                    {
                                    ItemType=typeof(DalreNix.Plugins.WFDExplorer.DataObjects.Metrics.MetricCollectionList),
                                    ViewType=typeof(MetricCollectionListView),
                                    Name = Resources.Metric_collections
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType=typeof(MeasuresTreeViewItem),
                                        ViewType=typeof(MeasureListView),
                                        Name = Resources.Measures
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType=typeof(MeasureCostReport),
                                        ViewType=typeof(MeasureCostReportView),
                                        Name = "Measure costs view"
                                    },
                                  new ViewBuildInfo
                                    {
                                        ItemType=typeof(WFDNetworkCoverage),
                                        ViewType=typeof(WFDNetworkCoverageView),
                                        Name = "Map view"
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType=typeof(MeasuresTreeViewItem),
                                        ViewType=typeof(MeasureCollectionListView),
                                        Name = Resources.Measure_collections
                                    },
                                    
                                    new ViewBuildInfo
                                    {
                                        ItemType=typeof(WFDCase),
                                        ViewType=typeof(CaseView),
                                        Name = "Case view"
                                    },
                                    new ViewBuildInfo 
                                    {
                                        ItemType = typeof(EcologyModelReport),  
                                        ViewType = typeof(EcologyModelReportView),
                                        Name="Report view"
                                    },
                                   new ViewBuildInfo 
                                    {
                                        ItemType = typeof(EcologicalNetworkFilter),                                   
                                        ViewType = typeof(EcologicalNetworkFilterMapView),
                                        Name="Control variable map view"
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType = typeof(SurfaceWaterUnit),
                                        ViewType = typeof(WFDNodeEditorView),
                                        Name = Resources.WFDExplorerViewProvider_GetViewName_Node_editor
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType = typeof(DrainageBasin),
                                        ViewType = typeof(WFDNodeEditorView),
                                        Name = Resources.WFDExplorerViewProvider_GetViewName_Node_editor
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType = typeof(SubstancesAndProcessesTreeViewItem),
                                        ViewType = typeof(SubstancesAndProcessesView),
                                        Name = Resources.Substances_and_processes
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType = typeof(WFDNetworkTreeViewItem),
                                        ViewType = typeof(NetworkTreeViewItemView),
                                        Name = "Overview"
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType = typeof(WFDNetwork),
                                        ViewType = typeof(SchematicNetworkEditor),
                                        Name = "Schematic network editor"
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType=typeof(WFDNetworkFileExporter),
                                        ViewType=typeof(ExportDialog),
                                        Name = "Export dialog"
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType = typeof(WFDNetworkFileImporter), 
                                        ViewType = typeof(NetworkImportView), 
                                        Name = "Import dialog"
                                    },
                                    new ViewBuildInfo
                                    {
                                        ItemType=typeof(PeriodDefinitionSet),
                                        ViewType=typeof(PeriodDefinitionListView),
                                        Name = "Periods"
                                    }
                                };
            
            // The field is readonly but the list is not; no shown code changes it after this
            // point.
            viewBuildInformation = viewBuildInfo;

        }

        /// <summary>
        /// Only view types listed in the table can be created; any other type ends in the exception
        /// below.
        /// </summary>
        public override IView CreateView(Type viewType, object data)
        {
            // Matches on view type, not on data type, so the data is not checked against the
            // entry's ItemType here.
            var viewBuildInfo = viewBuildInformation.FirstOrDefault(vbi => vbi.ViewType == viewType);

            IView view = null;
            if (viewBuildInfo != null)
            {
                // Needs a public parameterless constructor. A registered type that does not
                // implement IView gives null here and leads to the exception below.
                view = Activator.CreateInstance(viewBuildInfo.ViewType) as IView;

                if (view != null)
                {
                    // A data item is unwrapped, so the view receives the wrapped value; any other
                    // object is passed through unchanged.
                    view.Data = (data is IDataItem) ? ((IDataItem)data).Value : data;
                    view.Text = viewBuildInfo.Name;
                }
            }

            // Covers both an unregistered view type and a registered type that is not an IView.
            if (view == null)
            {
                // The message includes the view type for diagnosis.
                throw new ArgumentOutOfRangeException("viewType", "View type is not supported: " + viewType);
            }

            // Tests the raw data rather than the unwrapped value, so a tree item inside an
            // IDataItem keeps the table's title.
            var networkTreeViewItem = data as WFDNetworkTreeViewItem;
            if (networkTreeViewItem != null)
            {
                // The same NetworkTreeViewItemView serves several tree items, so the title is
                // replaced per item type. For example, Nodes gives the Nodes overview title
                // instead of "Overview", and a type not listed keeps "Overview".
                switch (networkTreeViewItem.WFDNetworkTreeViewItemType)
                {
                    case WFDNetworkTreeViewItemType.Nodes:
                        view.Text = Resources.Nodes_overview;
                        break;
                    case WFDNetworkTreeViewItemType.LinksAndFlows:
                        view.Text = Resources.Links_and_flows_overview;
                        break;
                    case WFDNetworkTreeViewItemType.PointSources:
                        view.Text = Resources.Point_source_emissions_overview;
                        break;
                    case WFDNetworkTreeViewItemType.DiffuseSources:
                        view.Text = Resources.Diffuse_source_emissions_overview;
                        break;
                    case WFDNetworkTreeViewItemType.EcologicalVariables:
                        view.Text = Resources.Ecological_variables_overview;
                        break;
                }
            }

            var networkImportView = view as NetworkImportView;
            if (networkImportView != null)
            {
                // Uses the first IWFDProject found anywhere under the project's root folder, or
                // null when there is none.
                networkImportView.WFDProject = Gui.Application.Project.RootFolder.GetAllItemsRecursive().OfType<IWFDProject>().FirstOrDefault();
            }

            // The theme is applied only when the view is a CoverageView and the selected model is
            // an IWFDModel. Other coverage views keep their default look.
            if (view is CoverageView && Gui.SelectedModel is IWFDModel)
            {
                CoverageThemeBuilder.ApplyThemeToCoverageView((CoverageView)view);
            }

            var networkEditor = view as SchematicNetworkEditor;
            if (networkEditor != null)
            {
                // Checks whether the editor already has this tool, so it is never added twice, for
                // example when the editor already carries one.
                var generateNodesTool = networkEditor.MapControl.Tools.OfType<GenerateNodesMapTool>().Any();
                if (!generateNodesTool)
                {
                    // The network is the unwrapped data cast to IWFDNetwork, and the cast throws
                    // if the data is anything else. SuspendDrawingAction lets the tool turn the
                    // editor's Suspended flag on and off while it works.
                    networkEditor.AddMapTool(new GenerateNodesMapTool
                    {
                        Network = (IWFDNetwork)((data is IDataItem) ? ((IDataItem)data).Value : data),
                        WFDProject = Gui.Application.Project.RootFolder.GetAllItemsRecursive().OfType<IWFDProject>().FirstOrDefault(),
                        SuspendDrawingAction = suspend => networkEditor.Suspended = suspend
                    });
                }
            }

            // Always non-null here, because a null view has already thrown.
            return view;
        }

        /// <summary>
        /// Returns at most one view type, or an empty array when nothing matches.
        /// </summary>
        public override Type[] GetCompatibleViewTypes(object data)
        {
            // Measure tree items need special handling: a plain lookup by item type would always
            // find MeasureListView first and could never reach MeasureCollectionListView.
            var item = data as MeasuresTreeViewItem;
            if (item != null)
            {
                // UseAsCollectionList false gives MeasureListView; true gives
                // MeasureCollectionListView.
                if (!item.UseAsCollectionList)
                {
                    return new[] { typeof(MeasureListView) };
                }
                else
                {
                    return new[] { typeof(MeasureCollectionListView) };
                }
            }

            // Unwraps IDataItem the same way CreateView does, so the lookup uses the wrapped
            // value's runtime type.
            var value = data is IDataItem ? ((IDataItem)data).Value : data;
            // Null data or a null wrapped value gives a null type. Every table entry sets
            // ItemType, so the lookup then finds nothing and an empty array is returned.
            var itemType = value == null ? null : value.GetType();

            // Exact runtime type comparison, so a subclass of a registered item type gets no view.
            var viewBuildInfo = viewBuildInformation.FirstOrDefault(vbi => vbi.ItemType == itemType);

            return viewBuildInfo == null ? new Type[0] : new[] { viewBuildInfo.ViewType };
        }

        /// <summary>
        /// Ignores data and returns only the table name, so the per-item overview titles set in
        /// CreateView are not given here; NetworkTreeViewItemView is always "Overview".
        /// </summary>
        public override string GetViewName(Type viewType, object data)
        {
            var viewBuildInfo = viewBuildInformation.FirstOrDefault(vbi => vbi.ViewType == viewType);
            if (viewBuildInfo != null)
                return viewBuildInfo.Name;

            // Unlike GetCompatibleViewTypes, an unknown view type here throws instead of giving an
            // empty result.
            throw new ArgumentOutOfRangeException("viewType", String.Format("View type was not found: {0}", viewType));
        }

        /// <summary>
        /// Determines whether the <paramref name="view"/> is for the <paramref name="data"/> type.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public override bool IsViewForData(IView view, object data)
        {
            // Only WFDProject data can match. The view matches when its exact runtime type is any
            // view type in the table, whatever item type the entry lists.
            if (data is WFDProject)
            {
                return viewBuildInformation.Any(vbi => vbi.ViewType == view.GetType());
            }

            // Any other data, including null, is never reported as belonging to a view.
            return false;
        }

        /// <summary>
        /// Shell access used by CreateView to reach the application project and the selected model.
        /// </summary>
        public IGui Gui { get; set; }
    }

    /// <summary>
    /// One table row that links a data type, the view that shows it, and the view's default title.
    /// </summary>
    public class ViewBuildInfo
    {
        /// <summary>
        /// Compared by exact type equality in CreateView, GetViewName and IsViewForData.
        /// </summary>
        public Type ViewType { get; set; }
        /// <summary>
        /// Compared against the unwrapped data's runtime type in GetCompatibleViewTypes.
        /// </summary>
        public Type ItemType { get; set; }
        /// <summary>
        /// Used as the view's Text and returned by GetViewName; some entries use resources and
        /// others use literal strings.
        /// </summary>
        public string Name { get; set; }
    }
}
