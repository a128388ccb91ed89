/*
 * Shows one function as a table beside a chart in a split container, both fed by one binding list
 * that is built when Data is set. Setting Data moves the ValuesChanged subscription from the old
 * function to the new one and rebuilds the chart lines. The time navigator reads Times and calls
 * SetCurrentTimeSelection, which selects the matching table row. The navigator is told through
 * TimesChanged when a time variable's values change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Charting;
using ObraZo.Controls.Swf.Charting.Series;
using ObraZo.Controls.Swf.Table;
using ObraZo.Functions;
using ObraZo.Functions.Binding;
using ObraZo.Utils;
using DalreNix.Plugins.CommonTools.Gui.Properties;

namespace DalreNix.Plugins.CommonTools.Gui.Forms.Functions
{
    /// <summary>
    /// Function view: the values of a function in a table, and a chart with a line per component
    /// over the argument. The times of a time series can be stepped through with the time
    /// navigator; the row of the selected time is selected in the table.
    /// </summary>
    public class MultipleFunctionView : UserControl, IChartView, ITimeNavigatable
    {
        /// <summary>
        /// Line colours are picked by component index and repeat after six, so the seventh
        /// component gets blue again.
        /// </summary>
        private static readonly Color[] SeriesColors = { Color.Blue, Color.Red, Color.Green, Color.Orange, Color.Purple, Color.Brown };

        private readonly TableView tableView;
        private readonly ChartView chartView;
        private IFunction function;
        private FunctionBindingList bindingList;

        public MultipleFunctionView()
        {
            tableView = new TableView { Dock = DockStyle.Fill };
            chartView = new ChartView { Dock = DockStyle.Fill };
            var splitContainer = new SplitContainer { Dock = DockStyle.Fill };
            splitContainer.Panel1.Controls.Add(tableView);
            splitContainer.Panel2.Controls.Add(chartView);
            Controls.Add(splitContainer);
            Text = Resources.MultipleFunctionView_MultipleFunctionView_Function_view;
        }

        public event Action CurrentTimeSelectionChanged;

        public event Action TimesChanged;

        public TableView TableView
        {
            get { return tableView; }
        }

        public IChart Chart
        {
            get { return chartView.Chart; }
        }

        /// <summary>
        /// The function shown.
        /// </summary>
        public object Data
        {
            get { return function; }
            set
            {
                if (function != null)
                {
                    function.ValuesChanged -= FunctionValuesChanged;
                }
                // Data must be an IFunction or null; anything else fails the cast.
                function = (IFunction) value;
                // The old lines are removed before the null check, so clearing Data also empties
                // the chart.
                chartView.Chart.Series.Clear();
                if (function == null)
                {
                    tableView.Data = null;
                    return;
                }

                function.ValuesChanged += FunctionValuesChanged;
                bindingList = new FunctionBindingList(function) { SynchronizeInvoke = this, SynchronizeWaitMethod = Application.DoEvents };
                tableView.Data = bindingList;
                // Lines are added after the binding list exists, since they take their column
                // names from its item properties.
                AddChartSeries();
            }
        }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        public void EnsureVisible(object item)
        {
        }

        #region ITimeNavigatable

        /// <summary>
        /// The values of the time argument; none for a function of other arguments.
        /// </summary>
        public IEnumerable<DateTime> Times
        {
            get
            {
                // The first DateTime argument gives the times, wherever it sits among the
                // arguments. A new list is built on every read.
                var time = function == null ? null : function.Arguments.FirstOrDefault(a => a.ValueType == typeof(DateTime));
                return time == null ? Enumerable.Empty<DateTime>() : time.Values.Cast<DateTime>().ToList();
            }
        }

        public DateTime? TimeSelectionStart { get; private set; }

        public DateTime? TimeSelectionEnd { get; private set; }

        public TimeSelectionMode SelectionMode
        {
            get { return TimeSelectionMode.Single; }
        }

        public SnappingMode SnappingMode
        {
            get { return SnappingMode.Nearest; }
        }

        public TimeNavigatableLabelFormatProvider CustomDateTimeFormatProvider
        {
            get { return null; }
        }

        public void SetCurrentTimeSelection(DateTime? start, DateTime? end)
        {
            TimeSelectionStart = start;
            TimeSelectionEnd = end;
            // The row is selected only for a function of one argument, where the position of the
            // time among Times is taken as the row index.
            if (start.HasValue && function != null && function.Arguments.Count == 1)
            {
                tableView.SelectRow(Times.ToList().IndexOf(start.Value), true);
            }
            if (CurrentTimeSelectionChanged != null)
            {
                CurrentTimeSelectionChanged();
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && function != null)
            {
                function.ValuesChanged -= FunctionValuesChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A line for each number component of a function of one argument.
        /// </summary>
        private void AddChartSeries()
        {
            // Only a function of one argument gets lines; for any other function the chart stays
            // empty.
            if (function.Arguments.Count != 1)
            {
                return;
            }
            var properties = bindingList.GetItemProperties(null);
            var argumentCount = function.Arguments.Count;
            // Only components with a primitive value type get a line, which also includes bool and
            // char.
            var components = function.Components.Where(c => c.ValueType.IsPrimitive).ToList();
            foreach (var component in components)
            {
                var series = ChartSeriesFactory.CreateLineSeries();
                series.Title = component.Name;
                // The colour index counts all components, including those skipped above. For
                // components (text, level, flow), level takes index 1 and so red.
                series.Color = SeriesColors[function.Components.IndexOf(component) % SeriesColors.Length];
                series.DataSource = bindingList;
                series.XValuesDataMember = properties[0].Name;
                // The item properties hold the argument first and then the components, so
                // component i is property 1 + i. In the example above, level uses property 2.
                series.YValuesDataMember = properties[argumentCount + function.Components.IndexOf(component)].Name;
                series.CheckDataSource();
                chartView.Chart.Series.Add(series);
            }
            chartView.Chart.BottomAxis.Title = function.Arguments[0].Name;
        }

        private void FunctionValuesChanged(object sender, FunctionValuesChangingEventArgs e)
        {
            var variable = e.Function as IVariable;
            // Only changes to a DateTime variable, such as the time argument, count as changed
            // times.
            if (TimesChanged != null && variable != null && variable.ValueType == typeof(DateTime))
            {
                // Values may change on another thread, so BeginInvoke raises TimesChanged on the
                // control's thread without waiting for it.
                if (InvokeRequired)
                {
                    BeginInvoke(new Action(() => TimesChanged()));
                }
                else
                {
                    TimesChanged();
                }
            }
        }
    }
}
