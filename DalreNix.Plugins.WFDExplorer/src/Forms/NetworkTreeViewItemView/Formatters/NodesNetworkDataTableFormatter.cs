/*
 * Shows the nodes of a WFD network as rows of an editable table and keeps those rows in step with
 * the network. PrepareTable defines the columns, attaches cell validation and read-only rules,
 * builds a list of WFDNodeWrapper rows and binds it to the TableView. A source node whose
 * dimensional data type is not Constant and that has dimensional data definitions gets one row per
 * definition; every other node gets a single row. The collection and property change handlers edit
 * that shared list in place, keeping a node's rows together, and then invoke RefreshTable.
 * CleanUpTable detaches the handlers and releases the table and list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Table;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.WrapperObjects;
using DalreNix.Plugins.WFDExplorer.Forms.Measures;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.Formatters
{
    /// <summary>
    /// Class for formatting the Nodes of a WFD-Network to a data table.
    /// </summary>
    internal class NodesNetworkDataTableFormatter : INetworkDataTableFormatter
    {
        /// <summary>
        /// Column indices; they must match the order of the AddColumn calls in PrepareTable (Id is
        /// 0, Name is 1, HorizontalSurface is 13), because the validator and read-only filter
        /// compare a cell's AbsoluteIndex against them.
        /// </summary>
        private const int nodeTypeColumn = 2;
        private const int tagColumn = 3;
        private const int waterBodyNameColumn = 4;
        private const int calculationMethodColumn = 5;
        private const int wfdTypeColumn = 6;
        private const int xCoordinateColumn = 7;
        private const int yCoordinateColumn = 8;
        private const int dimensionalDataTypeColumn = 9;
        private const int yearColumn = 10;
        private const int periodColumn = 11;
        private const int volumeColumn = 12;
        private const int horizontalSurfaceColumn = 13;

        /// <summary>
        /// Set by PrepareTable and cleared by CleanUpTable; IsEmptyNote uses it to map a visible
        /// row to its position in nodeWrappers.
        /// </summary>
        private TableView tableView;
        /// <summary>
        /// The bound row list, so inserts and removals here are what the table shows. The rows of
        /// one source node sit next to each other, which the handlers below rely on when they
        /// insert at a node's position.
        /// </summary>
        private List<WFDNodeWrapper> nodeWrappers = new List<WFDNodeWrapper>();

        /// <summary>
        /// Action for invoking a refresh of the table.
        /// </summary>
        public Action RefreshTable { get; set; }

        /// <summary>
        /// Must run before the change handlers fire, since they read tableView and nodeWrappers.
        /// </summary>
        public void PrepareTable(TableView tableView, WFDNetwork wfdNetwork)
        {
            this.tableView = tableView;

            // Editing is enabled and auto-generation is off so that only the fourteen columns
            // added below appear.
            tableView.ReadOnly = false;
            tableView.AutoGenerateColumns = false;

            tableView.AddColumn("Id", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_Id);
            tableView.AddColumn("Name", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_Name);
            tableView.AddColumn("Type", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_Type);
            tableView.AddColumn("Tag", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_Tag);
            tableView.AddColumn("WaterBodyName", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_WaterBodyName);
            tableView.AddColumn("EcologyCalculationMethod", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_Calculation_method);
            tableView.AddColumn("WFDType", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_WaterType);
            tableView.AddColumn("X", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_X);
            tableView.AddColumn("Y", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_Y);
            tableView.AddColumn("DimensionalDataType", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_Volume_data_type);
            tableView.AddColumn("Year", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_Year);
            tableView.AddColumn("Period", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_Period);
            tableView.AddColumn("Volume", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_Volume);
            tableView.AddColumn("HorizontalSurface", Properties.Resources.NetworkTreeViewItemView_SetNodesToTable_HorizontalSurface);

            // The column indexes are the constants above, so these formatters attach to the
            // columns added in the same positions.
            tableView.Columns[calculationMethodColumn].CustomFormatter = new EnumFormatter();
            tableView.Columns[dimensionalDataTypeColumn].CustomFormatter = new EnumFormatter();

            tableView.Columns[yearColumn].CustomFormatter = new HideIntFormatter(int.MinValue);
            tableView.Columns[periodColumn].CustomFormatter = new HideIntFormatter(int.MinValue);
            tableView.Columns[volumeColumn].CustomFormatter = new HideFloatFormatter(float.NaN);
            tableView.Columns[horizontalSurfaceColumn].CustomFormatter = new HideFloatFormatter(float.NaN);

            // These handlers are attached even when wfdNetwork is null, so CleanUpTable detaches
            // them unconditionally.
            tableView.InputValidator += TableViewInputValidator;
            tableView.ReadOnlyCellFilter += TableViewReadOnlyCellFilter;

            // Without a network the table keeps its columns and handlers but gets no data and no
            // network subscriptions.
            if (wfdNetwork == null)
            {
                return;
            }

            nodeWrappers.Clear();

            foreach (var node in wfdNetwork.WFDNodes)
            {
                var sourceNode = node as SourceNode;

                if (sourceNode != null)
                {
                    // Example: a source node that is not Constant and has definitions D1 and D2
                    // becomes two rows, (node, D1) and (node, D2); with no definitions, or when
                    // Constant, it becomes one plain row.
                    if (sourceNode.DimensionalDataType == DimensionalDataType.Constant || !sourceNode.DimensionalDataDefinitions.Any())
                    {
                        nodeWrappers.Add(new WFDNodeWrapper(node));
                    }
                    else
                    {
                        nodeWrappers.AddRange(sourceNode.DimensionalDataDefinitions.Select(dimensionalDataDefinition => new WFDNodeWrapper(node, dimensionalDataDefinition)));
                    }
                }
                else
                {
                    nodeWrappers.Add(new WFDNodeWrapper(node));
                }
            }

            // Node list changes and node property changes are forwarded to the handlers below,
            // which update nodeWrappers in place.
            wfdNetwork.Nodes.CollectionChanged += NodesCollectionChanged;
            wfdNetwork.Nodes.PropertyChanged += NodesPropertyChanged;

            // The BindingSource wraps this exact list instance; NodesCollectionChanged compares
            // against it to detect that the table is still showing this data.
            tableView.Data = new BindingSource
                                 {
                                     DataSource = nodeWrappers
                                 };
        }

        public void CleanUpTable(TableView tableView, WFDNetwork wfdNetwork)
        {
            // The list is dropped rather than cleared.
            nodeWrappers = null;

            tableView.ReadOnly = true;
            tableView.AutoGenerateColumns = true;

            tableView.InputValidator -= TableViewInputValidator;
            tableView.ReadOnlyCellFilter -= TableViewReadOnlyCellFilter;

            // Unsubscribing needs the same network instance that was passed to PrepareTable.
            if (wfdNetwork != null)
            {
                wfdNetwork.Nodes.CollectionChanged -= NodesCollectionChanged;
                wfdNetwork.Nodes.PropertyChanged -= NodesPropertyChanged;
            }

            this.tableView = null;
        }

        /// <summary>
        /// Handles two kinds of items: whole nodes added to or removed from the network, and
        /// dimensional data definitions added to or removed from a source node. The item is matched
        /// against each kind in turn, and RefreshTable runs after either kind is handled.
        /// </summary>
        private void NodesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            if ((!(tableView.Data is BindingSource)) || ((BindingSource)tableView.Data).DataSource != nodeWrappers) return;  // Makes sure we update the table as the underlying type

            var wfdNode = e.Item as IWFDNode;

            if (wfdNode != null)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangeAction.Add:
                        {
                            // A new node is appended as a single plain row.
                            nodeWrappers.Add(new WFDNodeWrapper(wfdNode));
                            break;
                        }

                    case NotifyCollectionChangeAction.Remove:
                        {
                            // A node can own several rows (one per definition), so every wrapper
                            // for it is removed.
                            var nodeWrappersFound = nodeWrappers.Where(nw => nw.Node == wfdNode).ToList();

                            foreach (var nodeWrapper in nodeWrappersFound.ToList())
                            {
                                nodeWrappers.Remove(nodeWrapper);
                            }

                            break;
                        }
                }

                if (RefreshTable != null)
                {
                    RefreshTable();
                }
            }

            // Checked separately from the node case above; an item that is neither kind changes
            // nothing.
            var dimensionalDataDefinition = e.Item as DimensionalDataDefinition;

            if (dimensionalDataDefinition != null)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangeAction.Add:
                        {
                            // First throws if no wrapped source node contains the definition.
                            var sourceNode = nodeWrappers.Select(nw => nw.Node).OfType<ISourceNode>().First(n => n.DimensionalDataDefinitions.Contains(dimensionalDataDefinition));

                            var sourceNodeWrappers = nodeWrappers.Where(nw => nw.Node == sourceNode).ToList();

                            // The new row goes directly after the node's last row. Example: rows
                            // [A, S, B]; S gets its first definition D1, so the index is 1 + 1 =
                            // 2. Count is 1, so plain row S is removed, giving [A, B], and the
                            // index becomes 1. Inserting gives [A, S/D1, B].
                            var indexOfSourceNode = nodeWrappers.IndexOf(sourceNodeWrappers.Last()) + 1;

                            // With exactly one definition the node was previously shown as a
                            // single plain row, which is replaced rather than kept alongside the
                            // new row.
                            if (sourceNode.DimensionalDataDefinitions.Count() == 1)
                            {
                                nodeWrappers.Remove(sourceNodeWrappers.First());

                                indexOfSourceNode--;
                            }

                            nodeWrappers.Insert(indexOfSourceNode, new WFDNodeWrapper(sourceNode, dimensionalDataDefinition));
                        }
                        break;

                    case NotifyCollectionChangeAction.Remove:
                        {
                            // Locates the row holding the removed definition; First throws if no
                            // row carries it.
                            var sourceNode = (SourceNode)nodeWrappers.First(nw => nw.DimensionalDataDefinition == dimensionalDataDefinition).Node;
                            var nodeWrapper = nodeWrappers.First(nw => nw.DimensionalDataDefinition == dimensionalDataDefinition);
                            var indexOfNodeWrapper = nodeWrappers.IndexOf(nodeWrapper);

                            nodeWrappers.RemoveAt(indexOfNodeWrapper);

                            // When the last definition is removed, a plain row takes its place at
                            // the same position so the node stays listed.
                            if (!sourceNode.DimensionalDataDefinitions.Any())
                            {
                                nodeWrappers.Insert(indexOfNodeWrapper, new WFDNodeWrapper(sourceNode));
                            }

                            break;
                        }
                }

                if (RefreshTable != null)
                {
                    RefreshTable();
                }
            }
        }

        /// <summary>
        /// Only a change of "DimensionalDataType" on a source node rebuilds rows, but RefreshTable
        /// runs for every property change of any node.
        /// </summary>
        private void NodesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DimensionalDataType")
            {
                var sourceNode = sender as ISourceNode;

                if (sourceNode != null)
                {
                    var sourceNodeWrappers = nodeWrappers.Where(nw => nw.Node == sourceNode).ToList();
                    // Rebuilt rows start where the node's first row was, keeping the node in place
                    // in the list; First throws if the node has no rows.
                    var indexOfSourceNode = nodeWrappers.IndexOf(sourceNodeWrappers.First());

                    foreach (var sourceNodeWrapper in sourceNodeWrappers)
                    {
                        nodeWrappers.Remove(sourceNodeWrapper);
                    }

                    // Same rule as in PrepareTable: one plain row, or one row per definition.
                    if (sourceNode.DimensionalDataType == DimensionalDataType.Constant ||
                        !sourceNode.DimensionalDataDefinitions.Any())
                    {
                        nodeWrappers.Insert(indexOfSourceNode, new WFDNodeWrapper(sourceNode));
                    }
                    else
                    {
                        foreach (
                            var dimensionalDataDefinition in sourceNode.DimensionalDataDefinitions)
                        {
                            // Incrementing the index keeps the rows in the order of
                            // DimensionalDataDefinitions.
                            nodeWrappers.Insert(indexOfSourceNode,
                                                new WFDNodeWrapper(sourceNode, dimensionalDataDefinition));
                            indexOfSourceNode++;
                        }
                    }
                }
            }

            if (RefreshTable != null)
            {
                RefreshTable();
            }
        }

        /// <summary>
        /// Returns a message and a validity flag. Only the Tag column is checked: a non-null value
        /// whose text is empty is rejected, and a null value or any other column passes with an
        /// empty message.
        /// </summary>
        private static ObraZo.Utils.Tuple<string, bool> TableViewInputValidator(TableViewCell tableViewCell, object value)
        {
            if (tableViewCell.Column.AbsoluteIndex == tagColumn && value != null && string.IsNullOrEmpty(value.ToString()))
            {
                return new ObraZo.Utils.Tuple<string, bool>(Properties.Resources.Tag_value_cannot_be_empty, false);
            }
            else
            {
                return new ObraZo.Utils.Tuple<string, bool>("", true);
            }
        }

        /// <summary>
        /// Returns true for cells that should not be edited. Id, Name and Tag fall to the default
        /// and stay editable; the descriptive and time columns are always locked.
        /// </summary>
        private bool TableViewReadOnlyCellFilter(TableViewCell arg)
        {
            switch (arg.Column.AbsoluteIndex)
            {
                case nodeTypeColumn:
                case waterBodyNameColumn:
                case xCoordinateColumn:
                case yCoordinateColumn:
                case calculationMethodColumn:
                case wfdTypeColumn:
                case dimensionalDataTypeColumn:
                case yearColumn:
                case periodColumn:
                    {
                        return true;
                    }
                // Volume and horizontal surface are editable only for rows that IsEmptyNote
                // accepts.
                case volumeColumn:
                    {
                        return IsEmptyNote(arg, nodeWrappers);
                    }
                case horizontalSurfaceColumn:
                    {
                        return IsEmptyNote(arg, nodeWrappers);
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns false (editable) only when the row's node is a SourceNode whose type is Constant
        /// or that has at least one definition. Non-source nodes, and source nodes that are not
        /// Constant and have no definitions, return true.
        /// </summary>
        private bool IsEmptyNote(TableViewCell arg, IList<WFDNodeWrapper> wfdNodeWrappers)
        {
            // The table row index is converted to a data source index because the visible row
            // order can differ from nodeWrappers.
            int index = tableView.GetDataSourceIndexByRowIndex(arg.RowIndex);
            var sourceNodeCurrent = wfdNodeWrappers[index].Node as SourceNode;
            if (sourceNodeCurrent != null)
            {
                if (sourceNodeCurrent.DimensionalDataType == DimensionalDataType.Constant || sourceNodeCurrent.DimensionalDataDefinitions.Any())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
