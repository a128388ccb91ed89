using System;
using System.Collections.Generic;
using ObraZo.Controls.Swf.Table;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses;
using DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.WrapperObjects;
using System.Windows.Forms;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.Formatters
{
    public class EmissionsNetworkDataTableFormatter<T> : INetworkDataTableFormatter where T : ISource
    {
        private WFDNetwork network;
        private TableView tableView;
        private IWFDProject wfdProject;

        /// <summary>
        /// Recreated by FillTableView; RefreshTableData only swaps its DataSource, so the table
        /// stays bound to the same BindingSource.
        /// </summary>
        private BindingSource networkEmissionBindingSource;

        public IWFDProject WFDProject
        {
            set
            {
                // Handlers move from the old project's substance list to the new one, so the old
                // project no longer triggers refreshes. The table is then refilled, since the
                // emission list takes the project; FillTableView uses tableView, so PrepareTable
                // must have run first.
                if (wfdProject != null)
                {
                    wfdProject.UserDefinedSubstances.CollectionChanged -= UserDefinedSubstancesCollectionChanged;
                    wfdProject.UserDefinedSubstances.PropertyChanged -= UserDefinedSubstancesPropertyChanged;
                }

                wfdProject = value;

                if (wfdProject != null)
                {
                    wfdProject.UserDefinedSubstances.CollectionChanged += UserDefinedSubstancesCollectionChanged;
                    wfdProject.UserDefinedSubstances.PropertyChanged += UserDefinedSubstancesPropertyChanged;
                }

                FillTableView();
            }
        }

        public Action RefreshTable { get; set; }

        private void FillTableView()
        {
            if (networkEmissionBindingSource != null)
            {
                networkEmissionBindingSource.Clear();
                networkEmissionBindingSource.DataSource = null;
            }

            networkEmissionBindingSource = new BindingSource { DataSource = CreateEmissionList(network) };
            tableView.Data = networkEmissionBindingSource;

            // Only an exact DiffuseSource type argument counts, because the types are compared
            // with ==.
            bool isDiffuse = (typeof(T) == typeof(DiffuseSource));

            //boundary and fraction not appliccable for diffuse
            tableView.Columns[2].Visible = !isDiffuse; //boundary
            tableView.Columns[3].Visible = !isDiffuse; //fraction

            tableView.Columns[6].DisplayFormat = "G"; //value

            tableView.BestFitColumns(false);
        }

        public void PrepareTable(TableView tableView, WFDNetwork wfdNetwork)
        {
            this.tableView = tableView;
            network = wfdNetwork;

            // Columns come from the bound item type, which is why CreateEmissionList falls back to
            // a Type when there are no emissions.
            tableView.AutoGenerateColumns = true;
            tableView.ReadOnly = true;

            FillTableView();

            wfdNetwork.CollectionChanged += EmissionsNetworkDataTableFormatterCollectionChanged;
            wfdNetwork.PropertyChanged += EmissionsNetworkDataTableFormatterPropertyChanged;

            // Removing before adding leaves each handler attached once, even if the WFDProject
            // setter already attached it.
            if (wfdProject != null)
            {
                wfdProject.UserDefinedSubstances.CollectionChanged -= UserDefinedSubstancesCollectionChanged;
                wfdProject.UserDefinedSubstances.PropertyChanged -= UserDefinedSubstancesPropertyChanged;
                wfdProject.UserDefinedSubstances.CollectionChanged += UserDefinedSubstancesCollectionChanged;
                wfdProject.UserDefinedSubstances.PropertyChanged += UserDefinedSubstancesPropertyChanged;
            }
        }

        public void CleanUpTable(TableView tableView, WFDNetwork wfdNetwork)
        {
            // Undoes PrepareTable; network is cleared, but tableView and wfdProject stay set.
            tableView.Data = null;
            tableView.AutoGenerateColumns = false;
            wfdNetwork.CollectionChanged -= EmissionsNetworkDataTableFormatterCollectionChanged;
            wfdNetwork.PropertyChanged -= EmissionsNetworkDataTableFormatterPropertyChanged;
            if (wfdProject != null)
            {
                wfdProject.UserDefinedSubstances.CollectionChanged -= UserDefinedSubstancesCollectionChanged;
                wfdProject.UserDefinedSubstances.PropertyChanged -= UserDefinedSubstancesPropertyChanged;
            }
            network = null;
        }

        private object CreateEmissionList(WFDNetwork wfdNetwork)
        {
            // Create wrapped emission list (one wrapper for each emission).
            var networkEmissionList = new NetworkEmissionList
            {
                SourceFilter = typeof(T),
                Network = wfdNetwork,
                WFDProject = wfdProject
            };

            // With zero emissions the BindingSource gets the NetworkEmissionWrapper type, which
            // still exposes that type's properties, so the columns and the indexes used in
            // FillTableView exist with no rows.
            return networkEmissionList.Count == 0 ? typeof(NetworkEmissionWrapper) : (object)networkEmissionList;
        }

        [InvokeRequired]
        void EmissionsNetworkDataTableFormatterCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Only changes to evented emission lists trigger a rebuild; other network collection
            // changes are ignored.
            if (!(sender is IEventedList<Emission>))
                return;

            RefreshTableData();
        }

        void EmissionsNetworkDataTableFormatterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Rebuilds only for emissions, substances, sources, nodes or emission types; other
            // senders are ignored.
            if (!(sender is Emission) && !(sender is Substance) && !(sender is ISource) && !(sender is WFDNode) &&
                !(sender is SourceEmissionType))
                return;

            RefreshTableData();
        }

        void UserDefinedSubstancesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only renames of user-defined substances trigger a rebuild.
            if (e.PropertyName != "Name")
                return;
            RefreshTableData();
        }

        void UserDefinedSubstancesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Only removals trigger a rebuild; adds and other actions are ignored.
            if (e.Action != NotifyCollectionChangeAction.Remove)
                return;
            RefreshTableData();
        }

        private void RefreshTableData()
        {
            // Any accepted change rebuilds the whole list; the optional callback runs once the new
            // data is in place.
            networkEmissionBindingSource.DataSource = CreateEmissionList(network);
            if (RefreshTable != null)
            {
                RefreshTable();
            }
        }
    }
}
