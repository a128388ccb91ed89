/*
 * Builds a per-year table of decision-tree ecological variables for the surface water units that
 * use regional knowledge rules, and keeps it in step with later network changes. PrepareTable
 * stores the table view, builds one row per year of each such unit's ecological function, and
 * fills the table once a knowledge base model is also set; whichever of PrepareTable or the
 * KnowledgeBaseModel setter runs last fills it. The list and two dictionaries keyed by ecological
 * function are changed together by the node collection and property change handlers, which also
 * edit the bound list directly before calling RefreshTable. CleanUpTable drops all of this state
 * and unsubscribes from the network it is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ObraZo.Controls.Swf.Table;
using ObraZo.Functions;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Extensions;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.WrapperObjects;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.Formatters
{
    /// <summary>
    /// Class is used to prepare a <see cref="TableView"/> to be able to visualize the DecisionTree variables of a <see cref="WFDNetwork"/>.
    /// </summary>
    internal class EcologicalVariablesNetworkDataTableFormatter : INetworkDataTableFormatter
    {
        /// <summary>
        /// Every add or remove in the handlers touches this list and both dictionaries together, so
        /// the three always hold the same functions; its items are what a changed Function is
        /// matched against.
        /// </summary>
        private EventedList<EcologicalFunction> ecologicalFunctionList; // List of all ecologicalFunctions in the relevant WFDNetworks
        private Dictionary<EcologicalFunction, SurfaceWaterUnit> surfaceWaterUnitDictionary; // Dictionary where the SurfaceWaterUnit can be reterieved using an EcologicalFuncion as key
        private Dictionary<EcologicalFunction, List<EcologicalVariablesWrapperBindingListRow>> ecologicalVariablesWrapperDictionary; // Dictionary where a list of EcologicalVariablesWrappers can be reterieved using an EcologicalFuncion as key
        private EcologicalVariablesWrapperBindingList wrapperBindingList; // BindingList holding all the EcologicalVariablesWrappers, we use this BindingList as data source for the tableView
        private TableView tableView;
        private IKnowledgeBaseModel knowledgeBaseModel;

        public IKnowledgeBaseModel KnowledgeBaseModel
        {
            set
            {
                knowledgeBaseModel = value;
                // Does nothing visible until PrepareTable has built the rows, because
                // FillTableView returns early without them.
                FillTableView();
            }
        }

        /// <summary>
        /// Method that fills the data source for the <see cref="TableView"/>.
        /// </summary>
        private void FillTableView()
        {
            // Returns early when no model is set, PrepareTable has not run, or no unit qualified;
            // in each case the table keeps whatever data it had.
            if (knowledgeBaseModel == null || ecologicalVariablesWrapperDictionary == null || ecologicalVariablesWrapperDictionary.Count == 0)
            {
                return;
            }

            wrapperBindingList = new EcologicalVariablesWrapperBindingList {KnowledgeBaseModel = knowledgeBaseModel};
            // Flattens each unit's per-year rows into one list; row order follows the dictionary's
            // enumeration order.
            wrapperBindingList.AddRange(ecologicalVariablesWrapperDictionary.Values.SelectMany(list => list.Select(wrapper => wrapper)));
            tableView.Data = wrapperBindingList;

            // Runs after Data is assigned, so it acts on the columns present for the new data
            // source; the first four columns keep their default formatting.
            for (int i = 4; i < tableView.Columns.Count; i++)
            {
                tableView.Columns[i].CustomFormatter = new HideFloatFormatter(Single.NaN);
            }

            tableView.BestFitColumns();
        }

        /// <summary>
        /// Optional callback invoked after the handlers change the rows; a null value is skipped.
        /// </summary>
        public Action RefreshTable { get; set; }

        public void PrepareTable(TableView tableView, WFDNetwork wfdNetwork)
        {
            // The view must be stored before FillTableView, which writes to it, and before any
            // handler runs, since the handlers read its Data.
            this.tableView = tableView;
            CreateEcologicalVariableWrappers(wfdNetwork);
            FillTableView();

            // Subscriptions come after the initial build, so the build itself raises nothing here;
            // the property handler receives changes from both Function and SurfaceWaterUnit
            // senders.
            wfdNetwork.Nodes.CollectionChanged += HandleCollectionChangedForEcologicalVariables;
            ((INotifyPropertyChange)wfdNetwork.Nodes).PropertyChanged += HandlePropertyChangedForEcologicalVariables;
        }

        /// <summary>
        /// Clears every field so a later PrepareTable starts fresh; the handlers must be removed
        /// from the same network they were added to.
        /// </summary>
        public void CleanUpTable(TableView tableView, WFDNetwork wfdNetwork)
        {
            this.wrapperBindingList = null;
            this.ecologicalFunctionList = null;
            this.surfaceWaterUnitDictionary = null;
            this.ecologicalVariablesWrapperDictionary = null;
            this.tableView = null;

            wfdNetwork.Nodes.CollectionChanged -= HandleCollectionChangedForEcologicalVariables;
            ((INotifyPropertyChange)wfdNetwork.Nodes).PropertyChanged -= HandlePropertyChangedForEcologicalVariables;
        }

        private void CreateEcologicalVariableWrappers(WFDNetwork wfdNetwork)
        {
            // Units using any other calculation method get no rows; this query is enumerated once,
            // by the loop below.
            var surfaceWaterUnitList = wfdNetwork.SurfaceWaterUnits.Where(swu => swu.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules);
            ecologicalFunctionList = new EventedList<EcologicalFunction>();
            surfaceWaterUnitDictionary = new Dictionary<EcologicalFunction, SurfaceWaterUnit>();
            ecologicalVariablesWrapperDictionary = new Dictionary<EcologicalFunction, List<EcologicalVariablesWrapperBindingListRow>>();

            foreach (var swUnit in surfaceWaterUnitList)
            {
                // Assumes the ecological data of a unit using regional knowledge rules is
                // DecisionTreeData, otherwise the cast throws; two units sharing one function
                // would make the dictionary Add throw.
                var ecologicalFunction = ((DecisionTreeData)swUnit.EcologicalData).EcologicalFunction;
                ecologicalFunctionList.Add(ecologicalFunction);
                surfaceWaterUnitDictionary.Add(ecologicalFunction, swUnit);

                AddWrappersForSurfaceWaterUnit(ecologicalFunction, swUnit);
            }
        }

        /// <summary>
        /// Creates one row per year of the function, each bound to the unit; a function with years
        /// 2010 and 2011 gives two rows.
        /// </summary>
        private void AddWrappersForSurfaceWaterUnit(EcologicalFunction ecologicalFunction, SurfaceWaterUnit surfaceWaterUnit)
        {
            var wrapperList = new List<EcologicalVariablesWrapperBindingListRow>();
            ecologicalVariablesWrapperDictionary.Add(ecologicalFunction, wrapperList);
            wrapperList.AddRange(ecologicalFunction.Years.Select(y => new EcologicalVariablesWrapperBindingListRow(y, surfaceWaterUnit)));
        }

        /// <summary>
        /// This method takes charge when there is a change within a WFDNetwork's Nodes-list.
        /// </summary>
        /// <param name="sender">The WFDNetwork's Nodes-list.</param>
        /// <param name="e">The event arguments.</param>
        private void HandleCollectionChangedForEcologicalVariables(object sender, NotifyCollectionChangingEventArgs e)
        {

            // Changes to nodes that are not surface water units are ignored and do not trigger a
            // refresh.
            if (!(e.Item is SurfaceWaterUnit))
            {
                return;
            }

            var surfaceWaterUnit = (SurfaceWaterUnit)e.Item;

            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    // A newly added unit is registered with an empty row list and nothing is added
                    // to the bound list; its rows appear later, one per year, through the property
                    // handler's growing-count branch.
                    if (surfaceWaterUnit.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules)
                    {
                        var ecologicalFunction = ((DecisionTreeData)surfaceWaterUnit.EcologicalData).EcologicalFunction;
                        ecologicalFunctionList.Add(ecologicalFunction);
                        surfaceWaterUnitDictionary.Add(ecologicalFunction, surfaceWaterUnit);
                        ecologicalVariablesWrapperDictionary.Add(ecologicalFunction, new List<EcologicalVariablesWrapperBindingListRow>());
                    }
                    break;
                case NotifyCollectionChangeAction.Remove:
                    // Finds the function by reference equality on the unit with a linear scan; a
                    // unit that was never registered yields null and nothing is removed.
                    var surfaceWaterUnitKey = surfaceWaterUnitDictionary.Keys.FirstOrDefault(k => surfaceWaterUnitDictionary[k] == surfaceWaterUnit);
                    if (surfaceWaterUnitKey != null)
                    {
                        var listWrapper = ecologicalVariablesWrapperDictionary[surfaceWaterUnitKey];
                        ecologicalFunctionList.Remove(surfaceWaterUnitKey);
                        surfaceWaterUnitDictionary.Remove(surfaceWaterUnitKey);
                        ecologicalVariablesWrapperDictionary.Remove(surfaceWaterUnitKey);
                        // The unit's rows are taken out of the bound list so the table stops
                        // showing them.
                        listWrapper.ForEach(wrapper => wrapperBindingList.Remove(wrapper));
                    }
                    break;
            }

            if (RefreshTable != null)
            {
                RefreshTable();
            }
        }

        /// <summary>
        /// This method takes charge when there is a change within a WFDNetwork's Nodes-list or within a SurfaceWaterUnit.
        /// This also takes care of changes in EcologicalFunctions (attached to a  SurfaceWaterUnit) which are part of a WFDNetwork's Nodes-list.
        /// </summary>
        /// <param name="sender">The WFDNetwork's Nodes-list or the SurfaceWaterUnit.</param>
        /// <param name="e">The event arguments.</param>
        private void HandlePropertyChangedForEcologicalVariables(object sender, PropertyChangedEventArgs e)
        {
            // Before the table has been filled, property changes are ignored entirely, including
            // the refresh at the end.
            if (!(tableView.Data is EcologicalVariablesWrapperBindingList))
            {
                return;
            }

            if (sender is Function)
            {
                // A changed Function is matched to the registered ecological function that holds
                // it, by reference, among its Arguments.
                var ecologicalFunction = ecologicalFunctionList.FirstOrDefault(l => l.Arguments.Any(c => (object)c == sender));
                if (ecologicalFunction != null)
                {
                    var years = ecologicalFunction.Years;
                    var wrappers = ecologicalVariablesWrapperDictionary[ecologicalFunction];
                    // Equal counts are treated as one year being replaced. With rows for 2010 and
                    // 2011 and years now 2010 and 2012, the 2011 row is relabelled 2012; if no row
                    // has a missing year, the method returns without refreshing.
                    if (years.Count() == wrappers.Count)
                    {
                        if (years.Count() == 0)
                        {
                            return;
                        }
                        var oldWrapper = wrappers.FirstOrDefault(wrapper => !years.Contains(wrapper.Year));
                        if (oldWrapper == null)
                        {
                            return;
                        }
                        var newYear = years.First(y => !wrappers.Any(wrapp => wrapp.Year == y));
                        oldWrapper.Year = newYear;
                    }
                    else if (years.Count() > wrappers.Count)
                    {
                        // More years than rows: one row is created for the first year that has no
                        // row and is added to both the unit's list and the bound list. With years
                        // 2010, 2011, 2012 and rows 2010, 2011, a 2012 row is added; only one row
                        // is added per event.
                        var wrapperYears = wrappers.Select(wrapper => wrapper.Year);
                        var newYear = years.First(y => !wrapperYears.Contains(y));
                        var newWrapper = new EcologicalVariablesWrapperBindingListRow(newYear, surfaceWaterUnitDictionary[ecologicalFunction]);
                        wrappers.Add(newWrapper);
                        ((EcologicalVariablesWrapperBindingList) tableView.Data).Add(newWrapper);
                    }
                    else
                    {
                        // Fewer years than rows: the first row whose year is gone is removed from
                        // both lists, again one row per event.
                        var wrapperYears = wrappers.Select(wrapper => wrapper.Year);
                        var oldYear = wrapperYears.First(y => !years.Contains(y));
                        var oldWrapper = wrappers.First(wrapper => wrapper.Year == oldYear);
                        wrappers.Remove(oldWrapper);

                        ((EcologicalVariablesWrapperBindingList)tableView.Data).Remove(oldWrapper);
                    }

                    // Refreshes only when a registered function was matched.
                    if (RefreshTable != null)
                    {
                        RefreshTable();
                    }
                }
            }

            // Switching a unit to regional knowledge rules registers its function with an empty
            // row list unless it is already known; switching away unregisters it and removes its
            // rows from the bound list.
            if (sender is SurfaceWaterUnit && e.PropertyName == "EcologyCalculationMethod")
            {
                var surfaceWaterUnit = (SurfaceWaterUnit) sender;
                if (surfaceWaterUnit.EcologyCalculationMethod == EcologyCalculationMethod.RegionalKnowledgeRules)
                {
                    var ecologicalFunction = ((DecisionTreeData)surfaceWaterUnit.EcologicalData).EcologicalFunction;
                    if (!surfaceWaterUnitDictionary.ContainsKey(ecologicalFunction))
                    {
                        ecologicalFunctionList.Add(ecologicalFunction);
                        surfaceWaterUnitDictionary.Add(ecologicalFunction, surfaceWaterUnit);
                        ecologicalVariablesWrapperDictionary.Add(ecologicalFunction, new List<EcologicalVariablesWrapperBindingListRow>());
                    }
                }
                else
                {
                    var surfaceWaterUnitKey = surfaceWaterUnitDictionary.Keys.FirstOrDefault(k => surfaceWaterUnitDictionary[k] == surfaceWaterUnit);
                    if (surfaceWaterUnitKey != null)
                    {
                        var wrappers = ecologicalVariablesWrapperDictionary[surfaceWaterUnitKey];
                        var bindingList = (EcologicalVariablesWrapperBindingList) tableView.Data;

                        ecologicalFunctionList.Remove(surfaceWaterUnitKey);
                        surfaceWaterUnitDictionary.Remove(surfaceWaterUnitKey);
                        ecologicalVariablesWrapperDictionary.Remove(surfaceWaterUnitKey);
                        wrappers.ForEach(wrapper => bindingList.Remove(wrapper));
                    }
                }

                
            }
            // Runs for every property change that passes the guard, so a matched Function change
            // refreshes both here and above.
            if (RefreshTable != null)
            {
                RefreshTable();
            }
        }
    }
}
