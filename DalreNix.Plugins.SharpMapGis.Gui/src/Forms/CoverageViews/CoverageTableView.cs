/*
 * Shows a coverage as a grid in a WinForms user control, and serves as its layer editor and time
 * navigation target. Assigning Data unsubscribes from the previous coverage and disposes its
 * binding list. It then subscribes to the new coverage's events, derives the rendered coverage (a
 * time-filtered view when the coverage is time dependent) and builds the table over a binding list
 * type chosen by coverage kind. Time navigation writes the chosen time into the rendered
 * coverage's time filter, and refreshes the list only when the time values changed in between.
 * Selection is mapped both ways between table rows and features.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Controls.Swf.Editors;
using ObraZo.Controls.Swf.Table;
using ObraZo.Functions;
using ObraZo.Functions.Binding;
using ObraZo.Functions.Generic;
using ObraZo.Functions.Filters;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Extensions.Networks;
using SharpMap.Api.Layers;
using NetTopologySuite.Extensions.Coverages;
using INetworkLocation = GeoAPI.Extensions.Coverages.INetworkLocation;
using SnappingMode = ObraZo.Utils.SnappingMode;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.CoverageViews
{
    public class CoverageTableView : UserControl, ILayerEditorView, ITimeNavigatable
    {
        /// <summary>
        /// Set when the coverage's time values change and cleared once UpdateTableView has
        /// refreshed the binding list against the new filter time.
        /// </summary>
        private bool tableViewDataOutOfDate;
        private ICoverage coverage;
        /// <summary>
        /// What the table actually binds to: the coverage itself, or a time-filtered view of it
        /// holding one time step.
        /// </summary>
        private ICoverage renderedCoverage;
        private DateTime? timeSelectionStart;

        private IContainer components;

        private TableView tableView;

        public CoverageTableView()
        {
            // Creates tableView; every other member reads it, so this must run first.
            InitializeComponent();
        }

        public ITableView TableView
        {
            get { return tableView; }
        }

        #region ILayerEditorView Members

        public object Data
        {
            get
            {
                return coverage;
            }
            set
            {
                // The old coverage is unhooked before the field is overwritten, because
                // UnsubscribeFromCoverage reads the field to find what to detach from.
                if (coverage != null)
                {
                    UnsubscribeFromCoverage();

                    var disposables = tableView.Data as IDisposable;
                    // The table lets go of the old binding list before that list is disposed.
                    tableView.Data = null;
                    if (disposables != null)
                    {
                        disposables.Dispose();
                    }
                }

                coverage = (ICoverage) value;
                if (coverage != null)
                {
                    SubscribeToCoverage();
                    // Computed before InitializeTableView, because CreateFunctionBindingList wraps
                    // renderedCoverage rather than coverage.
                    renderedCoverage = GetRenderedCoverage(coverage);
                    InitializeTableView();
                }
            }
        }

        public Image Image { get; set; }

        #endregion

        public DateTime? TimeSelectionStart
        {
            get
            {
                // Returns null for coverages without time, even if a start was stored earlier.
                if (coverage == null || !coverage.IsTimeDependent) return null;
                return timeSelectionStart;
            }
            protected set
            {
                timeSelectionStart = value;
            }
        }

        public DateTime? TimeSelectionEnd
        {
            get
            {
                // Only one time step is shown at once, so there is never an end, matching the
                // Single selection mode below.
                return null;
            }
        }

        public TimeSelectionMode SelectionMode
        {
            get
            {
                return TimeSelectionMode.Single;
            }
        }

        public TimeNavigatableLabelFormatProvider CustomDateTimeFormatProvider
        {
            get
            {
                return null; //custom formatting not used
            }
        }

        public SnappingMode SnappingMode
        {
            // Reported as None to the navigator, yet SetCurrentTimeSelection snaps the requested
            // time itself with Nearest.
            get { return SnappingMode.None; }
        }

        public IEnumerable<DateTime> Times
        {
            get
            {
                if (coverage == null || !coverage.IsTimeDependent)
                    return Enumerable.Empty<DateTime>();

                // The values of the rendered coverage's time filter variable are taken as the
                // available time steps.
                return GetTimeFilter().Variable.Values.Cast<DateTime>();
            }
        }

        public event Action CurrentTimeSelectionChanged;

        public event Action TimesChanged;

        public event EventHandler SelectedFeaturesChanged;

        public IEnumerable<IFeature> SelectedFeatures
        {
            get
            {
                if (tableView.Data == null) return Enumerable.Empty<IFeature>();

                var dfbl = tableView.Data as FunctionBindingList;
                if (dfbl != null)
                {
                    // Several selected cells in one row yield one row index; negative indices are
                    // then dropped.
                    var dataSourceIndicesSelectedCells = tableView.SelectedCells
                                                              .Select(c => c.RowIndex)
                                                              .Distinct();

                    var dataSourceIndices = dataSourceIndicesSelectedCells.Where(i => i >= 0);

                    // Table row indices can differ from list positions, for example after sorting,
                    // so each one is mapped back to its data source index first.
                    var selectedRows = dataSourceIndices.Select(
                        i => dfbl[tableView.GetDataSourceIndexByRowIndex(i)]);

                    // Rows with no feature are dropped rather than returned as null.
                    return selectedRows.Select(GetFeatureFromRow).Where(f => f != null);
                }

                return Enumerable.Empty<IFeature>();
            }
            set
            {
                // Only network locations can be selected from outside; if none are given, the
                // current selection is left untouched.
                var networkLocations = value.OfType<INetworkLocation>().ToList();

                if (!networkLocations.Any())
                {
                    return;
                }

                tableView.ClearSelection();
                // The matching rows are found by feature identity and selected as whole rows.
                tableView.SelectRows(GetFeatureRowIndices(networkLocations, (FunctionBindingList)tableView.Data).ToArray(), true);
                // Focus moves to the first selected row; with no selected rows FirstOrDefault
                // yields 0, so the first row is focused.
                tableView.FocusedRowIndex = tableView.SelectedRowsIndices.FirstOrDefault();
            }
        }

        public void EnsureVisible(object item)
        {
            tableView.EnsureVisible(item);
        }

        public ViewInfo ViewInfo { get; set; }

        public virtual void SetCurrentTimeSelection(DateTime? start, DateTime? end)
        {
            if (coverage == null || !coverage.IsTimeDependent)
                return;

            // The raw start is stored before snapping, so TimeSelectionStart reports the requested
            // time and not the snapped one.
            timeSelectionStart = start;

            if (Times != null && Times.Any())
            {
                // The start is snapped to the nearest available time, e.g. a request for 10:20
                // with steps at 10:00 and 11:00 shows 10:00. Without a start, DateTime's default
                // value is used.
                var snappedTime = start.HasValue
                                      ? (end.HasValue
                                             ? SnappingCalculator.GetStartTime(this, SnappingMode.Nearest,
                                                                               start.Value, end.Value)
                                             : SnappingCalculator.GetStartTime(this, SnappingMode.Nearest,
                                                                               start.Value, null))
                                      : default(DateTime);
                UpdateTableView(snappedTime);
            }

            // The table refresh is scheduled even when no times exist and the filter is left as it
            // was.
            tableView.ScheduleRefresh();
        }

        public ILayer Layer { get; set; }

        public void OnActivated()
        {
        }

        public void OnDeactivated()
        {
        }

        #region Event handlers
        private void UnsubscribeFromCoverage()
        {
            // Only network coverages get component, property and network events; the handlers
            // below assume a network coverage.
            if (coverage is INetworkCoverage)
            {
                coverage.Components.CollectionChanged -= ComponentsCollectionChanged;
                ((INotifyPropertyChanged)coverage).PropertyChanged -= CoveragePropertyChanged;
                ((INetworkCoverage)coverage).NetworkCollectionChanged -= NetworkBranchesCollectionChanged;
                // The handler sits on the network instance present now; another network assigned
                // later would not be hooked.
                var network = ((INetworkCoverage)coverage).Network;
                if (network != null)
                {
                    ((INotifyPropertyChanged)network).PropertyChanged -= NetworkPropertyChanged;
                }
            }

            // Must mirror SubscribeToCoverage exactly so no handler keeps this view alive after
            // the coverage is swapped.
            if (coverage.IsTimeDependent)
            {
                coverage.Time.ValuesChanged -= TimeValuesChanged;
            }
        }

        private void SubscribeToCoverage()
        {
            if (coverage is INetworkCoverage)
            {
                coverage.Components.CollectionChanged += ComponentsCollectionChanged;
                ((INotifyPropertyChanged)coverage).PropertyChanged += CoveragePropertyChanged;
                ((INetworkCoverage)coverage).NetworkCollectionChanged += NetworkBranchesCollectionChanged;
                var network = ((INetworkCoverage)coverage).Network;
                if (network != null)
                {
                    ((INotifyPropertyChanged)network).PropertyChanged += NetworkPropertyChanged;
                }
            }

            if (coverage.IsTimeDependent)
            {
                coverage.Time.ValuesChanged += TimeValuesChanged;
            }
        }

        /// <summary>
        /// Update the columns, when the componentlist is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComponentsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            //changing datasource will generate new column
            tableView.AutoGenerateColumns = true;
            // The new list replaces the old one without disposing it, unlike the Data setter.
            tableView.Data = CreateFunctionBindingList();
            tableView.AutoGenerateColumns = false;
        }

        /// <summary>
        /// Update the tableview branches
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NetworkBranchesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Only branch additions or removals rebuild the branch editor and validators; other
            // network items are ignored.
            if (e.Item is IBranch)
            {
                InitializeNetworkCoverageTableView();
            }
        }

        /// <summary>
        /// Update the tableview network
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NetworkPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A renamed branch needs a fresh combo box editor on the branch column so the new name
            // shows in the list.
            if (sender is IBranch && e.PropertyName == "Name")
            {
                if (coverage is INetworkCoverage)
                    tableView.Columns[0].Editor = 
                        new ComboBoxTypeEditor
                        {
                            Items = ((INetworkCoverage)coverage).Network.Branches
                        };
            }
        }

        private void CoveragePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is INetworkLocation)
            {
                // A changed location refreshes the whole table later rather than updating a single
                // row.
                tableView.ScheduleRefresh();
            }

            if (sender is IVariable)
            {
                if (coverage.Components.Contains((IVariable) sender) && e.PropertyName == "Name")
                {
                    // Component columns follow the argument columns: one for plain coverages, two
                    // for network coverages. For example, the second component (index 1) of a
                    // network coverage sits in column 3.
                    int columnAmountOffset = coverage is INetworkCoverage ? 2 : 1;
                    var columnIndex = coverage.Components.IndexOf((IVariable) sender) + columnAmountOffset;

                    tableView.Columns[columnIndex].Caption = ((IVariable) sender).DisplayName;
                }
            }
        }

        private void TimeValuesChanged(object sender, FunctionValuesChangingEventArgs e)
        {
            // The refresh is deferred. UpdateTableView performs it once the filter points at the
            // new time, and then clears this flag; it is set first, so a listener that moves the
            // time selection at once gets the refresh.
            tableViewDataOutOfDate = true;
            // Listeners, such as a time navigator, can then reread Times.
            if (TimesChanged != null)
            {
                TimesChanged();
            }
        }

        private void InitializeTableView()
        {
            if (coverage is IFeatureCoverage)
            {
                // grid must behave as feature attributes collection, row can't be removed
                if (coverage.IsEditable)
                {
                    // Only row deletion is blocked; a read-only feature coverage is handled by the
                    // ReadOnly setting below.
                    tableView.AllowDeleteRow = false;
                }
            }

            if (coverage is INetworkCoverage)
            {
                if (coverage.IsEditable)
                {
                    // add a new row when users is ready for input
                    tableView.AllowAddNewRow = true;
                }
            }

            // Column generation happens on this assignment, so every later step that indexes
            // Columns depends on it.
            tableView.Data = CreateFunctionBindingList();
            // Columns 0 and 1 are handed to the paste controller as the argument columns;
            // AddTableEditors needs this controller to exist.
            tableView.PasteController = new TableViewArgumentBasedPasteController(tableView, new List<int> {0, 1});
            // Non-editable coverages make the whole table read-only.
            tableView.ReadOnly = coverage == null || !coverage.IsEditable;

            // coverage always provide has columns, manage columns ourselves
            tableView.AutoGenerateColumns = false;

            if (coverage.IsTimeDependent)
            {
                // The first column is hidden for time-dependent coverages, since the rendered view
                // holds a single filtered time.
                tableView.Columns[0].Visible = false;
            }

            if (coverage is Route)
            {
                // Route descriptions cannot be edited manually
                tableView.Columns.Remove(tableView.Columns[2]);
            }

            // Runs after the paste controller is created, because it changes that controller's
            // paste behaviour.
            AddTableEditors();

            // resize columns not longer than header.
            tableView.BestFitColumns();
        }

        private void AddTableEditors()
        {
            var networkCoverage = coverage as INetworkCoverage;
            // Only network coverages get custom editors; other coverages keep the generated
            // columns as they are.
            if (networkCoverage == null) return;
            
            // Supplies the values for rows the user adds, since the table allows new rows for
            // editable network coverages.
            networkCoverage.Locations.NextValueGenerator =
                new NetworkLocationNextValueGenerator(networkCoverage);

            tableView.Columns[0].Editor =
                 new ComboBoxTypeEditor
                 {
                     Items = networkCoverage.Network.Branches
                 }; // branch column

            // Column 3 of a discretization holds a point type limited to the two values 0.0 and
            // 1.0, shown in fixed-point format both in the editor and in the cell.
            if(coverage is IDiscretization)
            {
                var pointTypeColumn = tableView.Columns[3]; // point type column
                var pointTypeEditor = new ComboBoxTypeEditor()
                {
                    ItemsMandatory = true,
                    CustomFormatter = new FixedPointFormatter(),
                    Items = new List<double>() { 0.0, 1.0 }
                };
                pointTypeColumn.Caption = Resources.CoverageTableView_AddTableEditors_Grid_point_type;
                pointTypeColumn.Editor = pointTypeEditor;
                pointTypeColumn.CustomFormatter = new FixedPointFormatter();
            }

            // Each edited row is checked by a validator that knows both the table and the network
            // coverage.
            tableView.RowValidator = new NetworkLocationTableValidator(tableView, networkCoverage).ValidateRow;

            // Pasted rows whose argument values do not exist yet create new rows instead of being
            // rejected.
            tableView.PasteController.PasteBehaviour =
                TableViewPasteBehaviourOptions.CreateRowsIfPasteDataContainsNewKeys;
        }

        private FunctionBindingList CreateFunctionBindingList()
        {
           FunctionBindingList gridDataSource;

            // IDiscretization is tested before INetworkCoverage, so a coverage implementing both
            // gets the discretization list.
            if(coverage is IDiscretization)
            {
                gridDataSource = new DiscretizationBindingList((IFunction)renderedCoverage);
            }
            else if(coverage is INetworkCoverage)
            {
                gridDataSource = new NetworkCoverageBindingList((IFunction)renderedCoverage);
            } else
            {
                gridDataSource = new FunctionBindingList((IFunction)renderedCoverage);
            }

            // Binds the list to the table control for synchronized invocation, with
            // Application.DoEvents as its wait method.
            gridDataSource.SynchronizeInvoke = tableView;
            gridDataSource.SynchronizeWaitMethod = Application.DoEvents;

            return gridDataSource;
        }

        private void InitializeNetworkCoverageTableView()
        {
            // The cast holds because this is reached only from the branch handler, which is hooked
            // up for network coverages only.
            var networkCoverage = (INetworkCoverage)coverage;

            // Repeats the network part of AddTableEditors without touching the point type column,
            // so the branch editor lists the current branches again.
            networkCoverage.Locations.NextValueGenerator = new NetworkLocationNextValueGenerator(networkCoverage);

            tableView.Columns[0].Editor =
                 new ComboBoxTypeEditor
                 {
                     Items = networkCoverage.Network.Branches
                 }; // branch column

            tableView.RowValidator = new NetworkLocationTableValidator(tableView, networkCoverage).ValidateRow;

            tableView.PasteController.PasteBehaviour =
                TableViewPasteBehaviourOptions.CreateRowsIfPasteDataContainsNewKeys;
        }

        private void UpdateTableView(DateTime? value)
        {
            // Moves the rendered coverage to the snapped time; this assumes a time filter exists
            // and a value is given.
            GetTimeFilter().Values[0] = value.Value;
            // note: the data needs to be refreshed after updating the Values[0], otherwise it is refreshed
            // before and thus with out of date information about the time
            if(tableViewDataOutOfDate && tableView.Data is FunctionBindingList)
            {
                var dfbl = tableView.Data as FunctionBindingList;
                dfbl.Refresh();
                tableViewDataOutOfDate = false;
            }
        }

        #endregion

        /// <summary>
        /// The first time step is shown initially, or DateTime.MinValue when the coverage has no
        /// times yet.
        /// </summary>
        private static ICoverage GetRenderedCoverage(ICoverage coverage)
        {
            if (coverage.IsTimeDependent)
            {
                var times = coverage.Time.Values;
                DateTime time = times.Count > 0 ? times[0] : DateTime.MinValue;

                return coverage.FilterTime(time);
            } else
            {
                return coverage;
            }
        }

        #region Selection

        private VariableValueFilter<DateTime> GetTimeFilter()
        {
            // The first DateTime value filter on the rendered coverage, or null when it has none,
            // as for coverages without time; callers check IsTimeDependent first.
            return ((IFunction) renderedCoverage).Filters.OfType<VariableValueFilter<DateTime>>().FirstOrDefault();
        }

        private IEnumerable<int> GetFeatureRowIndices(IEnumerable<INetworkLocation> networkLocations,
                                                      IList<FunctionBindingListRow> rows)
        {
            // For each location, scans every row and compares features with reference equality,
            // then maps each list position to its displayed row index. Cost grows with locations
            // times rows, and IndexOf scans the list again.
            return networkLocations.SelectMany(location => rows
                                                               .Where(row => GetFeatureFromRow(row) == location)
                                                               .Select(row => tableView.GetRowIndexByDataSourceIndex(rows.IndexOf(row))));
        }

        private IFeature GetFeatureFromRow(FunctionBindingListRow row)
        {
            // Discretization rows are checked before network coverage rows, in the same order as
            // CreateFunctionBindingList, so the row cast matches the list type.
            if(coverage is IDiscretization)
            {
                return ((DiscretizationBindingListRow)row).GetNetworkLocation();
            }

            if (coverage is INetworkCoverage)
            {
                return ((NetworkCoverageBindingListRow)row).GetNetworkLocation();
            }

            var grid = coverage as IRegularGridCoverage;
            if (grid != null)
            {
                // The cell of the row's grid point (x the last argument, y the one before), which
                // is the cell's centre or its upper right corner.
                var x = Convert.ToDouble(row[grid.Arguments.Count - 1]);
                var y = Convert.ToDouble(row[grid.Arguments.Count - 2]);
                // For example, DeltaX 10 and x 105 give an x range of 100 to 110 with a centred
                // point, and 95 to 105 when the point is the upper right corner.
                var offset = grid.PointPosition == RegularGridPointPosition.CellCenter ? 0.5 : 1.0;
                var cell = new GeoAPI.Geometries.Envelope(x - offset * grid.DeltaX, x + (1 - offset) * grid.DeltaX,
                                                         y - offset * grid.DeltaY, y + (1 - offset) * grid.DeltaY);
                return new RegularGridCoverageCell
                           {
                               X = x, Y = y, RegularGridCoverage = grid,
                               Geometry = NetTopologySuite.Extensions.Geometries.GeometryHelper.ToPolygon(cell)
                           };
            }

            // Any other coverage: the first cell holding a feature is used, scanning as many cells
            // as the table has columns; null when none does.
            var index = 0;
            var columnCount = tableView.Columns.Count;
            while(index < columnCount && !(row[index] is IFeature))
                index++;

            if(index < columnCount)
                return row[index] as IFeature;

            return null;
        }

        #endregion

        private void TableViewSelectionChanged(object sender, TableSelectionChangedEventArgs e)
        {
            // Selection changes in the grid are passed on as SelectedFeaturesChanged, with the
            // table's own event args and this view as sender.
            if (SelectedFeaturesChanged != null)
            {
                SelectedFeaturesChanged(this, e);
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoverageTableView));
            this.tableView = new ObraZo.Controls.Swf.Table.TableView();
            ((System.ComponentModel.ISupportInitialize)(this.tableView)).BeginInit();
            this.SuspendLayout();
            // 
            // tableView
            // 
            this.tableView.AllowAddNewRow = false;
            this.tableView.AllowColumnFiltering = false;
            this.tableView.AllowColumnPinning = true;
            this.tableView.AllowColumnSorting = true;
            this.tableView.AllowDeleteRow = true;
            this.tableView.AutoGenerateColumns = true;
            this.tableView.AutoSizeRows = false;
            this.tableView.BackColor = System.Drawing.Color.White;
            this.tableView.ColumnAutoWidth = false;
            resources.ApplyResources(this.tableView, "tableView");
            this.tableView.EditButtons = true;
            this.tableView.HeaderHeigth = -1;
            this.tableView.IncludeHeadersOnCopy = false;
            this.tableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.tableView.IsEndEditOnEnterKey = false;
            this.tableView.MultipleCellEdit = true;
            this.tableView.MultiSelect = true;
            this.tableView.Name = "tableView";
            this.tableView.ReadOnly = false;
            this.tableView.ReadOnlyCellBackColor = System.Drawing.SystemColors.ControlLight;
            this.tableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.tableView.RowHeight = -1;
            this.tableView.RowSelect = false;
            this.tableView.RowValidator = null;
            this.tableView.ShowImportExportToolbar = false;
            this.tableView.ShowRowNumbers = false;
            this.tableView.UseCenteredHeaderText = false;
            this.tableView.ViewInfo = null;
            this.tableView.SelectionChanged += new System.EventHandler<ObraZo.Controls.TableSelectionChangedEventArgs>(this.TableViewSelectionChanged);
            // 
            // CoverageTableView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableView);
            this.Name = "CoverageTableView";
            ((System.ComponentModel.ISupportInitialize)(this.tableView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes only what the designer added to components; coverage subscriptions are not
            // removed here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        bool IView.Visible
        {
            // Explicit IView member that reports the control's own Visible value.
            get { return Visible; }
        }
    }
}
