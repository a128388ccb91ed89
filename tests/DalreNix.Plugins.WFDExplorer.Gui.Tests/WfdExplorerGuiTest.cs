/*
 * Drives the WFD explorer's Windows Forms user interface in the test process. Most tests start an
 * application and its GUI, add a WFD project through the command handler, and then act on views,
 * context menus, map tools and dialogs as a user would, checking the project data that results.
 * Private fields of controls are reached by reflection through GetField, and protected mouse and
 * key handlers are invoked directly, so no real input is needed. Modal dialogs are answered by a
 * timer that inspects the open forms on each tick. Helpers add a project and a case, click buttons
 * by their text and walk every nested control.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalreNix.Core;
using DalreNix.Gui;
using DalreNix.Gui.Forms.CompositeModelDesigner;
using DalreNix.Gui.Forms.PluginDialog;
using DalreNix.Plugins.CommonTools.Gui;
using DalreNix.Plugins.SharpMapGis.Gui;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Forms;
using DalreNix.Plugins.WFDExplorer.Forms.CaseWizard;
using DalreNix.Plugins.WFDExplorer.Forms.MeasureCosts;
using DalreNix.Plugins.WFDExplorer.Forms.Tools;
using DalreNix.Plugins.WFDExplorer.Exporters;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Services;
using DalreNix.Plugins.WFDExplorer.Tests;
using DalreNix.Plugins.WFDExplorer.NodePresenters;
using DalreNix.Plugins.ProjectExplorer;
using DalreNix.Plugins.CommonTools.Gui.Forms.Functions;
using ObraZo.Functions;
using ObraZo.Shell.Core;
using GeoAPI.Geometries;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;
using SharpMap;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;
using DalreNix.Plugins.WFDExplorer.Importers;
using ObraZo.Controls.Swf.Table;
using Xunit;
using OverviewView = DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.NetworkTreeViewItemView;

namespace DalreNix.Plugins.WFDExplorer.Gui.Tests
{
    public class WfdExplorerGuiTest
    {
        [Fact]
        public void CaseWizardMakesACaseOfTheYearAndSubstanceChosen()
        {
            var project = new WFDProject();
            // Show is not modal, so the test can fill and click the wizard's pages directly while
            // it is open.
            using (var wizard = new MainWizardDialog(project))
            {
                wizard.Show();
                // Next moves to the basic page, whose year box and substance list are private
                // fields.
                Click(wizard, "Next >");
                var basicPage = (CaseCreationBasicPage) GetField(wizard, "basicPage");
                ((TextBox) GetField(basicPage, "textBoxYears")).Text = "2015";
                var substances = (CheckedListBox) GetField(basicPage, "checkedListBoxSubstances");
                substances.SetItemChecked(0, true);

                // The wizard's Data is read only after CanDoNext has accepted the year and the
                // checked substance.
                Assert.True(basicPage.CanDoNext());
                var wfdCase = ((IList<WFDCase>) wizard.Data).Single();
                Assert.Equal(2015, wfdCase.Year);
                // The case holds substance names, and the first list item's name must be among
                // them.
                Assert.Contains(((global::WFDExplorer.EcologyKnowledgeBase.ISubstance) substances.Items[0]).Name, wfdCase.Substances);
            }
        }

        [Fact]
        public void ExportDialogSetsUpTheExporterToWriteTheFilesChosenIntoTheFolder()
        {
            using (var files = new TestNetwork())
            using (var dialog = new ExportDialog())
            {
                var project = new WFDProject();
                // ImportInto loads the test network into the project, so there are units and links
                // to export.
                files.ImportInto(project);
                var exporter = new WFDNetworkFileExporter();
                dialog.Folder = System.IO.Path.Combine(files.Directory, "export");
                dialog.ExportFlags = WFDExportFlag.Nothing;
                // With no export flags nothing is chosen, so validation fails.
                Assert.False(dialog.ValidateChoice());

                dialog.ExportFlags = WFDExportFlag.Swus | WFDExportFlag.Links;
                Assert.True(dialog.ValidateChoice());
                // Configure hands the chosen folder and flags to the exporter. Export still
                // succeeds when given null as its path and writes into that folder.
                dialog.Configure(exporter);
                Assert.True(exporter.Export(project.WFDNetwork, null));
                // Only the two chosen kinds produce files; the names are sorted so the check does
                // not depend on write order.
                Assert.Equal(new[] { "Links.csv", "Swu.csv" }, System.IO.Directory.GetFiles(dialog.Folder).Select(System.IO.Path.GetFileName).OrderBy(n => n));
            }
        }

        [Fact]
        public void NetworkOpensInTheSchematicEditorWhoseToolsAddUnitsAndLinkThem()
        {
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                // Run brings up the main window, plugins and views the test works with.
                gui.Run();
                var project = AddWfdProject(gui);

                // OpenView returns true when a view was opened; for a network that view must be
                // the schematic editor, now active.
                Assert.True(gui.CommandHandler.OpenView(project.WFDNetwork));
                var editor = (SchematicNetworkEditor) gui.DocumentViews.ActiveView;
                Assert.Same(project.WFDNetwork, editor.Data);
                Assert.Single(editor.MapControl.Tools.OfType<GenerateNodesMapTool>());

                var tool = editor.MapControl.Tools.OfType<SchematicNetworkEditorMapTool>().Single();
                editor.MapControl.ActivateTool(tool.NewSurfaceWaterUnitTool);
                // Each AddFeature adds a surface water unit at its coordinate, named in sequence:
                // Node1, then Node2.
                tool.NewSurfaceWaterUnitTool.AddFeature(new Coordinate(0, 0));
                tool.NewSurfaceWaterUnitTool.AddFeature(new Coordinate(100, 0));
                Assert.Equal(new[] { "Node1", "Node2" }, project.WFDNetwork.SurfaceWaterUnits.Select(u => u.Name));

                // a link drawn from the first unit to the second is connected to both
                editor.MapControl.ActivateTool(tool.NewArrowLineTool);
                // Two left mouse downs at the units' positions give the line's start and end, and
                // EndLine turns the line into a link.
                tool.NewArrowLineTool.OnMouseDown(new Coordinate(0, 0), new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                tool.NewArrowLineTool.OnMouseDown(new Coordinate(100, 0), new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                tool.NewArrowLineTool.EndLine();
                var link = project.WFDNetwork.WFDLinks.Single();
                Assert.Equal("Link1", link.Name);
                Assert.Equal(new[] { "Node1", "Node2" }, new[] { link.Source.Name, link.Target.Name });
                gui.MainWindow.Close();
            }
        }

        [Fact]
        public void UnitSelectedInTheSchematicEditorIsTheGuiSelectionAndOpensInItsEditor()
        {
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var project = AddWfdProject(gui);
                gui.CommandHandler.OpenView(project.WFDNetwork);
                var editor = (SchematicNetworkEditor) gui.DocumentViews.ActiveView;
                var tool = editor.MapControl.Tools.OfType<SchematicNetworkEditorMapTool>().Single();
                editor.MapControl.ActivateTool(tool.NewSurfaceWaterUnitTool);
                tool.NewSurfaceWaterUnitTool.AddFeature(new Coordinate(0, 0));
                tool.NewSurfaceWaterUnitTool.AddFeature(new Coordinate(100, 0));
                var unit = project.WFDNetwork.SurfaceWaterUnits.Last();

                var selectTool = editor.MapControl.SelectTool;
                editor.MapControl.ActivateTool(selectTool);
                // A click with the select tool at the second unit's position must make that unit
                // the GUI selection.
                selectTool.OnMouseDown(new Coordinate(100, 0), new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Assert.Same(unit, gui.Selection);

                // OnMouseDoubleClick is protected on Control, so it is found with non-public flags
                // and invoked on the map control. The double click must open the selected unit in
                // a node editor.
                var doubleClick = typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic);
                doubleClick.Invoke(editor.MapControl, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) });
                Assert.Same(unit, ((WFDNodeEditorView) gui.DocumentViews.ActiveView).Data);
                gui.MainWindow.Close();
            }
        }

        [Fact]
        public void ValidationMenuOfTheNetworkReportsAUnitWithoutVolume()
        {
            using (var files = new TestNetwork())
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var project = AddWfdProject(gui);
                files.ImportInto(project);
                // The first unit, which the assertion knows as S1, gets volume 0 so that
                // validation has something to report.
                project.WFDNetwork.SurfaceWaterUnits.First().Volume = 0;

                // the network's node in the project tree holds its data item
                var treeView = gui.Plugins.OfType<ProjectExplorerGuiPlugin>().Single().ProjectTreeView;
                // The tree node's tag is the data item that wraps the network, not the network
                // itself, so that item is found among the project's items by its value.
                var networkNode = treeView.TreeView.GetNodeByTag(project.GetAllItemsRecursive().OfType<IDataItem>().Single(d => d.Value == project.WFDNetwork), false);
                var menu = treeView.CreateContextMenu(networkNode);
                // The errors are checked right after PerformClick, so the validation must report
                // them before the click returns.
                menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Validate network for Substances").PerformClick();

                Assert.Contains(files.Errors, e => e.Contains("'S1'"));
                gui.MainWindow.Close();
            }
        }

        [Fact]
        public void RunAllModelsOfTheCasesFolderRunsTheCaseInTheBackground()
        {
            using (var files = new TestNetwork())
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var project = AddWfdProject(gui);
                project.WorkingDirectory = files.Directory;
                files.ImportInto(project);
                var wfdCase = AddCase(project);
                var completed = new List<IActivity>();
                // The run happens in the background, so completed activities are gathered from the
                // runner's event and waited on below.
                application.ActivityRunner.ActivityCompleted += (s, e) => completed.Add(e.Activity);

                var treeView = gui.Plugins.OfType<ProjectExplorerGuiPlugin>().Single().ProjectTreeView;
                var casesNode = treeView.TreeView.GetNodeByTag(project.CaseFolder, false);
                var menu = treeView.CreateContextMenu(casesNode);
                menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Run all models").PerformClick();

                var started = DateTime.Now;
                // Polls for up to two minutes. DoEvents pumps Windows messages so the GUI thread
                // keeps handling what the run posts to it, and the 20 ms sleep avoids a busy loop.
                while (!completed.Contains(wfdCase) && DateTime.Now - started < TimeSpan.FromMinutes(2))
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                // If the wait ran out, the status check fails here; otherwise the case must be
                // Done, with no errors and the runner idle.
                Assert.Equal(ActivityStatus.Done, wfdCase.Status);
                Assert.Empty(files.Errors);
                Assert.False(application.ActivityRunner.IsRunning);
                gui.MainWindow.Close();
            }
        }

        [Fact]
        public void OpenOfACaseInTheProjectTreeOffersItsCaseViewAndTheModelDesigner()
        {
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var wfdCase = AddCase(AddWfdProject(gui));
                var treeView = gui.Plugins.OfType<ProjectExplorerGuiPlugin>().Single().ProjectTreeView;
                // The Open entry of the case's context menu has one sub item per view that can
                // show a case.
                var open = treeView.CreateContextMenu(treeView.TreeView.GetNodeByTag(wfdCase, false)).Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Open");
                Assert.Equal(new[] { "Case view", "Model Designer" }, open.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));

                // The second sub item opens the case in the model designer.
                open.DropDownItems[1].PerformClick();
                Assert.Same(wfdCase, ((CompositeModelDesigner) gui.DocumentViews.ActiveView).Data);
                // the default (a double click) stays the case view
                Assert.True(gui.CommandHandler.OpenView(wfdCase));
                Assert.IsType<CaseView>(gui.DocumentViews.ActiveView);
                gui.MainWindow.Close();
            }
        }

        [Fact]
        public void GuiPluginsDisabledInTheSettingsEnabledDisabledAndEnabledInThePluginsDialogShowEachToolWindowOnceAndOpenTheirViews()
        {
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                // The disabled plugin list is kept and restored in finally, so later tests see the
                // setting unchanged.
                var disabled = application.UserSettings["disabledPlugins"];
                // Both GUI plugins start disabled, so no view can open a map yet.
                application.UserSettings["disabledPlugins"] = new StringCollection { "GIS (UI)", "CommonToolsGuiPlugin" };
                try
                {
                    gui.Run();
                    Assert.False(gui.CommandHandler.OpenView(new Map()));
                    using (var dialog = new PluginDialog(gui))
                    {
                        dialog.Show();
                        // Status controls of the two plugins only; the single button on each
                        // toggles the plugin on and off.
                        foreach (var control in AllControls(dialog).OfType<PluginStatusControl>().Where(c => c.GuiPlugin is SharpMapGisGuiPlugin || c.GuiPlugin is CommonToolsGuiPlugin))
                        {
                            var button = control.Controls.OfType<Button>().Single();
                            // Three clicks: enable, disable, enable again. After the second click
                            // the plugin must be inactive, with two tool windows fewer than after
                            // the first.
                            button.PerformClick();
                            var toolWindowCount = gui.ToolWindowViews.Count;
                            button.PerformClick();
                            Assert.False(control.Plugin.IsActive);
                            Assert.Equal(toolWindowCount - 2, gui.ToolWindowViews.Count);
                            button.PerformClick();
                        }
                    }
                    // After all the toggling, each tool window of the two plugins must be present
                    // exactly once, not doubled by enabling twice.
                    Assert.All(new[] { "Map Contents", "Operations", "Chart", "Time Navigator" }, name => Assert.Single(gui.ToolWindowViews, v => v.Text == name));
                    // With the GIS plugin active, a map opens in a map view.
                    Assert.True(gui.CommandHandler.OpenView(new Map()));
                    Assert.IsType<MapView>(gui.DocumentViews.ActiveView);
                }
                finally
                {
                    application.UserSettings["disabledPlugins"] = disabled;
                }
                gui.MainWindow.Close();
            }
        }

        private static WFDCase AddCase(WFDProject project)
        {
            // Years uses an indexer initializer to set the first year. The periods are a list of
            // years built from the project's period definitions.
            var options = new CaseBuildOptions
                              {
                                  Name = "Reference",
                                  CaseType = CaseType.Substances,
                                  Years = { [0] = 2015 },
                                  CasePeriods = PeriodFactory.YearPeriodList(project.PeriodDefinitionSet.PeriodDefinitions)
                              };
            // The substance named P among the knowledge base's control variables; First throws if
            // there is none.
            options.Substances.Add(project.KnowledgeBaseModel.SupportedControlVariables.OfType<global::WFDExplorer.EcologyKnowledgeBase.ISubstance>().First(s => s.Name == "P"));
            var wfdCase = new CaseFactory().CreateCase(options, project);
            // The case goes into the cases folder, where the project tree shows it.
            project.CaseFolder.Add(wfdCase);
            return wfdCase;
        }

        [Fact]
        public void TimeSeriesCsvWizardOfTheWrappedImporterImportsIntoAFolderOfTheWfdProject()
        {
            // A temporary CSV with a header and two daily rows, deleted at the end.
            var csv = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllLines(csv, new[] { "time,flow", "2020-01-01 00:00,1.5", "2020-01-02 00:00,2.5" });
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            using (var user = new System.Windows.Forms.Timer { Interval = 50 })
            {
                gui.Run();
                var project = AddWfdProject(gui);
                gui.Selection = project.CaseFolder;

                // the user picks the time series importer, then goes through its wizard
                user.Tick += (s, e) =>
                    {
                        // The last open modal form is taken as the dialog the user faces.
                        var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                        var list = dialog != null ? AllControls(dialog).OfType<ListBox>().FirstOrDefault() : null;
                        var wizard = dialog as TimeSeriesCsvImportWizard;
                        // A modal form with a list box is treated as the importer choice, and the
                        // CSV importer is picked by its display text.
                        if (list != null)
                        {
                            list.SelectedIndex = list.Items.IndexOf("Time Series (*.csv)");
                            Click(dialog, "OK");
                        }
                        else if (wizard != null)
                        {
                            wizard.FilePath = csv;
                            var finish = AllControls(wizard).OfType<Button>().Single(b => b.Text == "Finish");
                            // On each tick the wizard gets the file path and moves on with Next
                            // until Finish is enabled, then finishes.
                            Click(wizard, finish.Enabled ? "Finish" : "Next >");
                        }
                        else if (dialog != null)
                        {
                            // Any other modal dialog is closed so the import cannot wait forever.
                            dialog.Close();
                        }
                    };
                user.Start();
                // This call returns only once its dialogs are gone; the timer is stopped
                // afterwards.
                new GuiImportExportHandler(gui).ImportToSelection();
                user.Stop();

                // The cases folder was the selection, so the import is expected to make a single
                // folder there whose single data item is the series.
                var series = (ITimeSeries) project.CaseFolder.Items.OfType<Folder>().Single().DataItems.Single().Value;
                Assert.Equal(new[] { new DateTime(2020, 1, 1), new DateTime(2020, 1, 2) }, series.Time.Values);
                Assert.Equal(new[] { 1.5, 2.5 }, series.Components[0].Values.Cast<double>());
                gui.MainWindow.Close();
            }
            System.IO.File.Delete(csv);
        }

        [Fact]
        public void MetricCollectionAndMeasureAddedInTheNewRowsOfTheirViewsAreUsedByACaseRun()
        {
            using (var files = new TestNetwork())
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var project = AddWfdProject(gui);
                project.WorkingDirectory = files.Directory;
                files.ImportInto(project);

                Assert.True(gui.CommandHandler.OpenView(project.MetricCollections));
                var collections = (TableView) GetField(gui.DocumentViews.ActiveView, "metricCollectionsTableView");
                // The click in the new-row line must add a collection, which is then named through
                // the row's first cell.
                ClickNewRowLine(collections);
                collections.SetCellText(0, 0, "Targets");
                var metrics = project.MetricCollections.Single();
                Assert.Equal("Targets", metrics.Name);
                // files.Write writes a semicolon-separated file into the test directory. Its rows
                // give P at S1 two classes, the second with no upper bound.
                MetricImporter.ImportMetrics(files.Write("metrics.csv", "NodeId;Variable;Class;Lower;Upper", "S1;P;1;0;0.05", "S1;P;2;0.05;"),
                                             project.WFDNetwork, project.KnowledgeBaseModel.SupportedControlVariables, metrics);

                Assert.True(gui.CommandHandler.OpenView(project.MeasureDefinitionsTreeViewItem));
                var view = gui.DocumentViews.ActiveView;
                var measures = (TableView) GetField(GetField(view, "measureTableControl"), "tableView1");
                ClickNewRowLine(measures);
                // Text in column 2 of the new row picks the measure type, which creates a point
                // source measure.
                measures.SetCellText(0, 2, "Point source measure");
                var measure = (PointSourceMeasureDefinition) project.MeasureDefinitions.Single();
                var plant = project.WFDNetwork.SurfaceWaterUnits.First().PointSources.Single();
                // The measure targets the only point source of the first unit, with that source's
                // emission type.
                measure.SourceEmissionType = plant.SourceEmissionType;
                measure.SelectedObjects.Add(plant);
                // a rule in the new-row line of the measure's rule table, on the first substance (P)
                var rules = (TableView) GetField(GetField(view, "sourceMeasureDefinitionControl"), "tableView1");
                ClickNewRowLine(rules);
                // 80 typed in the second column of the rule's new-row line must give one rule with
                // the value 80.
                rules.SetCellText(0, 1, "80");
                Assert.Equal(1, rules.RowCount);
                Assert.Equal(80f, measure.Rules.Single().Value);

                var plan = new MeasureCollection(new IMeasureDefinition[] { measure }) { Name = "Plan" };
                project.MeasureDefinitions.Add(plan);
                // The case is built in code with the metric collection; the measure collection is
                // added before Initialize and Execute run it in this thread.
                var options = new CaseBuildOptions { CaseType = CaseType.Substances, Years = { [0] = 2015 }, MetricCollectionList = { metrics },
                                                     CasePeriods = PeriodFactory.YearPeriodList(project.PeriodDefinitionSet.PeriodDefinitions) };
                options.Substances.Add(project.KnowledgeBaseModel.SupportedControlVariables.OfType<global::WFDExplorer.EcologyKnowledgeBase.ISubstance>().First(s => s.Name == "P"));
                var wfdCase = new CaseFactory().CreateCase(options, project);
                wfdCase.AddMeasureCollection(plan);
                wfdCase.Initialize();
                wfdCase.Execute();

                Assert.Equal(ActivityStatus.Done, wfdCase.Status);
                var phosphorusClass = wfdCase.Models.OfType<MetricModel>().Single().OutputCoverages.Cast<DataObjects.Models.Output.WFDNetworkCoverage>().Single(c => c.WFDVariable.Name == "P");
                // The class of P computed for the first unit must lie between 1 and 2, the classes
                // the imported metrics define.
                Assert.InRange((double) phosphorusClass[project.WFDNetwork.SurfaceWaterUnits.First()], 1, 2);
                // The message joins the errors so that a failure shows them.
                Assert.True(files.Errors.Length == 0, string.Join("\n", files.Errors));
                gui.MainWindow.Close();
            }
        }

        [Fact]
        public void MetricsViewShowsTheClassesOfTheImportedMetrics()
        {
            using (var files = new TestNetwork())
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var project = AddWfdProject(gui);
                files.ImportInto(project);
                var metrics = new MetricCollection { Name = "Targets" };
                project.MetricCollections.Add(metrics);
                MetricImporter.ImportMetrics(files.Write("metrics.csv", "NodeId;Variable;Class;Lower;Upper", "S1;P;1;0;0.05", "S1;P;2;0.05;"),
                                             project.WFDNetwork, project.KnowledgeBaseModel.SupportedControlVariables, metrics);

                Assert.True(gui.CommandHandler.OpenView(project.MetricCollections));
                // Two metrics were imported, so the metrics table must show two rows.
                Assert.Equal(2, ((TableView) GetField(gui.DocumentViews.ActiveView, "metricsTableView")).RowCount);
                gui.MainWindow.Close();
            }
        }

        [Fact]
        public void DeleteKeyOnACellOfTheSourceEmissionTypesTableDeletesItsType()
        {
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var project = AddWfdProject(gui);
                Assert.True(gui.CommandHandler.OpenView(project.SourceEmissionTypes));
                var grid = (DataGridView) GetField(GetField(gui.DocumentViews.ActiveView, "sourceEmissionTypesTableView"), "dataGridView");
                // The current cell is in the second column of the last row, the row the assertions
                // below take to be the type named Other.
                grid.CurrentCell = grid[1, grid.RowCount - 1];
                // OnKeyDown is protected and is invoked with Delete, which must remove the current
                // row's type and leave six.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new KeyEventArgs(Keys.Delete) });

                Assert.Equal(6, project.SourceEmissionTypes.Count);
                Assert.DoesNotContain(project.SourceEmissionTypes, t => t.Name == "Other");
                gui.MainWindow.Close();
            }
        }

        [Fact]
        public void AMeasureAddedKeepsTheSelectionOfTheProjectTree()
        {
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var project = AddWfdProject(gui);
                var treeView = gui.Plugins.OfType<ProjectExplorerGuiPlugin>().Single().ProjectTreeView.TreeView;
                // The Measures folder is expanded so that its first child node exists; selecting
                // that node sets the GUI selection.
                var folderNode = (TreeNode) treeView.GetNodeByTag(project.GetAllItemsRecursive().OfType<Folder>().Single(f => f.Name == "Measures"), false);
                folderNode.Expand();
                treeView.SelectedNode = (ITreeNode) folderNode.Nodes[0];
                var selection = gui.Selection;

                // the tree follows the change, its nodes of the measures made anew
                project.MeasureDefinitions.Add(new PointSourceMeasureDefinition { Name = "Dephosphatation" });
                // The refresh rebuilds the measure nodes after the add, and the same selection
                // object must survive it.
                treeView.Refresh();

                Assert.Same(selection, gui.Selection);
                gui.MainWindow.Close();
            }
        }

        [Fact]
        public void DisposedMeasureCollectionControlNoLongerFollowsItsLists()
        {
            var definitions = new ObraZo.Utils.Collections.Generic.EventedList<IMeasureDefinition>();
            var plan = new MeasureCollection { Name = "Plan" };
            // The control follows both lists; after Dispose it must stop following them.
            var control = new Forms.Measures.MeasureCollectionControl { DefinedDefinitions = definitions, MeasureCollection = plan };
            var table = GetField(control, "measureTableControlTotal");
            control.Dispose();

            definitions.Add(new PointSourceMeasureDefinition { Name = "Dephosphatation" });
            plan.Definitions.Add(definitions[0]);
            // Rows that stay null after the two adds show that the inner table did not rebuild on
            // events raised after Dispose.
            Assert.Null(GetField(table, "measureRows"));
        }

        [Fact]
        public void CalculationMethodChosenInTheNodeEditorIsStoredInTheUnit()
        {
            using (var files = new TestNetwork())
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var project = AddWfdProject(gui);
                files.ImportInto(project);
                var unit = project.WFDNetwork.SurfaceWaterUnits.First();
                Assert.True(gui.CommandHandler.OpenView(unit));

                var editor = (WFDNodeEditorView) gui.DocumentViews.ActiveView;
                // the method chosen is pushed to the unit, not lost to a rebuild of the editor
                ((ComboBox) GetField(editor, "comboBoxCalculationMethod")).SelectedIndex = 1;
                Assert.Equal(EcologyCalculationMethod.Ecotopes, unit.EcologyCalculationMethod);
                gui.MainWindow.Close();
            }
        }

        [Fact]
        public void LinkEditorShowsTheSourceAndTargetNodesOfItsLink()
        {
            using (var files = new TestNetwork())
            using (var application = new DalreNixApplication())
            using (var gui = new DalreNixGui(application))
            {
                gui.Run();
                var project = AddWfdProject(gui);
                files.ImportInto(project);
                Assert.True(gui.CommandHandler.OpenView(project.WFDNetwork.WFDLinks.Last()));

                var editor = (WFDLinkView) gui.DocumentViews.ActiveView;
                // The labels are read anew on each call, so the second check sees what the editor
                // shows after the selection changes.
                Func<string[]> nodes = () => new[] { ((Label) GetField(editor, "sourceLabel")).Text, ((Label) GetField(editor, "targetLabel")).Text };
                Assert.Equal(new[] { "S1", "S2" }, nodes());
                // the editor follows another link selected
                gui.Selection = project.WFDNetwork.WFDLinks.First();
                // The first link runs from B1 to S1, while the last, checked above, runs from S1
                // to S2.
                Assert.Equal(new[] { "B1", "S1" }, nodes());
                gui.MainWindow.Close();
            }
        }

        private static WFDProject AddWfdProject(DalreNixGui gui)
        {
            var folder = gui.Application.Project.RootFolder;
            // Adds the project the way the new-item command does, from the data item info whose
            // value type is WFDProject.
            gui.CommandHandler.AddNewItem(folder, gui.Application.DataItemInfos.Single(i => i.ValueType == typeof(WFDProject)));
            return folder.Items.OfType<WFDProject>().Single();
        }

        /// <summary>
        /// Clicks the new-row line below the rows of the table.
        /// </summary>
        private static void ClickNewRowLine(TableView table)
        {
            var grid = (DataGridView) GetField(table, "dataGridView");
            // The top edge of the new-row line is the bottom of the last row, or the bottom of the
            // column headers when the grid has no rows.
            var top = grid.RowCount > 0 ? grid.GetRowDisplayRectangle(grid.RowCount - 1, false).Bottom : grid.ColumnHeadersHeight;
            // The click lands 5 pixels right of the left edge and 5 below that top edge, inside
            // the new-row line.
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, top + 5, 0) });
        }

        private static void Click(Control parent, string text)
        {
            // Single throws when no button, or more than one, carries the text.
            AllControls(parent).OfType<Button>().Single(b => b.Text == text).PerformClick();
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            // Depth first: each control, then all of its descendants, at any depth.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));
        }

        [Fact]
        public void EmissionsOverviewShowsTheEmissionsWhetherTheProjectComesBeforeOrAfterItsData()
        {
            using (var files = new TestNetwork())
            using (var opened = new OverviewView())
            using (var reused = new OverviewView())
            {
                var project = new WFDProject();
                files.ImportInto(project);
                // The tree item shows the network's point sources.
                var item = new WFDNetworkTreeViewItem { Network = (WFDNetwork) project.WFDNetwork, WFDNetworkTreeViewItemType = WFDNetworkTreeViewItemType.PointSources };
                // as the view is opened: data first, then the project
                opened.Data = item;
                opened.WFDProject = project;
                // The second view gets the project before the data, and both orders must fill the
                // table with the two point sources.
                reused.WFDProject = project;
                reused.Data = item;

                Assert.Equal(2, ((TableView) GetField(opened, "tableView")).RowCount);
                Assert.Equal(2, ((TableView) GetField(reused, "tableView")).RowCount);
            }
        }

        [Fact]
        public void RateTypedWithADecimalCommaIsStoredAsThatPercentage()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // The nl-NL culture uses a comma as decimal separator, so "4,5" parses as 4.5.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
            try
            {
                var project = new WFDProject();
                using (var view = new MeasureCostReportView { Data = project.MeasureCostReport })
                {
                    ((TextBox) GetField(view, "textBoxRate")).Text = "4,5";
                    // The private Validated handler is called directly, with a null sender.
                    typeof(MeasureCostReportView).GetMethod("TextBoxRateValidated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { null, EventArgs.Empty });
                    // 4.5 percent is stored as a fraction, 4.5 / 100 = 0.045, compared to five
                    // decimals.
                    Assert.Equal(0.045, project.MeasureCostReport.Rate, 5);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        private static object GetField(object instance, string name)
        {
            // Looks only at non-public instance fields declared on the runtime type. GetField
            // returns null for a wrong name, so GetValue then throws NullReferenceException.
            return instance.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(instance);
        }
    }
}
