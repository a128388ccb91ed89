/*
 * Presents WFDProjectFolder nodes in the project tree: it sets their text and icon, supplies their
 * child nodes and builds context menus for case folders. Each member finds the project by scanning
 * the application's root folder for the first WFDProject. It then classifies the folder by
 * comparing it with that project's case folder, or with folders found by resource-string names.
 * The general data, project data and measures folders get extra DataItem wrappers around project
 * collections alongside their own items. Case creation runs a wizard and adds the new cases to the
 * clicked folder, either one by one or grouped in a new subfolder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Shell.Gui.Swf;
using ObraZo.Utils;
using ObraZo.Utils.Drawing;
using DalreNix.Plugins.CommonTools.Gui;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.Forms.CaseWizard;
using DalreNix.Plugins.WFDExplorer.Models;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;
using ObraZo.Shell.Core;
using DalreNix.Plugins.WFDExplorer.Services.Configuration;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class WFDProjectFolderNodePresenter : TreeViewNodePresenterBaseForPluginGui<WFDProjectFolder>
    {

        /// <summary>
        /// Used only to report invalid period dates when cases are about to be created.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(WFDProjectFolderNodePresenter));

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, WFDProjectFolder nodeData)
        {
            node.Text = nodeData.Name;
            // Default icon, which the folder checks below may replace.
            node.Image = Resources.folder_blue;

            // Null when GuiPlugin is unset or no WFDProject exists; the folder checks then return
            // false and the plain folder icon stays.
            var project = GetWfdProject();
            // overlay config item
            if (IsCasesFolder(nodeData, project))
            {
                node.Image = Resources.folder_blue.AddOverlayImage(Resources.cog_small, 6, 1);
            }
            // Tested after the cases check, so if both matched, the measures icon would replace
            // the overlaid one.
            if (IsMeasuresFolder(nodeData, project))
            {
                node.Image = Resources.measures_folder;
            }
        }

        public override IEnumerable GetChildNodeObjects(WFDProjectFolder folder, ITreeNode node)
        {
            var project = GetWfdProject();

            // A new list, so the inserts and concatenations below never change the folder's own
            // Items collection.
            var itemsInFolder = folder.Items.Cast<object>().ToList();

            // IsGeneralDataFolder is false when project is null, so project is non-null inside
            // this branch and the similar branches below.
            if (IsGeneralDataFolder(folder, project))
            {
                // New wrappers are built on every call, each owned by this folder, in the order
                // substances, emission types, ecotopes.
                var generalDataItemGroup = new DataItem[]
                                               {
                                                   CreateDataItem(Resources.Substances_and_processes, 
                                                       project.Temperatures, "", folder),
                                                   CreateDataItem(Resources.Source_emission_types,
                                                       project.SourceEmissionTypes, "", folder),
                                                   CreateDataItem(Resources.Ecotopes,
                                                       project.Ecotopes, "", folder)
                                               };

                // With periods shown the order is periods node, the three general nodes, then the
                // folder's own items.
                if (WFDExplorerConfigurationHelper.DisplayPeriods)
                {
                    var periodItemGroup = new DataItem[]
                    {
                        CreateDataItem(Resources.Periods,
                                       project.PeriodDefinitionSet, "", folder)
                    };

                    return periodItemGroup.Concat(generalDataItemGroup
                                  .Concat(itemsInFolder)).ToList();
                }

                return generalDataItemGroup
                            .Concat(itemsInFolder).ToList();
            }

            // This branch does not return; it falls through to the measures check and then to the
            // plain item list.
            if (IsProjectDataFolder(folder, project))
            {
                // Inserting at 1 and then 2 puts both nodes right after the first existing item,
                // e.g. [A, B] becomes [A, Emissions, Metrics, B]; the folder needs at least one
                // item, because Insert(1) on an empty list throws ArgumentOutOfRangeException.
                itemsInFolder.Insert(1, CreateDataItem(Resources.Emissions_on_plots,
                                                       project.AreaDivisions, "", folder));
                itemsInFolder.Insert(2, CreateDataItem(Resources.Metric_collections,
                                                       project.MetricCollections, "", folder));
            }

            if (IsMeasuresFolder(folder, project))
            {
                var measuresItemGroup = new DataItem[]
                                            {
                                                CreateDataItem(Resources.Measures,
                                                               project.MeasureDefinitionsTreeViewItem, "", folder),
                                                CreateDataItem(Resources.Measure_collections,
                                                               project.MeasureDefinitionsAsCollectionList, "", folder)
                                            };

                // The two measure nodes come before the folder's own items.
                return measuresItemGroup.Concat(itemsInFolder).ToList();
            }

            // Any other folder shows exactly its own items in their stored order.
            return itemsInFolder;
        }

        public override bool CanRenameNode(ITreeNode node)
        {
            return false;
        }

        public override DragOperations CanDrag(WFDProjectFolder nodeData)
        {
            return DragOperations.None;
        }

        public override DragOperations CanDrop(object item, ITreeNode sourceNode, ITreeNode targetNode,
                                               DragOperations validOperations)
        {
            return DragOperations.None;
        }

        protected override bool CanRemove(WFDProjectFolder nodeData)
        {
            // Only folders whose parent is the project's case folder can be removed, such as the
            // subfolders that CreateWFDCases adds; the top case folder and all other folders
            // cannot.
            return IsNestedCasesFolder(nodeData, GetWfdProject());
        }

        //Call DeleteCurrentProjectItem on the Gui command handler
        protected override bool RemoveNodeData(object parentNodeData, WFDProjectFolder nodeData)
        {
            // Both arguments are ignored; the command handler deletes whatever it treats as the
            // current project item, and its result is returned.
            return Gui.CommandHandler.DeleteCurrentProjectItem();
        }

        public override IMenuItem GetContextMenu(ITreeNode sender, object nodeData)
        {
            var treeFolder = nodeData as WFDProjectFolder;
            // Only the top case folder and its direct subfolders get custom menus; every other
            // node falls back to the base menu.
            if (treeFolder != null)
            {
                if (IsCasesFolder(treeFolder, GetWfdProject()))
                {
                    // Add case, a separator, then run all models.
                    var contextMenuStrip = new ContextMenuStrip
                                               {
                                                   Items =
                                                       {
                                                           CreateAddCaseContextMenuStripItem(treeFolder),
                                                           new ToolStripSeparator(),
                                                           CreateRunAllModelsContextMenuStripItem(treeFolder)
                                                       }
                                               };

                    return new MenuItemContextMenuStripAdapter(contextMenuStrip);
                }

                if (IsNestedCasesFolder(treeFolder, GetWfdProject()))
                {
                    // A nested case folder gets run models for just this folder, a separator, then
                    // delete.
                    var contextMenuStrip = new ContextMenuStrip
                                               {
                                                   Items =
                                                       {
                                                           CreateRunAllNestedModelsContextMenuStripItem(treeFolder),
                                                           new ToolStripSeparator(),
                                                           CreateRemoveContextMenuStripItem(treeFolder)
                                                       }
                                               };

                    return new MenuItemContextMenuStripAdapter(contextMenuStrip);   
                }
            }

            return base.GetContextMenu(sender, nodeData);
        }

        ClonableToolStripMenuItem CreateAddCaseContextMenuStripItem(WFDProjectFolder wfdProjectFolder)
        {
            // Tag carries the folder so the click handler knows which folder the new cases go
            // into.
            var toolStripMenuItem = new ClonableToolStripMenuItem
                                        {
                                            Text = Resources.WFDProjectFolderNodePresenter_GetAddCaseContextMenuStripItem_Add_case,
                                            Tag = wfdProjectFolder,
                                            Image = ProjectExplorer.Properties.Resources.CompositeModel
                                        };
            toolStripMenuItem.Click += AddCasesClicked;
            return toolStripMenuItem;
        }

        ClonableToolStripMenuItem CreateRunAllModelsContextMenuStripItem(WFDProjectFolder wfdProjectFolder)
        {
            var toolStripMenuItem = new ClonableToolStripMenuItem
            {
                Text = Resources.WFDProjectFolderNodePresenter_GetRunAllModelsContextMenuStripItem_Run_all_models,
                Tag = wfdProjectFolder,
                Image = ProjectExplorer.Properties.Resources.PlayAll
            };
            toolStripMenuItem.Click += RunAllModelsClicked;
            return toolStripMenuItem;
        }

        ClonableToolStripMenuItem CreateRunAllNestedModelsContextMenuStripItem(WFDProjectFolder wfdProjectFolder)
        {
            var toolStripMenuItem = new ClonableToolStripMenuItem
            {
                Text = Resources.WFDProjectFolderNodePresenter_GetRunAllModelsContextMenuStripItem_Run_models,
                Tag = wfdProjectFolder,
                Image = ProjectExplorer.Properties.Resources.PlayAll
            };
            toolStripMenuItem.Click += RunAllNestedModelsClicked;
            return toolStripMenuItem;
        }

        ClonableToolStripMenuItem CreateRemoveContextMenuStripItem(WFDProjectFolder wfdProjectFolder)
        {
            var toolStripMenuItem = new ClonableToolStripMenuItem
            {
                Text = Resources.WFDProjectFolderNodePresenter_CreateRemoveContextMenuStripItem_Delete,
                Tag = wfdProjectFolder,
                Image = ProjectExplorer.Properties.Resources.DeleteHS
            };
            toolStripMenuItem.Click += RemoveNestedCase;
            return toolStripMenuItem;
        }

        void AddCasesClicked(object sender, EventArgs e)
        {
            var project = GetWfdProject();
            // Without a project there is no period set or network to link, so the click does
            // nothing.
            if (project == null)
            {
                return;
            }

            CreateWFDCases(project, (ToolStripMenuItem)sender);
        }

        /// <summary>
        /// The menu item's Tag must hold a WFDProjectFolder; the created cases are added to that
        /// folder.
        /// </summary>
        public void CreateWFDCases(WFDProject project, ToolStripMenuItem toolstripMenuItem)
        {
            // The wizard opens only when every period date is valid for the default year;
            // otherwise an error is logged and nothing is added.
            if (PeriodFactory.AreDatesValidForDefaultYear(project.PeriodDefinitionSet.PeriodDefinitions))
            {
                var wizard = new MainWizardDialog(project);

                if (wizard.ShowDialog() == DialogResult.OK)
                {
                    // If the wizard's Data is not an IList of WFDCase, nothing is added.
                    var casesFromWizard = wizard.Data as IList<WFDCase>;

                    if (casesFromWizard != null)
                    {
                        if (casesFromWizard.Count() > 1)
                        {
                            // The subfolder takes the first case's name before the loop renames
                            // that case to its year.
                            var caseFolder = new WFDProjectFolder(casesFromWizard.ElementAt(0).Name);

                            foreach (var newCase in casesFromWizard)
                            {
                                // Each case is renamed to its year, e.g. a case with Year 2015
                                // becomes "2015", so names differ only by year inside the
                                // subfolder.
                                newCase.Name = newCase.Year.ToString();

                                // Every new case is linked to the project's network data item
                                // before it is added.
                                newCase.LinkDataItems<WFDNetwork>(project.GetNetworkDataItem());

                                caseFolder.Items.Add(newCase);
                            }

                            ((WFDProjectFolder)toolstripMenuItem.Tag).Items.Add(caseFolder);
                        }
                        else if (casesFromWizard.Any())
                        {
                            // A single case keeps the name the wizard gave it and goes straight
                            // into the clicked folder.
                            var newCase = casesFromWizard.ElementAt(0);
                            newCase.LinkDataItems<WFDNetwork>(project.GetNetworkDataItem());

                            ((WFDProjectFolder)toolstripMenuItem.Tag).Items.Add(newCase);
                        }
                    }
                }
            }
            else
            {
                Log.ErrorFormat(Resources.WFDExplorerModelProvider_CreateWFDCases_Not_all_dates_that_are_specified_in_Periods_are_valid__Please_modify_dates_first_);
            }
        }

        void RunAllModelsClicked(object sender, EventArgs e)
        {
            // Runs every model through the command handler; the folder in Tag is not used.
            GuiPlugin.Gui.CommandHandler.RunAllModels();
        }

        void RunAllNestedModelsClicked(object sender, EventArgs e)
        {
            var toolstripMenuItem = (ToolStripMenuItem)sender;
            // Starts each model of the clicked subfolder as a background activity, one after
            // another, without waiting for any to finish.
            foreach (var model in ((WFDProjectFolder)toolstripMenuItem.Tag).Models)
            {
                Gui.Application.RunActivityInBackground(model);
            }
        }

        void RemoveNestedCase(object sender, EventArgs e)
        {
            // Acts on the command handler's current project item, not on the folder stored in Tag.
            Gui.CommandHandler.DeleteCurrentProjectItem();
        }

        WFDProject GetWfdProject()
        {
            // Searches the whole project tree recursively and returns the first WFDProject, or
            // null when there is no plugin or no such project.
            return GuiPlugin == null ? null : GuiPlugin.Gui.Application.Project.RootFolder
                .GetAllItemsRecursive().OfType<WFDProject>().FirstOrDefault();
        }

        static DataItem CreateDataItem<T>(string name, T item, string tag, IDataItemOwner owner)
        {
            // The item is declared with the compile-time type T as its value type and the Input
            // role; the owner makes it belong to the folder that shows it.
            return new DataItem(null, name, typeof(T), DataItemRole.Input, tag)
                       {
                           Value = item,
                           Owner = owner
                       };
        }

        static bool IsCasesFolder(WFDProjectFolder nodeData, WFDProject wfdProject)
        {
            // Only the project's case folder itself matches, not its subfolders.
            return wfdProject != null && nodeData == wfdProject.CaseFolder;
        }

        static bool IsNestedCasesFolder(WFDProjectFolder nodeData, WFDProject wfdProject)
        {
            // Only direct children of the case folder match; deeper folders do not.
            return wfdProject != null && nodeData.Parent == wfdProject.CaseFolder;
        }

        static bool IsGeneralDataFolder(WFDProjectFolder nodeData, WFDProject wfdProject)
        {
            if (wfdProject != null)
            {
                // Matched by name against a resource string among the top-level folders; the first
                // folder with that name counts.
                return nodeData == wfdProject.Folders.FirstOrDefault(f => f.Name == Resources.WFDProject_CreateGeneralSettingsFolder_General_data);
            }
            return false;
        }

        static bool IsProjectDataFolder(WFDProjectFolder nodeData, WFDProject wfdProject)
        {
            if (wfdProject != null)
            {
                return nodeData == wfdProject.Folders.FirstOrDefault(f => f.Name == Resources.WFDProject_CreateProjectSettingsFolder_Project_data);
            }
            return false;
        }

        static bool IsMeasuresFolder(WFDProjectFolder nodeData, WFDProject wfdProject)
        {
            if (wfdProject != null)
            {
                // Looks one level deeper than the other checks, among subfolders of the top-level
                // folders, for the first one named like the measures resource.
                return nodeData ==
                       wfdProject.Folders.SelectMany(f => f.Folders).FirstOrDefault(
                           f => f.Name == Resources.Measures);
            }
            return false;
        }
    }
}
