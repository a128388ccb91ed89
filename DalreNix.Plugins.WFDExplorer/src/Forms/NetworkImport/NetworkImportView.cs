/*
 * A dialog for pairing each of twelve network data categories with a CSV file and then importing
 * them into the project. The list view is the only store of choices: each row is tagged with an
 * ImportType, and its second column holds the chosen path, where an empty string means "skip".
 * Paths arrive in three ways: a left click on a tree file while a row is selected, a tree
 * context-menu entry naming the category, or Detect, which reads the header line of every CSV in a
 * folder. Import then walks the rows in list order and runs the matching importer for each filled
 * row, one at a time, inside its own modal progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Controls.Swf.TreeViewControls;
using ObraZo.Shell.Gui;
using ObraZo.Utils.IO;
using DalreNix.Plugins.WFDExplorer.DataObjects;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Importers;
using ObraZo.Utils.Collections.Generic;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkImport
{
    public class NetworkImportView : Form, IWFDProjectView
    {
        /// <summary>
        /// Container that owns the context menus and image list, so disposing it in Dispose
        /// releases them with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// One row per import category in details view; SubItems[1] is the chosen file path and Tag
        /// is the row's ImportType, set in the constructor.
        /// </summary>
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeaderImporterName;
        private System.Windows.Forms.ColumnHeader columnHeaderPath;
        /// <summary>
        /// File browser filtered to "*.csv"; node tags are DriveInfo or FileSystemInfo objects,
        /// which SelectedPath turns into a path.
        /// </summary>
        private FileSystemTreeView fileSystemTreeView1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button buttonDetect;
        private Panel panel1;
        /// <summary>
        /// Context menu of the list view; its single Clear entry empties the selected row's path.
        /// </summary>
        private ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
        private Button buttonCancel;
        /// <summary>
        /// Context menu of the tree; each entry copies the tree's selected path into the row of a
        /// fixed category, whichever row is selected in the list.
        /// </summary>
        private ContextMenuStrip contextMenuStrip2;
        private System.Windows.Forms.ToolStripMenuItem surfaceWaterUnitsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem drainageBasinFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem linksFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem flowsFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem pointSourceFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pointSourceEmissionsFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem diffuseSourceEmissionsFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem ecologicalDataFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ecotopeDataFileToolStripMenuItem;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.ToolStripMenuItem ecotopeAreasFileToolStripMenuItem;
        private ToolStripMenuItem phytoplanktonDataFileToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItemDimensionalDataDefinitions;

        

        /// <summary>
        /// Builds the controls, opens the tree one level, preselects the first row and tags every
        /// row with its category.
        /// </summary>
        public NetworkImportView()
        {
            InitializeComponent();

            // prevent user from checking or unchecking the checkbox (manipulation is done based on selected nodes)
            fileSystemTreeView1.CheckBoxes = false;
            // turning the check boxes off collapses the tree: the computer is shown with its drives
            ((System.Windows.Forms.TreeView) fileSystemTreeView1).Nodes[0].Expand();

            // A row must be selected before a left click in the tree can assign a file, because
            // FileSystemTreeView1NodeMouseClick returns when no row is selected.
            listView1.Items[0].Selected = true;

            // Row i gets ImportType value i, so the item order in InitializeComponent must follow
            // the enum's numeric order. Reordering either one makes rows import the wrong category
            // and makes GetListFileItem return the wrong row.
            for (var i = 0; i < listView1.Items.Count; i++)
            {
                var listViewItem = listView1.Items[i];
                listViewItem.Tag = (ImportType)i;
            }
        }

        #region IView Members

        public object Data { get; set; }

        /// <summary>
        /// The setter ignores its value, so the icon is always the document_import resource.
        /// </summary>
        public Image Image { get { return Properties.Resources.document_import; } set { } }

        public void EnsureVisible(object item)
        {
        }

        public ObraZo.Controls.ViewInfo ViewInfo { get; set; }

        public IGui Gui { get; set; }

        public IWFDProject WFDProject { get; set; }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        #endregion

        #region IDialog

        /// <summary>
        /// Only DialogResult.OK maps to OK; every other result, including closing the window, maps
        /// to Cancel.
        /// </summary>
        public TordanexDialogResult ShowModal()
        {
            var dialogResult = ShowDialog();

            return dialogResult == DialogResult.OK ? TordanexDialogResult.OK : TordanexDialogResult.Cancel;
        }

        /// <summary>
        /// The owner argument is ignored, and the dialog is shown exactly as ShowModal() shows it.
        /// </summary>
        public TordanexDialogResult ShowModal(object owner)
        {
            return ShowModal();
        }

        #endregion

        #region IConfigureDialog

        public void Configure(object model)
        {
            
        }

        #endregion

        /// <summary>
        /// Drops the reference to the project before the designer components are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    WFDProject = null;
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Private method

        /// <summary>
        /// Clears all of the Gui's open document views, and does nothing when no Gui is set. The
        /// import runs this before any importer changes the project.
        /// </summary>
        private void CloseViews()
        {
            if (Gui == null)
            {
                return;
            }

            Gui.DocumentViews.Clear();
        }


        #endregion

        #region Event handling

        /// <summary>
        /// Enables Detect only when the selection resolves to a drive, folder or file, since
        /// SelectedPath returns "" for any other node, such as the computer node.
        /// </summary>
        private void FileSystemTreeView1MouseClick(object sender, MouseEventArgs e)
        {
            buttonDetect.Enabled = SelectedPath() != "";
        }

        /// <summary>
        /// Only left clicks on file-system nodes are used. A folder node is also a FileSystemInfo,
        /// but SetListViewItem drops its path because File.Exists is false for a directory.
        /// </summary>
        private void FileSystemTreeView1NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            var node = e.Node as ITreeNode;

            if (e.Button != MouseButtons.Left || !(node.Tag is FileSystemInfo) || listView1.SelectedItems.Count == 0)
            {
                return;
            }

            var filePath = ((FileSystemInfo)(node.Tag)).FullName;
            SetListViewItem(listView1.SelectedItems[0], filePath);
        }

        /// <summary>
        /// Writes the path into the row's second column and sets a tooltip such as "Links -&gt; "
        /// followed by the path. With checkPath true, a path that is not an existing file leaves
        /// the row unchanged. Clearing passes "" with checkPath false to get past that test.
        /// </summary>
        private void SetListViewItem(ListViewItem listViewItem, string path, bool checkPath = true)
        {
            if (checkPath && !File.Exists(path))
            {
                return;
            }
            
            listViewItem.SubItems[1].Text = path;
            listViewItem.ToolTipText = listViewItem.Text + " -> " + path;
            listView1.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
        }

        /// <summary>
        /// Blanks the selected row's path without an existence check, so the row is skipped on
        /// import.
        /// </summary>
        private void ClearToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count == 0)
            {
                return;
            }

            SetListViewItem(listView1.SelectedItems[0], "", false);
        }

        /// <summary>
        /// The menu handlers below all follow this pattern: the target row comes from the category,
        /// not from the list selection. Selecting a folder or drive changes nothing, because that
        /// path fails the File.Exists test.
        /// </summary>
        private void SurfaceWaterUnitsToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetListViewItem(GetListFileItem(ImportType.SurfaceWaterUnits), SelectedPath());
        }

        private void DrainageBasinFileToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetListViewItem(GetListFileItem(ImportType.Basins), SelectedPath());
        }

        private void DimensionalDataDefinitionsToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetListViewItem(GetListFileItem(ImportType.DimensionalDataDefinitions), SelectedPath());
        }

        private void LinksFileToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetListViewItem(GetListFileItem(ImportType.Links), SelectedPath());
        }

        private void FlowsFileToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetListViewItem(GetListFileItem(ImportType.InternalFlows), SelectedPath());
        }

        private void PointSourceFileToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetListViewItem(GetListFileItem(ImportType.PointSources), SelectedPath());
        }

        private void PointSourceEmissionsFileToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetListViewItem(GetListFileItem(ImportType.EmissionsPointSources), SelectedPath());
        }

        private void DiffuseSourceEmissionsFileToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetListViewItem(GetListFileItem(ImportType.EmissionsDiffuseSources), SelectedPath());
        }

        private void EcologicalDataFileToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetListViewItem(GetListFileItem(ImportType.EcologicalData), SelectedPath());
        }

        private void EcotopeDataFileToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetListViewItem(GetListFileItem(ImportType.EcotopeData), SelectedPath());
        }

        private void EcotopeAreasFileToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetListViewItem(GetListFileItem(ImportType.EcotopeAreas), SelectedPath());
        }


        private void PhytoplanktonDataFileToolStripMenuItemClick(object sender, EventArgs e)
        {
            SetListViewItem(GetListFileItem(ImportType.Phytoplankton), SelectedPath());
        }

        /// <summary>
        /// Needs WFDProject to be set, since every importer is handed the project or its network.
        /// </summary>
        private void ButtonImportClick(object sender, EventArgs e)
        {
            if (!HasImportItems())
            {
                ObraZo.Controls.Swf.MessageBox.Show("Nothing selected", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The form is hidden but stays the owner of each progress dialog shown below.
            Visible = false;

            CloseViews();
            
            // Rows run in list order, so the row order from InitializeComponent is also the import
            // order. A row with an empty path is skipped.
            foreach (ListViewItem listViewItem in listView1.Items)
            {
                var importType = (ImportType)listViewItem.Tag;
                var fileName = listViewItem.SubItems[1].Text;
                // Read again on each pass, so a row sees any network object that an earlier
                // importer has assigned to the project.
                var network = WFDProject.WFDNetwork;
                var progressIndicator = new ProgressIndicator();

                if (string.IsNullOrEmpty(fileName))
                {
                    continue;
                }

                IEventedList<SourceEmissionType> sourceEmissionTypes = WFDProject.SourceEmissionTypes;

                // Each lambda captures this iteration's fileName, and foreach gives every pass its
                // own copy, so an action runs with its own row's file.
                Action importAction = null;

                switch (importType)
                {
                    case ImportType.SurfaceWaterUnits:
                        importAction = () => NodeImporter.ImportData(fileName, typeof(SurfaceWaterUnit), WFDProject, progressIndicator.ReportProgress );
                        break;

                    case ImportType.Basins:
                        importAction = () => NodeImporter.ImportData(fileName, typeof(DrainageBasin), WFDProject, progressIndicator.ReportProgress);
                        break;

                    case ImportType.DimensionalDataDefinitions:
                        importAction = () => NetworkImporter.ImportDimensionalDataDefinitions(fileName, network, progressIndicator.ReportProgress);
                        break;

                    case ImportType.Links:
                        importAction = () => NetworkImporter.ImportLinks(fileName, network, progressIndicator.ReportProgress);
                        break;

                    case ImportType.InternalFlows:
                        importAction = () => NetworkImporter.ImportInternalFlows(fileName, network, progressIndicator.ReportProgress);
                        break;

                    case ImportType.PointSources:
                        importAction = () => NetworkImporter.ImportPointSources(fileName, network, sourceEmissionTypes, progressIndicator.ReportProgress);
                        break;

                    case ImportType.EmissionsPointSources:
                        importAction = () => NetworkImporter.ImportEmissionsPointSources(fileName, WFDProject, progressIndicator.ReportProgress);
                        break;

                    case ImportType.EmissionsDiffuseSources:
                        importAction = () => NetworkImporter.ImportEmissionsDiffuseSources(fileName, WFDProject, progressIndicator.ReportProgress);
                        break;

                    case ImportType.Phytoplankton:
                        importAction = () => PhytoPlanktonImporter.Import(fileName, network, progressIndicator.ReportProgress);
                        break;

                    case ImportType.EcologicalData:
                        importAction = () => NetworkImporter.ImportEcologicalVariables(fileName, network, WFDProject.KnowledgeBaseModel, progressIndicator.ReportProgress);
                        break;

                    case ImportType.EcotopeData:
                        // The cast requires the project to be a DataObjects.Project.WFDProject
                        // instance; any other IWFDProject implementation throws an
                        // InvalidCastException here and in the EcotopeAreas case.
                        importAction = () => EcotopeDataImporter.ImportEcotopeData(fileName, network, ((DataObjects.Project.WFDProject)WFDProject).Ecotopes, WFDProject.WorkingDirectory, progressIndicator.ReportProgress);
                        break;

                    case ImportType.EcotopeAreas:
                        importAction = () => EcotopeAreaImporter.ImportEcotopeAreas(fileName, network, ((DataObjects.Project.WFDProject)WFDProject).Ecotopes, progressIndicator.ReportProgress);
                        break;
                }

                progressIndicator.Text = string.Format("Importing {0} (File : {1})", listViewItem.Text, fileName);
                progressIndicator.ActionToRun = importAction;
                // Blocks until the progress dialog closes, so one file finishes importing before
                // the next row begins.
                progressIndicator.ShowDialog(this);
                progressIndicator.ActionToRun = null;
            }
            
            // Reached only after every filled row has run.
            Close();
        }

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// For a selected file, its containing folder is scanned. Only CSV files in that folder are
        /// read, not those in subfolders.
        /// </summary>
        private void ButtonDetectClick(object sender, EventArgs e)
        {
            var path = SelectedPath();
            var folderPath = FileUtils.IsDirectory(path) ? path : Path.GetDirectoryName(path);

            IEnumerable<string> filePaths = !string.IsNullOrEmpty(folderPath) ? Directory.GetFiles(folderPath, "*.csv") : Enumerable.Empty<string>();

            // One file can match several categories. When two files match the same category, the
            // file enumerated last wins, because each match overwrites the row.
            foreach (var filePath in filePaths)
            {
                var importTypes = GetMachingImportTypes(filePath);

                foreach (var itemType in importTypes)
                {
                    // The existence check here always passes, because each path comes from
                    // Directory.GetFiles.
                    SetListViewItem(GetListFileItem(itemType), filePath, true);
                }
            }
        }

        /// <summary>
        /// The resize handlers below refit the columns to their header widths after the layout
        /// changes.
        /// </summary>
        private void NetworkImportViewResize(object sender, EventArgs e)
        {
            listView1.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
        }

        /// <summary>
        /// Delete on the list does the same as the Clear menu item.
        /// </summary>
        private void ListView1KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData != Keys.Delete)
            {
                return;
            }

            if (listView1.SelectedItems.Count == 0)
            {
                return;
            }

            SetListViewItem(listView1.SelectedItems[0], "", false);
        }

        #endregion

        #region Helper method

        /// <summary>
        /// Only the first line is read. It is split on ';' and the fields are passed to
        /// ImporterHelper.DetectFileType, so "a;b;c" gives three fields, and an empty file gives an
        /// empty array. The finally block closes the reader even if detection throws.
        /// </summary>
        private static IEnumerable<ImportType> GetMachingImportTypes(string file)
        {
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(file);
                var line = sr.ReadLine();
                var lineArray = line != null ? line.Split(new []{';'}) : new string[0];
                return ImporterHelper.DetectFileType(lineArray);
            }
            finally
            {
                if(sr != null)
                    sr.Close();
            }
        }

        /// <summary>
        /// Matches rows by the Tag set in the constructor and returns null when no row has that
        /// category.
        /// </summary>
        private ListViewItem GetListFileItem(ImportType importType)
        {
            return listView1.Items.Cast<ListViewItem>().FirstOrDefault( i => ((ImportType)i.Tag) == importType );
        }

        /// <summary>
        /// A drive node gives its root directory, a file or folder node gives its full name, and
        /// any other node, or no selection, gives "".
        /// </summary>
        private string SelectedPath()
        {
            var node = fileSystemTreeView1.SelectedNode;
            if (node == null || !(node.Tag is DriveInfo || node.Tag is FileSystemInfo))
            {
                return "";
            }

            return !(node.Tag is DriveInfo) ? ((FileSystemInfo)node.Tag).FullName : ((DriveInfo)node.Tag).RootDirectory.FullName;
        }

        private void SplitContainer1SplitterMoved(object sender, SplitterEventArgs e)
        {
            listView1.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
        }

        /// <summary>
        /// True when at least one row has a non-empty path; the Import button uses it to refuse an
        /// empty import.
        /// </summary>
        private bool HasImportItems()
        {
            return listView1.Items.Cast<ListViewItem>().Any(lvi => !string.IsNullOrEmpty(lvi.SubItems[1].Text));
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The order of the AddRange call for the list items fixes each row's ImportType, because
        /// the constructor tags rows by index.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewGroup listViewGroupNodes = new System.Windows.Forms.ListViewGroup("Nodes", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroupLinksAndFlows = new System.Windows.Forms.ListViewGroup("Links and flows", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroupEmissions = new System.Windows.Forms.ListViewGroup("Emissions", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewGroup listViewGroupEcologicalData = new System.Windows.Forms.ListViewGroup("Ecological data", System.Windows.Forms.HorizontalAlignment.Left);
            System.Windows.Forms.ListViewItem listViewItemSurfaceWaterUnits = new System.Windows.Forms.ListViewItem(new string[] {
            "Surface water units",
            ""}, 0);
            System.Windows.Forms.ListViewItem listViewItemDrainageBasins = new System.Windows.Forms.ListViewItem(new string[] {
            "Drainage basins",
            ""}, 0);
            System.Windows.Forms.ListViewItem listViewItemDimensionalData = new System.Windows.Forms.ListViewItem(new string[] {
            "Time dependent volumes (optional)",
            ""}, 0);
            System.Windows.Forms.ListViewItem listViewItemLinks = new System.Windows.Forms.ListViewItem(new string[] {
            "Links",
            ""}, 0);
            System.Windows.Forms.ListViewItem listViewItemFlows = new System.Windows.Forms.ListViewItem(new string[] {
            "Flows",
            ""}, 0);
            System.Windows.Forms.ListViewItem listViewItemPointSources = new System.Windows.Forms.ListViewItem(new string[] {
            "Point sources",
            ""}, 0);
            System.Windows.Forms.ListViewItem listViewItemEmissionsPointSources = new System.Windows.Forms.ListViewItem(new string[] {
            "Emissions on point sources",
            ""}, 0);
            System.Windows.Forms.ListViewItem listViewItemDiffuseSources = new System.Windows.Forms.ListViewItem(new string[] {
            "Emissions on diffuse sources",
            ""}, 0);
            System.Windows.Forms.ListViewItem listViewItemEcologicalData = new System.Windows.Forms.ListViewItem(new string[] {
            "Ecological data",
            ""}, 0);
            System.Windows.Forms.ListViewItem listViewItemEcotopeAreas = new System.Windows.Forms.ListViewItem(new string[] {
            "Ecotope areas",
            ""}, 0);
            System.Windows.Forms.ListViewItem listViewItemEcotopeData = new System.Windows.Forms.ListViewItem(new string[] {
            "Ecotope data",
            ""}, 0);
            System.Windows.Forms.ListViewItem listViewItemPhytoplankton = new System.Windows.Forms.ListViewItem(new string[] {
            "Phytoplankton",
            ""}, 0);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkImportView));
            ObraZo.Controls.Swf.FileSystemTreeView.ComputerInfo computerInfo1 = new ObraZo.Controls.Swf.FileSystemTreeView.ComputerInfo();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeaderImporterName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPath = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.fileSystemTreeView1 = new ObraZo.Controls.Swf.FileSystemTreeView();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.surfaceWaterUnitsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.drainageBasinFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDimensionalDataDefinitions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.linksFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flowsFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.pointSourceFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pointSourceEmissionsFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.diffuseSourceEmissionsFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ecologicalDataFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ecotopeAreasFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ecotopeDataFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.phytoplanktonDataFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.buttonDetect = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonImport = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.contextMenuStrip1.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.BackColor = System.Drawing.SystemColors.Window;
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderImporterName,
            this.columnHeaderPath});
            this.listView1.ContextMenuStrip = this.contextMenuStrip1;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            listViewGroupNodes.Header = "Nodes";
            listViewGroupNodes.Name = "listViewGroupNodes";
            listViewGroupLinksAndFlows.Header = "Links and flows";
            listViewGroupLinksAndFlows.Name = "listViewGroupLinksAndFlows";
            listViewGroupEmissions.Header = "Emissions";
            listViewGroupEmissions.Name = "listViewGroupEmissions";
            listViewGroupEcologicalData.Header = "Ecological data";
            listViewGroupEcologicalData.Name = "listViewGroupEcologicalData";
            this.listView1.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
            listViewGroupNodes,
            listViewGroupLinksAndFlows,
            listViewGroupEmissions,
            listViewGroupEcologicalData});
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.HideSelection = false;
            listViewItemSurfaceWaterUnits.Group = listViewGroupNodes;
            listViewItemDrainageBasins.Group = listViewGroupNodes;
            listViewItemDimensionalData.Group = listViewGroupNodes;
            listViewItemLinks.Group = listViewGroupLinksAndFlows;
            listViewItemFlows.Group = listViewGroupLinksAndFlows;
            listViewItemPointSources.Group = listViewGroupEmissions;
            listViewItemEmissionsPointSources.Group = listViewGroupEmissions;
            listViewItemDiffuseSources.Group = listViewGroupEmissions;
            listViewItemEcologicalData.Group = listViewGroupEcologicalData;
            listViewItemEcotopeAreas.Group = listViewGroupEcologicalData;
            listViewItemEcotopeData.Group = listViewGroupEcologicalData;
            listViewItemPhytoplankton.Group = listViewGroupEcologicalData;
            this.listView1.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItemSurfaceWaterUnits,
            listViewItemDrainageBasins,
            listViewItemDimensionalData,
            listViewItemLinks,
            listViewItemFlows,
            listViewItemPointSources,
            listViewItemEmissionsPointSources,
            listViewItemDiffuseSources,
            listViewItemEcologicalData,
            listViewItemEcotopeAreas,
            listViewItemEcotopeData,
            listViewItemPhytoplankton});
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(517, 496);
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ListView1KeyDown);
            // 
            // columnHeaderImporterName
            // 
            this.columnHeaderImporterName.Text = "Import";
            this.columnHeaderImporterName.Width = 206;
            // 
            // columnHeaderPath
            // 
            this.columnHeaderPath.Text = "File path";
            this.columnHeaderPath.Width = 356;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(102, 26);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new System.Drawing.Size(101, 22);
            this.clearToolStripMenuItem.Text = "Clear";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.ClearToolStripMenuItemClick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // the image stream of the list was not shipped: its one image is a blank one
            this.imageList1.Images.Add("document-excel-csv.png", new System.Drawing.Bitmap(16, 16));
            // 
            // fileSystemTreeView1
            // 
            this.fileSystemTreeView1.CheckBoxes = true;
            this.fileSystemTreeView1.ContextMenuStrip = this.contextMenuStrip2;
            computerInfo1.HostName = null;
            this.fileSystemTreeView1.Data = computerInfo1;
            this.fileSystemTreeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fileSystemTreeView1.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.fileSystemTreeView1.HideSelection = false;
            this.fileSystemTreeView1.Image = null;
            this.fileSystemTreeView1.ImageIndex = 0;
            this.fileSystemTreeView1.LabelEdit = true;
            this.fileSystemTreeView1.Location = new System.Drawing.Point(0, 0);
            this.fileSystemTreeView1.Name = "fileSystemTreeView1";
            this.fileSystemTreeView1.SearchPattern = "*.csv";
            this.fileSystemTreeView1.SelectedImageIndex = 0;
            this.fileSystemTreeView1.SelectedNode = null;
            this.fileSystemTreeView1.ShowNodeToolTips = true;
            this.fileSystemTreeView1.Size = new System.Drawing.Size(432, 473);
            this.fileSystemTreeView1.TabIndex = 0;
            this.fileSystemTreeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.FileSystemTreeView1NodeMouseClick);
            this.fileSystemTreeView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.FileSystemTreeView1MouseClick);
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.surfaceWaterUnitsToolStripMenuItem,
            this.drainageBasinFileToolStripMenuItem,
            this.toolStripMenuItemDimensionalDataDefinitions,
            this.toolStripSeparator1,
            this.linksFileToolStripMenuItem,
            this.flowsFileToolStripMenuItem,
            this.toolStripSeparator2,
            this.pointSourceFileToolStripMenuItem,
            this.pointSourceEmissionsFileToolStripMenuItem,
            this.diffuseSourceEmissionsFileToolStripMenuItem,
            this.toolStripSeparator3,
            this.ecologicalDataFileToolStripMenuItem,
            this.ecotopeAreasFileToolStripMenuItem,
            this.ecotopeDataFileToolStripMenuItem,
            this.phytoplanktonDataFileToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            this.contextMenuStrip2.Size = new System.Drawing.Size(226, 286);
            // 
            // surfaceWaterUnitsToolStripMenuItem
            // 
            this.surfaceWaterUnitsToolStripMenuItem.Name = "surfaceWaterUnitsToolStripMenuItem";
            this.surfaceWaterUnitsToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.surfaceWaterUnitsToolStripMenuItem.Text = "Surface water units file";
            this.surfaceWaterUnitsToolStripMenuItem.Click += new System.EventHandler(this.SurfaceWaterUnitsToolStripMenuItemClick);
            // 
            // drainageBasinFileToolStripMenuItem
            // 
            this.drainageBasinFileToolStripMenuItem.Name = "drainageBasinFileToolStripMenuItem";
            this.drainageBasinFileToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.drainageBasinFileToolStripMenuItem.Text = "Drainage basins file";
            this.drainageBasinFileToolStripMenuItem.Click += new System.EventHandler(this.DrainageBasinFileToolStripMenuItemClick);
            // 
            // toolStripMenuItemDimensionalDataDefinitions
            // 
            this.toolStripMenuItemDimensionalDataDefinitions.Name = "toolStripMenuItemDimensionalDataDefinitions";
            this.toolStripMenuItemDimensionalDataDefinitions.Size = new System.Drawing.Size(225, 22);
            this.toolStripMenuItemDimensionalDataDefinitions.Text = "Time dependent dimensions";
            this.toolStripMenuItemDimensionalDataDefinitions.Click += new System.EventHandler(this.DimensionalDataDefinitionsToolStripMenuItemClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(222, 6);
            // 
            // linksFileToolStripMenuItem
            // 
            this.linksFileToolStripMenuItem.Name = "linksFileToolStripMenuItem";
            this.linksFileToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.linksFileToolStripMenuItem.Text = "Links file";
            this.linksFileToolStripMenuItem.Click += new System.EventHandler(this.LinksFileToolStripMenuItemClick);
            // 
            // flowsFileToolStripMenuItem
            // 
            this.flowsFileToolStripMenuItem.Name = "flowsFileToolStripMenuItem";
            this.flowsFileToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.flowsFileToolStripMenuItem.Text = "Flows file";
            this.flowsFileToolStripMenuItem.Click += new System.EventHandler(this.FlowsFileToolStripMenuItemClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(222, 6);
            // 
            // pointSourceFileToolStripMenuItem
            // 
            this.pointSourceFileToolStripMenuItem.Name = "pointSourceFileToolStripMenuItem";
            this.pointSourceFileToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.pointSourceFileToolStripMenuItem.Text = "Point sources file";
            this.pointSourceFileToolStripMenuItem.Click += new System.EventHandler(this.PointSourceFileToolStripMenuItemClick);
            // 
            // pointSourceEmissionsFileToolStripMenuItem
            // 
            this.pointSourceEmissionsFileToolStripMenuItem.Name = "pointSourceEmissionsFileToolStripMenuItem";
            this.pointSourceEmissionsFileToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.pointSourceEmissionsFileToolStripMenuItem.Text = "Point source emissions file";
            this.pointSourceEmissionsFileToolStripMenuItem.Click += new System.EventHandler(this.PointSourceEmissionsFileToolStripMenuItemClick);
            // 
            // diffuseSourceEmissionsFileToolStripMenuItem
            // 
            this.diffuseSourceEmissionsFileToolStripMenuItem.Name = "diffuseSourceEmissionsFileToolStripMenuItem";
            this.diffuseSourceEmissionsFileToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.diffuseSourceEmissionsFileToolStripMenuItem.Text = "Diffuse source emissions file";
            this.diffuseSourceEmissionsFileToolStripMenuItem.Click += new System.EventHandler(this.DiffuseSourceEmissionsFileToolStripMenuItemClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(222, 6);
            // 
            // ecologicalDataFileToolStripMenuItem
            // 
            this.ecologicalDataFileToolStripMenuItem.Name = "ecologicalDataFileToolStripMenuItem";
            this.ecologicalDataFileToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.ecologicalDataFileToolStripMenuItem.Text = "Ecological data file";
            this.ecologicalDataFileToolStripMenuItem.Click += new System.EventHandler(this.EcologicalDataFileToolStripMenuItemClick);
            // 
            // ecotopeAreasFileToolStripMenuItem
            // 
            this.ecotopeAreasFileToolStripMenuItem.Name = "ecotopeAreasFileToolStripMenuItem";
            this.ecotopeAreasFileToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.ecotopeAreasFileToolStripMenuItem.Text = "Ecotope areas file";
            this.ecotopeAreasFileToolStripMenuItem.Click += new System.EventHandler(this.EcotopeAreasFileToolStripMenuItemClick);
            // 
            // ecotopeDataFileToolStripMenuItem
            // 
            this.ecotopeDataFileToolStripMenuItem.Name = "ecotopeDataFileToolStripMenuItem";
            this.ecotopeDataFileToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.ecotopeDataFileToolStripMenuItem.Text = "Ecotope data file";
            this.ecotopeDataFileToolStripMenuItem.Click += new System.EventHandler(this.EcotopeDataFileToolStripMenuItemClick);
            // 
            // phytoplanktonDataFileToolStripMenuItem
            // 
            this.phytoplanktonDataFileToolStripMenuItem.Name = "phytoplanktonDataFileToolStripMenuItem";
            this.phytoplanktonDataFileToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.phytoplanktonDataFileToolStripMenuItem.Text = "Phytoplankton data file";
            this.phytoplanktonDataFileToolStripMenuItem.Click += new System.EventHandler(this.PhytoplanktonDataFileToolStripMenuItemClick);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.listView1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.fileSystemTreeView1);
            this.splitContainer1.Panel2.Controls.Add(this.buttonDetect);
            this.splitContainer1.Size = new System.Drawing.Size(953, 496);
            this.splitContainer1.SplitterDistance = 517;
            this.splitContainer1.TabIndex = 1;
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplitContainer1SplitterMoved);
            // 
            // buttonDetect
            // 
            this.buttonDetect.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonDetect.Enabled = false;
            this.buttonDetect.Location = new System.Drawing.Point(0, 473);
            this.buttonDetect.Name = "buttonDetect";
            this.buttonDetect.Size = new System.Drawing.Size(432, 23);
            this.buttonDetect.TabIndex = 1;
            this.buttonDetect.Text = "Detect from selected folder";
            this.buttonDetect.UseVisualStyleBackColor = true;
            this.buttonDetect.Click += new System.EventHandler(this.ButtonDetectClick);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonImport);
            this.panel1.Controls.Add(this.buttonCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 496);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(953, 47);
            this.panel1.TabIndex = 2;
            // 
            // buttonImport
            // 
            this.buttonImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonImport.Location = new System.Drawing.Point(733, 12);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new System.Drawing.Size(101, 23);
            this.buttonImport.TabIndex = 2;
            this.buttonImport.Text = "Import";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.ButtonImportClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(840, 12);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(101, 23);
            this.buttonCancel.TabIndex = 0;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.ButtonCancelClick);
            // 
            // NetworkImportView
            // 
            this.AcceptButton = this.buttonImport;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(953, 543);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkImportView";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Import network data";
            this.Resize += new System.EventHandler(this.NetworkImportViewResize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextMenuStrip2.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region IView implementation

        /// <summary>
        /// Exposes the form's visibility through the IView interface as read-only, in addition to
        /// the form's own read/write Visible property.
        /// </summary>
        bool IView.Visible
        {
            get { return Visible; }
        }

        #endregion
    }
}
