/*
 * Shows one tree item of a network as a read-only table. Setting Data picks a formatter by the
 * item's type, which fills and shapes the table from the item's network. The same formatter later
 * undoes that setup when the item changes or the view is suspended. WFDProject can be set before
 * or after Data, because the Data setter hands the stored project to each new formatter. Moving
 * the focused row to a node or link raises SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Table;
using ObraZo.Utils.Threading;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.Formatters;
using DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.WrapperObjects;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView
{
    public partial class NetworkTreeViewItemView : UserControl, ISuspendableView, IWFDProjectView
    {
        private bool suspended;
        private IWFDProject wfdProject;
        /// <summary>
        /// Chosen in the Data setter from the item type, and null while no item is shown.
        /// </summary>
        private INetworkDataTableFormatter tableFormatter;
        private WFDNetworkTreeViewItem wfdNetworkTreeViewItem;
        /// <summary>
        /// Refreshes the table data and fits the column widths. It is configured with a 500 delay,
        /// fire-last-only, and synchronized on this control.
        /// </summary>
        private readonly DelayedEventHandler<EventArgs> refreshTableView;

        public NetworkTreeViewItemView()
        {
            InitializeComponent();
            refreshTableView = 
                new DelayedEventHandler<EventArgs>((sender, args) => { tableView.RefreshData(); tableView.BestFitColumns(); })
                { FireLastEventOnly = true, Delay = 500, SynchronizingObject = this };
            // Turns the focused row into a SelectionChanged event.
            tableView.FocusedRowChanged += TableViewFocusedRowChanged;
        }

        /// <summary>
        /// Raised, as by the schematic network editor, with the list of the node or link of the
        /// row the user moved to.
        /// </summary>
        public event EventHandler SelectionChanged;
        
        public object Data
        {
            get
            {
                return wfdNetworkTreeViewItem;
            }
            set
            {
                // The old formatter cleans up with the old item's network before the item
                // reference is replaced. Rows and columns are then cleared, so the next formatter
                // starts from an empty table.
                if (wfdNetworkTreeViewItem != null)
                {
                    tableFormatter.CleanUpTable(tableView, wfdNetworkTreeViewItem.Network);
                    tableFormatter = null;
                    
                    ClearTableView();
                }

                // The cast throws InvalidCastException for a value of any other type. A null value
                // leaves the view empty.
                wfdNetworkTreeViewItem = (WFDNetworkTreeViewItem)value;

                if (wfdNetworkTreeViewItem != null)
                {
                    tableFormatter = GetTableDefinition(wfdNetworkTreeViewItem);
                    tableFormatter.PrepareTable(tableView, wfdNetworkTreeViewItem.Network);
                    // The new formatter gets the project the view already has, once it has its table.
                    if (wfdProject != null)
                    {
                        WFDProject = wfdProject;
                    }
                }

                // Column widths are fitted even when the view has been emptied.
                tableView.BestFitColumns();
            }
        }

        /// <summary>
        /// Always the table icon, and the setter ignores the value.
        /// </summary>
        public Image Image
        {
            get
            {
                return Resources.table;
            }
            set
            {
            }
        }

        /// <summary>
        /// The view does nothing to bring an item into view.
        /// </summary>
        public void EnsureVisible(object item)
        {
        }

        public ViewInfo ViewInfo { get; set; }

        public IWFDProject WFDProject
        {
            get
            {
                return wfdProject; 
            }
            set
            {
                wfdProject = value;

                // Only the ecological and the two emissions formatters take anything from the
                // project. For the nodes and links formatters the value is only stored.
                if (tableFormatter is EcologicalVariablesNetworkDataTableFormatter && wfdProject != null)
                {
                    ((EcologicalVariablesNetworkDataTableFormatter) tableFormatter).KnowledgeBaseModel = wfdProject.KnowledgeBaseModel;
                }
                var pointSourceNetworkDataTableFormatter = tableFormatter 
                    as EmissionsNetworkDataTableFormatter<PointSource>;
                if (pointSourceNetworkDataTableFormatter != null)
                {
                    pointSourceNetworkDataTableFormatter.WFDProject = wfdProject;
                }
                var diffuseSourceNetworkDataTableFormatter = tableFormatter 
                    as EmissionsNetworkDataTableFormatter<DiffuseSource>;
                if (diffuseSourceNetworkDataTableFormatter != null)
                {
                    diffuseSourceNetworkDataTableFormatter.WFDProject = wfdProject;
                }
            }
        }

        /// <summary>
        /// Both branches use the current formatter and item, so Data must hold an item before this
        /// is set. Suspending undoes the formatter's table setup, and resuming prepares the table
        /// again.
        /// </summary>
        public bool Suspended
        {
            get
            {
                return suspended;
            }
            set
            {
                suspended = value;
                if (suspended)
                {
                    tableFormatter.CleanUpTable(tableView, wfdNetworkTreeViewItem.Network);
                }
                else
                {
                    tableFormatter.PrepareTable(tableView, wfdNetworkTreeViewItem.Network);
                }
            }
        }

        /// <summary>
        /// Maps the interface's Visible onto the control's own Visible.
        /// </summary>
        bool IView.Visible
        {
            get { return Visible; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The delayed handler is switched off and disposed only in the same branch as the
                // designer components.
                refreshTableView.Enabled = false;
                refreshTableView.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Maps each item type to a new formatter instance, so every Data assignment gets its own
        /// formatter.
        /// </summary>
        private static INetworkDataTableFormatter GetTableDefinition(WFDNetworkTreeViewItem networkTreeViewItem)
        {
            switch (networkTreeViewItem.WFDNetworkTreeViewItemType)
            {
                case WFDNetworkTreeViewItemType.Nodes:
                    return new NodesNetworkDataTableFormatter();
                case WFDNetworkTreeViewItemType.LinksAndFlows:
                    return new LinksNetworkDataTableFormatter();
                case WFDNetworkTreeViewItemType.EcologicalVariables:
                    return new EcologicalVariablesNetworkDataTableFormatter();
                case WFDNetworkTreeViewItemType.PointSources:
                    return new EmissionsNetworkDataTableFormatter<PointSource>();
                case WFDNetworkTreeViewItemType.DiffuseSources:
                    return new EmissionsNetworkDataTableFormatter<DiffuseSource>();
                default:
                    // Any item type not listed above throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void TableViewFocusedRowChanged(object sender, EventArgs e)
        {
            var row = tableView.CurrentFocusedRowObject;
            // A node row gives its Node and a link row gives its WFDLink. Any other row object
            // gives null, and no event is raised.
            var item = row is WFDNodeWrapper ? ((WFDNodeWrapper) row).Node
                           : row is LinkAndFlowWrapper ? (object) ((LinkAndFlowWrapper) row).WFDLink : null;
            // rows the table itself moves to (when it is filled) are not the user's choice
            if (item != null && tableView.ContainsFocus && SelectionChanged != null)
            {
                SelectionChanged(new List<object> { item }, EventArgs.Empty);
            }
        }

        private void ClearTableView()
        {
            // When the bound data is a binding list, clearing it empties the list object itself,
            // not just the table's view of it.
            var bindingList = tableView.Data as IBindingList;
            if (bindingList != null)
            {
                bindingList.Clear();
            }
            
            tableView.Data = null;
            // Dropping the columns keeps the previous item type's columns out of the next table.
            tableView.Columns.Clear();
        }
    }
}
