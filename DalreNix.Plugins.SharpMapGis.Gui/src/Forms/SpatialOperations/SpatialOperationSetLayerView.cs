/*
 * Shows a SpatialOperationSetLayer as a tree and drives a toolbar and context menus whose commands
 * act on the tree's selection. Setting Data unhooks the old layer, binds the new one to the tree
 * and subscribes to its collection and property change events, which update tree selection,
 * painting and the refresh button. Each selection change runs UpdateSelectedOperation to cache the
 * operation behind the node, then raises SelectionChanged and has the toolbar re-test its buttons
 * through the Can... predicates handed to it in the constructor. Static helpers build a per-layer
 * context menu from the same predicates and the same delete and export routines, and
 * FindNearestSpatialOperationLayer walks up from the selected node to find an enclosing operation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Controls.Swf.TreeViewControls;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Coverages;
using SharpMap;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;
using SharpMap.Layers;
using SharpMap.SpatialOperations;
using ContextMenuStrip = System.Windows.Forms.ContextMenuStrip;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;


namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations
{
    /// <summary>
    /// Displays spatial operation sets as a hierachical view
    /// </summary>
    public partial class SpatialOperationSetLayerView : UserControl, IView
    {
        /// <summary>
        /// The bound layer, or null when Data was given anything that is not a
        /// SpatialOperationSetLayer; the toolbar predicates and refresh logic read its
        /// SpatialOperationSet.
        /// </summary>
        private SpatialOperationSetLayer layer;
        /// <summary>
        /// Kept in a field, unlike the other presenters, so AddNodePresenterType can register more
        /// operation types on it after construction.
        /// </summary>
        private readonly SpatialOperationLayerNodePresenter spatialOperationLayerNodePresenter;

        /// <summary>
        /// Static, so every context menu GetContextMenu builds shares one loaded image per item.
        /// </summary>
        private static readonly Image ImportImage = Resources.document_Import1;
        private static readonly Image ExportImage = Resources.document_Export1;
        private static readonly Image DeleteImage = Resources.DeleteHS;
        /// <summary>
        /// Operation behind the selected tree node: the set for a SpatialOperationSetLayer node,
        /// the single operation for a SpatialOperationLayer node, null for any other node;
        /// refreshed only by UpdateSelectedOperation.
        /// </summary>
        private ISpatialOperation selectedOperation;

        public SpatialOperationSetLayerView()
        {
            InitializeComponent();

            treeView.NodePresenters.Add(new SpatialOperationDataLayerNodePresenter());
            treeView.NodePresenters.Add(new SpatialOperationSetLayerNodePresenter());
            spatialOperationLayerNodePresenter = new SpatialOperationLayerNodePresenter();
            treeView.NodePresenters.Add(spatialOperationLayerNodePresenter);
            treeView.NodePresenters.Add(new SpatialOperationOtherLayerNodePresenter());

            // Routing focus to the selection handler makes a return to the tree re-announce the
            // current selection and re-test the toolbar even when the selected node did not
            // change.
            treeView.GotFocus += TreeViewOnGotFocus;
            treeView.AfterSelect += TreeViewOnAfterSelect;

            // The toolbar gets predicates rather than fixed states; UpdateButtonsEnabled later
            // passes it the object to test, which TreeViewOnAfterSelect chooses.
            spatialOperationSetLayerToolBar.CanRefresh = CanRefresh;
            spatialOperationSetLayerToolBar.CanShowInput = CanShowInputOutput;
            spatialOperationSetLayerToolBar.CanShowOutput = CanShowInputOutput;
            spatialOperationSetLayerToolBar.CanDeleteOperation = CanDeleteSelection;
            spatialOperationSetLayerToolBar.CanDisableOperation = CanDisableSelection;
            spatialOperationSetLayerToolBar.CanImportData = CanImportDataForSelection;
            spatialOperationSetLayerToolBar.CanExportData = CanExportDataForSelection;
            spatialOperationSetLayerToolBar.RefreshButtonClicked += RefreshButtonClicked;
            spatialOperationSetLayerToolBar.ShowInputButtonClicked += ShowInputButtonClicked;
            spatialOperationSetLayerToolBar.ShowOutputButtonClicked += ShowOutputButtonClicked;
            spatialOperationSetLayerToolBar.DeleteOperationButtonClicked += DeleteOperationButtonClicked;
            spatialOperationSetLayerToolBar.ImportDataButtonClicked += ImportDataButtonClicked;
            spatialOperationSetLayerToolBar.ExportDataButtonClicked += ExportDataButtonClicked;
            spatialOperationSetLayerToolBar.EnabledButtonClicked += EnableOperationButtonClicked;
        }

        public IGui Gui { get; set; }

        #region Toolbar related methods
        /// <summary>
        /// Needs a bound layer that has a set; the argument is not used.
        /// </summary>
        private bool CanRefresh(object o)
        {
            return layer != null && layer.SpatialOperationSet != null;
        }

        /// <summary>
        /// Input and output views need at least one operation directly in the top-level set, so an
        /// empty set disables both buttons.
        /// </summary>
        private bool CanShowInputOutput(object o)
        {
            return layer != null && layer.SpatialOperationSet != null && layer.SpatialOperationSet.Operations.Count > 0;
        }

        public static bool CanDeleteSelection(object o)
        {
            return CanDeleteOrDisableSelection(o, true);
        }

        public static bool CanDisableSelection(object o)
        {
            return CanDeleteOrDisableSelection(o, false);
        }

        /// <summary>
        /// Shared rule for delete (delete is true) and disable (false); anything that is not an
        /// ISpatialOperation, null included, gives false.
        /// </summary>
        private static bool CanDeleteOrDisableSelection(object o,bool delete)
        {
            var selectedOper = o as ISpatialOperation;
            if (selectedOper != null)
            {
                // A set can never be disabled, and can be deleted only when it has a parent and
                // none of its direct operations is used as input by another operation.
                var set = o as ISpatialOperationSet;

                if (set != null)
                {
                    if(!delete)
                        return false;
                    return !set.Operations.Any(op => op.IsUsedAsInput()) && selectedOper.Parent != null;
                }
                else
                {
                    //single operations depend on set rules

                    if (selectedOper.IsUsedAsInput())
                        return false;

                    //remove always allowed if we do not delete
                    if (!delete || selectedOper.Parent == null)
                        return true;

                    //if parent is set
                    //remove allowed if the operations is not first
                    if (selectedOper.Parent.Parent != null && 
                        selectedOper.Parent.Operations.Count > 1 &&
                        selectedOper.Parent.Operations.First() == selectedOper)
                        return false;
                    // A single operation used as input can be neither deleted nor disabled.
                    // Otherwise it can always be disabled, and deletion is refused only for the
                    // first of several operations in a set that itself has a parent. For example,
                    // in a nested set holding A and B, deleting A is refused and B is allowed; in
                    // a top-level set, whose Parent.Parent is null, both are allowed.
                    return true;
                }
            }

            return false;
        }

        private static bool CanImportDataForSelection(object o)
        {
            return false;
        }

        /// <summary>
        /// Export is offered only for feature providers whose feature type implements IPointValue,
        /// the one type ExportData writes; any other object, null included, gives false.
        /// </summary>
        private static bool CanExportDataForSelection(object o)
        {
            var featureProvider = o as IFeatureProvider;
            if (featureProvider != null && typeof(IPointValue).IsAssignableFrom(featureProvider.FeatureType))
                return true;
            return false;
        }

        private void ShowOutputButtonClicked(object sender, EventArgs e)
        {
            layer.ShowOutputOnly();
        }

        private void ShowInputButtonClicked(object sender, EventArgs e)
        {
            layer.ShowOriginalInput();
        }

        /// <summary>
        /// Uses the operation cached at selection time, so with a set node selected the whole set
        /// is removed from its parent set.
        /// </summary>
        private void DeleteOperationButtonClicked(object sender, EventArgs e)
        {
            if (selectedOperation != null)
            {
                DeleteOperation(selectedOperation);
            }
        }

        /// <summary>
        /// Flips Enabled on the operation or set cached at selection time.
        /// </summary>
        private void EnableOperationButtonClicked(object sender, EventArgs e)
        {
            selectedOperation.Enabled = !selectedOperation.Enabled;
        }

        /// <summary>
        /// Static because GetContextMenu wires it up; the layer travels in the menu item's Tag, and
        /// the operation or the set behind it is removed.
        /// </summary>
        private static void OnDeleteMenuClicked(object sender, EventArgs e)
        {
            var spatialOperationLayer = ((ToolStripMenuItem)sender).Tag as SpatialOperationLayer;
            var spatialOperationSetLayer = ((ToolStripMenuItem)sender).Tag as SpatialOperationSetLayer;
            if (spatialOperationLayer != null)
            {
                DeleteOperation(spatialOperationLayer.Operation);
            }
            if (spatialOperationSetLayer != null)
            {
                DeleteOperation(spatialOperationSetLayer.SpatialOperationSet);
            }
        }

        /// <summary>
        /// Removal goes through the parent set and returns that set's result; an operation with no
        /// parent is left in place and false is returned.
        /// </summary>
        public static bool DeleteOperation(ISpatialOperation operation)
        {
            var parentSet = operation.Parent;
            if (parentSet != null)
            {
                return parentSet.RemoveOperation(operation);
                
            }
            return false;
        }

        private void ImportDataButtonClicked(object sender, EventArgs e)
        {
            MessageBox.Show(Resources.SpatialOperationSetLayerView_ImportDataButtonClicked_Importing_data_to_feature_providers_not_implemented_yet,Resources.SpatialOperationSetLayerView_ImportDataButtonClicked_oops,MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// A node tag is either a layer or a pair of operation data and its layer; in both cases
        /// the layer's data source is exported, and any other tag does nothing.
        /// </summary>
        private void ExportDataButtonClicked(object sender, EventArgs e)
        {
            var nodeTag = treeView.SelectedNode.Tag;
            var operationLayer = nodeTag as ILayer;
            if(operationLayer != null)
            {
                ExportData(operationLayer.DataSource);
            }
            else
            {
                var spatialOperationData = nodeTag as System.Tuple<ISpatialOperationData, ILayer>;
                if(spatialOperationData != null)
                {
                    ExportData(spatialOperationData.Item2.DataSource);
                }
            }
        }

        private static void OnExportMenuClicked(object sender, EventArgs e)
        {
            // The Tag set by GetContextMenu carries the layer whose data source is exported.
            var layer = ((ToolStripMenuItem) sender).Tag as ILayer;
            if(layer != null)
            {
                ExportData(layer.DataSource);
            }
        }

        /// <summary>
        /// Writes the provider's point values to an .xyz file the user picks; other provider types
        /// write nothing, and so does a cancelled dialog.
        /// </summary>
        private static void ExportData(IFeatureProvider featureProvider)
        {
            if (typeof(IPointValue).IsAssignableFrom(featureProvider.FeatureType))
            {
                //for now only xyz extension for point value supported.
                var saveFileDialog = new SaveFileDialog { Filter = string.Format("{0}(*.xyz)|*.xyz", Resources.SpatialOperationSetLayerView_ExportData_Xyz_file) };
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    var fileName = saveFileDialog.FileName;
                    var xyzFile = new XyzFile();
                    // OfType drops every feature that is not a point value, so only IPointValue
                    // features reach the file.
                    xyzFile.Write(fileName,featureProvider.Features.OfType<IPointValue>());
                }
            }
        }
        #endregion

        private void TreeViewOnGotFocus(object sender, EventArgs eventArgs)
        {
            TreeViewOnAfterSelect(null, null);
        }

        /// <summary>
        /// Runs the whole set, showing the wait cursor only when a shell Gui is attached, then
        /// switches the layer to show its output.
        /// </summary>
        private void RefreshButtonClicked(object sender, EventArgs e)
        {
            if (layer != null)
            {
                if(Gui != null) Gui.MainWindow.SetWaitCursorOn();
                layer.SpatialOperationSet.Execute();
                if (Gui != null) Gui.MainWindow.SetWaitCursorOff();
                layer.ShowOutputOnly();

            }
        }

        /// <summary>
        /// Picks what the selection means: the cached operation or set when there is one, else the
        /// node's layer, else the layer in an operation-data pair; any other tag raises nothing.
        /// Listeners get the picked object, but the toolbar gets a layer's DataSource so export can
        /// test its feature type. For example, a node tagged with a (data, layer) pair sends the
        /// layer to SelectionChanged and layer.DataSource to the toolbar.
        /// </summary>
        private void TreeViewOnAfterSelect(object sender, TreeViewEventArgs treeViewEventArgs)
        {
            if (treeView.SelectedNode == null) return;

            // Must run first, since the branch below relies on selectedOperation matching the node
            // just selected.
            UpdateSelectedOperation();
            
            object sel = null;
            if (selectedOperation == null)
            {
                var selData = treeView.SelectedNode.Tag as ILayer;
                if (selData == null)
                {
                    var tupleSelData = treeView.SelectedNode.Tag as System.Tuple<ISpatialOperationData, ILayer>;
                    if (tupleSelData != null)
                        selData = tupleSelData.Item2;
                    
                    //if it is null it cannot be a layer after all
                    if (selData == null)
                        return;

                    sel = selData;
                }
                else
                    sel = selData;
            }
            else
                sel = selectedOperation;

            if (sel != null)
            {
                SendSelectionChanged(sel);
                spatialOperationSetLayerToolBar.UpdateButtonsEnabled(sel is ILayer ? ((ILayer) sel).DataSource : sel);
            }
        }

        /// <summary>
        /// Raised with the operation, set or layer picked in TreeViewOnAfterSelect.
        /// </summary>
        public event Action<object> SelectionChanged;

        private void SendSelectionChanged(object selectedData)
        {
            if (SelectionChanged != null)
                SelectionChanged(selectedData);
        }

        //updates selected operation.
        private void UpdateSelectedOperation()
        {
            // Set layers are tested before operation layers; no selection, a null tag or any other
            // tag type resets the field to null.
            if (treeView.SelectedNode != null)
            {
                object tag = treeView.SelectedNode.Tag;
                if (tag != null)
                {
                    if (tag is SpatialOperationSetLayer)
                    {
                        selectedOperation = ((SpatialOperationSetLayer)tag).SpatialOperationSet;
                        return;
                    }
                    if (tag is SpatialOperationLayer)
                    {
                        selectedOperation = ((SpatialOperationLayer)tag).Operation;
                        return;
                    }
                }
            }
            selectedOperation = null;
        }

        #region IView Members
        
        /// <summary>
        /// Gets the bound layer; setting rebinds the tree and event handlers as described below.
        /// </summary>
        public object Data
        {
            get
            {
                return layer;
            }
            set
            {
                // The old layer's handlers are removed before the swap so its later events stop
                // updating this view.
                if (layer != null)
                {
                    layer.CollectionChanged -= SpatialOperationSetLayer_CollectionChanged;
                    layer.PropertyChanged -= SpatialOperationSetLayer_PropertyChanged;
                }
                layer = value as SpatialOperationSetLayer;
                // A node of the previous set no longer names the set the commands work on.
                treeView.SelectedNode = null;
              
                // A value that is not a SpatialOperationSetLayer empties the tree and disables
                // every tool.
                if (layer == null)
                {
                    treeView.Data = null;
                    layer = null;
                    //disable all tools
                    spatialOperationSetLayerToolBar.UpdateButtonsEnabled(null);
                    return;
                }

                treeView.Data = layer;
                layer.CollectionChanged += SpatialOperationSetLayer_CollectionChanged;
                layer.PropertyChanged += SpatialOperationSetLayer_PropertyChanged;
                
                // The first root node is shown without a check box.
                if (treeView.Nodes.Count > 0)
                {
                    treeView.Nodes[0].ShowCheckBox = false;
                }

                //disable all tools
                spatialOperationSetLayerToolBar.UpdateButtonsEnabled(null);

                // The refresh button depends on the dirty state of the set, not on the selection.
                UpdateRefreshButton();
            }
        }

        [InvokeRequired]
        private void SpatialOperationSetLayer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A Dirty change reported by an operation repaints the tree so its nodes reflect the
            // new state.
            if(sender is ISpatialOperation)
            {
                if(e.PropertyName == TypeUtils.GetMemberName<ISpatialOperation>(so => so.Dirty))
                {
                    treeView.Refresh();
                }
            }

            // Only the property name is compared, so a Dirty change from any sender re-tests the
            // refresh button.
            if(e.PropertyName == TypeUtils.GetMemberName(() => layer.SpatialOperationSet.Dirty))
            {
                UpdateRefreshButton();
            }
        }

        /// <summary>
        /// Enabled when any operation at any depth of the set is dirty; requires a bound layer with
        /// a set.
        /// </summary>
        private void UpdateRefreshButton()
        {
            spatialOperationSetLayerToolBar.UpdateRefreshButton(layer.SpatialOperationSet.GetOperationsRecursive().Any(o => o.Dirty));
        }

        [InvokeRequired]
        private void SpatialOperationSetLayer_CollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // After an added operation or set layer, its node, when the tree already has one,
            // becomes the selection so the new item is shown as selected.
            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                        if(e.Item is SpatialOperationLayer || e.Item is SpatialOperationSetLayer)
                        {
                            ITreeNode nodeByTag = treeView.GetNodeByTag(e.Item, false);
                            if(nodeByTag != null)
                            {
                                treeView.SelectedNode = nodeByTag;
                            }
                        }
                    break;
            }
            // Every collection change, not only an add, re-tests the buttons against the cached
            // operation and the dirty state.
            spatialOperationSetLayerToolBar.UpdateButtonsEnabled(selectedOperation);
            UpdateRefreshButton();
        }

        public System.Drawing.Image Image { get; set; }

        public void EnsureVisible(object item)
        {
        }

        public ViewInfo ViewInfo { get; set; }

        #endregion

        // public method for outside call over the treeview selected item
        public ISpatialOperation FindNearestSpatialOperation(Func<ISpatialOperation, bool> filterFunction)
        {
            // Maps the layer found by the upward search back to its single operation or its set.
            ILayer layer = FindNearestSpatialOperationLayer(filterFunction);
            if (layer != null)
            {
                var spatialOperationLayer = layer as SpatialOperationLayer;
                if(spatialOperationLayer != null)
                {
                    return spatialOperationLayer.Operation;
                }
                var spatialOperationSetLayer = layer as SpatialOperationSetLayer;
                if(spatialOperationSetLayer != null)
                {
                    return spatialOperationSetLayer.SpatialOperationSet;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Starts the search at the selected node; with no selection the result is null.
        /// </summary>
        public ILayer FindNearestSpatialOperationLayer(Func<ISpatialOperation, bool> filterFunction)
        {
            return FindNearestSpatialOperationLayerRecursive(treeView.SelectedNode, filterFunction);
        }

        /// <summary>
        /// Walks from the node up through its parents and returns the first operation or set layer
        /// whose operation passes the filter; a null filter accepts the first one met, and reaching
        /// past the root gives null. For example, if a data node's parent node holds operation B's
        /// layer and B's parent node holds set S's layer, the filter op =&gt; op is
        /// ISpatialOperationSet skips B and returns S's layer.
        /// </summary>
        private ILayer FindNearestSpatialOperationLayerRecursive(ITreeNode node, Func<ISpatialOperation, bool > filterFunction)
        {
            if (node == null)
            {
                return null;
            }
            var spatialOperationLayer = node.Tag as SpatialOperationLayer;
            var spatialOperationSetLayer = node.Tag as SpatialOperationSetLayer;
            if (spatialOperationLayer != null)
            {
                if(filterFunction != null)
                {
                    if(filterFunction(spatialOperationLayer.Operation))
                    {
                        return spatialOperationLayer;
                    }
                }
                else
                {
                    return spatialOperationLayer;
                }

            }
            if (spatialOperationSetLayer != null)
            {
                if(filterFunction != null)
                {
                    if(filterFunction(spatialOperationSetLayer.SpatialOperationSet))
                    {
                        return spatialOperationSetLayer;
                    }
                }
                else
                {
                    return spatialOperationSetLayer;
                }
            }
            return FindNearestSpatialOperationLayerRecursive(node.Parent, filterFunction);
        }

        /// <summary>
        /// Builds a menu for one layer: every item carries the layer in its Tag for the static
        /// click handlers, and enabled states are computed once, here, from the same predicates the
        /// toolbar uses. A null layer yields only disabled items.
        /// </summary>
        public static IMenuItem GetContextMenu(ILayer layer)
        {
            var contextMenu = new ContextMenuStrip();
            //build up menu for this customtreeview
            var importItem = new ClonableToolStripMenuItem
                                 {
                                     Text = string.Format("&{0}", Resources.SpatialOperationSetLayerView_GetContextMenu__Import___),
                                     Enabled = layer != null && CanImportDataForSelection(layer.DataSource),
                                     Tag = layer,
                                     Image = ImportImage
                                 };
            var exportItem = new ClonableToolStripMenuItem
                                 {
                                     Text = string.Format("&{0}", Resources.SpatialOperationSetLayerView_GetContextMenu__Export___),
                                     Enabled = layer != null && CanExportDataForSelection(layer.DataSource),
                                     Tag = layer,
                                     Image = ExportImage
                                 };
            exportItem.Click += OnExportMenuClicked;
            var deleteItem = new ClonableToolStripMenuItem
                                 {
                                     Text = string.Format("&{0}", Resources.SpatialOperationSetLayerView_GetContextMenu__Delete),
                                     Enabled = (layer is SpatialOperationLayer && CanDeleteSelection(((SpatialOperationLayer) layer).Operation)) ||
                                         (layer is SpatialOperationSetLayer && CanDeleteSelection(((SpatialOperationSetLayer)layer).SpatialOperationSet)),
                                     Tag = layer,
                                     Image = DeleteImage
                                 };
            deleteItem.Click += OnDeleteMenuClicked;

            contextMenu.Items.Add(importItem);
            contextMenu.Items.Add(exportItem);
            contextMenu.Items.Add(new ToolStripSeparator());
            contextMenu.Items.Add(deleteItem);
            // Wrapped so the shell receives the menu as an IMenuItem.
            return new MenuItemContextMenuStripAdapter(contextMenu);
        }

        public void AddNodePresenterType(Type operationType, Image nodePresenterImage)
        {
            // Forwards to the operation-layer presenter kept from the constructor.
            spatialOperationLayerNodePresenter.AddNodePresenterType(operationType, nodePresenterImage);
        }

        /// <summary>
        /// Explicit implementation that hands IView the control's own Visible value.
        /// </summary>
        bool IView.Visible
        {
            get
            {
                return Visible;
            }
        }
    }
}
