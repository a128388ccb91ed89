/*
 * Shows one table row per link and flow pair, plus a placeholder row for each link without flows,
 * and keeps those rows in step with changes to the network's branches. PrepareTable declares eight
 * fixed columns, builds the wrappers into linkAndFlowWrapperDictionary and binds a flattened list
 * of them. The collection handler then adds and removes wrappers incrementally in both the
 * dictionary and that bound list instead of rebuilding. Property changes only call the
 * RefreshTable callback. CleanUpTable drops the dictionary, the stored fields and both handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls.Swf.Table;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches;
using DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.WrapperObjects;
using System.Collections;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.Formatters
{
    public class LinksNetworkDataTableFormatter : INetworkDataTableFormatter
    {
        /// <summary>
        /// For each link, either one wrapper per flow or a single wrapper with a null flow. The
        /// bound list must hold exactly these wrappers, so every update changes both.
        /// </summary>
        private Dictionary<IWFDLink, List<LinkAndFlowWrapper>> linkAndFlowWrapperDictionary;
        private TableView tableView;
        private WFDNetwork wfdNetwork;

        public Action RefreshTable { get; set; }

        public void PrepareTable(TableView tableView, WFDNetwork wfdNetwork)
        {
            // Columns are declared by hand, and the indexes below follow this order: 4 is
            // FlowValue, 6 is FlowYear, 7 is FlowPeriod.
            tableView.AutoGenerateColumns = false;
            tableView.AddColumn("LinkId", Properties.Resources.NetworkTreeViewItemView_SetLinksAndFlowsToTable_LinkId);
            tableView.AddColumn("Tag", Properties.Resources.NetworkTreeViewItemView_SetLinksAndFlowsToTable_Tag);
            tableView.AddColumn("FromNode", Properties.Resources.NetworkTreeViewItemView_SetLinksAndFlowsToTable_FromNode);
            tableView.AddColumn("ToNode", Properties.Resources.NetworkTreeViewItemView_SetLinksAndFlowsToTable_ToNode);
            tableView.AddColumn("FlowValue", Properties.Resources.NetworkTreeViewItemView_SetLinksAndFlowsToTable_FlowValue);
            tableView.AddColumn("IsPercentage", Properties.Resources.NetworkTreeViewItemView_SetLinksAndFlowsToTable_Percentage);
            tableView.AddColumn("FlowYear", Properties.Resources.NetworkTreeViewItemView_SetLinksAndFlowsToTable_FlowYear);
            tableView.AddColumn("FlowPeriod", Properties.Resources.NetworkTreeViewItemView_SetLinksAndFlowsToTable_FlowPeriod);

            tableView.Columns[4].CustomFormatter = new HideFloatFormatter(float.NaN);
            tableView.Columns[6].CustomFormatter = new HideIntFormatter(Int32.MinValue);
            tableView.Columns[7].CustomFormatter = new HideIntFormatter(Int32.MinValue);

            // The dictionary must exist before binding, because the bound list is flattened from
            // its values.
            CreateLinkAndFlowWrappers(wfdNetwork);

            // SelectMany flattens the per-link lists into one new List. For example, a link with 2
            // flows and a link with none give 2 + 1 = 3 rows. The handler later casts DataSource
            // back to this List type.
            tableView.Data = new BindingSource
            {
                DataSource = linkAndFlowWrapperDictionary.Values.SelectMany(list => from wrapper in list select wrapper).ToList()
            };

            // Stored for the handlers, which are attached only after the data is bound.
            this.tableView = tableView;
            this.wfdNetwork = wfdNetwork;

            wfdNetwork.Branches.CollectionChanged += HandleCollectionChangedForLinksAndFlows;
            wfdNetwork.Branches.PropertyChanged += HandlePropertyChangedForLinksAndFlows;
        }

        public void CleanUpTable(TableView tableView, WFDNetwork wfdNetwork)
        {
            // Turns column generation back on, which PrepareTable had switched off; the bound data
            // stays in the table.
            linkAndFlowWrapperDictionary = null;
            tableView.AutoGenerateColumns = true;
            wfdNetwork.Branches.CollectionChanged -= HandleCollectionChangedForLinksAndFlows;
            wfdNetwork.Branches.PropertyChanged -= HandlePropertyChangedForLinksAndFlows;
            this.tableView = null;
            this.wfdNetwork = null;
        }

        private void CreateLinkAndFlowWrappers(WFDNetwork wfdNetwork)
        {
            // Create wrapped link and flow list (one wrapper for each link/flow combination).
            IEnumerable<IWFDLink> allLinks = wfdNetwork.WFDLinks;
            linkAndFlowWrapperDictionary = new Dictionary<IWFDLink, List<LinkAndFlowWrapper>>();

            foreach (IWFDLink wfdLink in allLinks)
            {
                AddWrappersForLink(wfdLink);
            }
        }

        private List<LinkAndFlowWrapper> AddWrappersForLink(IWFDLink link)
        {
            var list = new List<LinkAndFlowWrapper>();
            // Dictionary.Add throws on a duplicate key, so each link may be added only once.
            linkAndFlowWrapperDictionary.Add(link, list);

            // A link without flows still gets one row through a placeholder with a null flow.
            if (link.Flows.Count == 0)
            {
                list.Add(new LinkAndFlowWrapper(link, null));
            }
            else
            {
                list.AddRange(from f in link.Flows select new LinkAndFlowWrapper(link, f));
            }

            return list;
        }

        private void HandleCollectionChangedForLinksAndFlows(object sender, NotifyCollectionChangingEventArgs e)
        {
            if ((! (e.Item is IWFDLink)) &&
                (!(e.Item is Flow && sender is EventedList<Flow>)))
                // If sender is not an EventedList<Flow> then we can't identify the containing link.
            {
                return;
            }

            // Incremental edits only make sense on the List bound in PrepareTable; with any other
            // data the handler stops.
            if (tableView.Data == null || !(tableView.Data is BindingSource) || ((BindingSource)tableView.Data).DataSource == null ||
                !(((BindingSource)tableView.Data).DataSource is List<LinkAndFlowWrapper>))
            {
                return;
            }

            List<LinkAndFlowWrapper> linkAndFlowWrappers = (List<LinkAndFlowWrapper>)((BindingSource)tableView.Data).DataSource;

            if (e.Item is IWFDLink)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangeAction.Add:
                        // The new link's wrappers, one per flow or a placeholder, go into the
                        // dictionary and are appended to the bound list.
                        List<LinkAndFlowWrapper> list = AddWrappersForLink((IWFDLink)e.Item);
                        linkAndFlowWrappers.AddRange(list);
                        break;
                    case NotifyCollectionChangeAction.Remove:
                        // All of the link's wrappers leave the bound list before its dictionary
                        // entry is removed.
                        linkAndFlowWrapperDictionary[(IWFDLink)e.Item].ForEach(wrapper => linkAndFlowWrappers.Remove(wrapper));
                        linkAndFlowWrapperDictionary.Remove((IWFDLink)e.Item);
                        break;
                }
            }
            else
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangeAction.Add:
                        // The owner is the first link whose Flows already contains the flow; First
                        // throws if no link contains it.
                        IWFDLink link = wfdNetwork.WFDLinks.First(l => l.Flows.Contains((Flow)e.Item));
                        var flowWrapper = new LinkAndFlowWrapper(link, (Flow) e.Item);
                        linkAndFlowWrapperDictionary[link].Add(flowWrapper);
                        linkAndFlowWrappers.Add(flowWrapper);
                        // Example: a flowless link had one placeholder; after its first flow
                        // arrives it holds the new wrapper, and the placeholder is removed from
                        // both collections, leaving one row.
                        LinkAndFlowWrapper emptyFlowWrapper = linkAndFlowWrapperDictionary[link].FirstOrDefault(wrpper => wrpper.Flow == null);
                        if (emptyFlowWrapper != null)
                        {
                            linkAndFlowWrappers.Remove(emptyFlowWrapper);
                            linkAndFlowWrapperDictionary[link].Remove(emptyFlowWrapper);
                        }
                        break;
                    case NotifyCollectionChangeAction.Remove:
                        // The wrapper is matched by reference equality of its Flow with the
                        // removed item.
                        LinkAndFlowWrapper linkAndFlowWrapper = linkAndFlowWrappers.First(wrpper => (object)wrpper.Flow == e.Item);
                        IWFDLink wfdLink = linkAndFlowWrapper.WFDLink;
                        linkAndFlowWrapperDictionary[wfdLink].Remove(linkAndFlowWrapper);
                        linkAndFlowWrappers.Remove(linkAndFlowWrapper);
                        // When the last flow is removed, a placeholder is added back so the link
                        // keeps one row.
                        if (linkAndFlowWrapperDictionary[linkAndFlowWrapper.WFDLink].Count == 0)
                        {
                            var wrapper = new LinkAndFlowWrapper(wfdLink, null);
                            linkAndFlowWrapperDictionary[wfdLink].Add(wrapper);
                            linkAndFlowWrappers.Add(wrapper);
                        }
                        break;
                }
            }

            // Also reached for actions other than Add and Remove, which change no data.
            if (RefreshTable != null)
            {
                RefreshTable();
            }
        }

        private void HandlePropertyChangedForLinksAndFlows(object sender, PropertyChangedEventArgs e)
        {
            // Property changes leave the wrappers as they are; only the optional callback runs.
            if (RefreshTable != null)
            {
                RefreshTable();
            }
        }
    }
}
