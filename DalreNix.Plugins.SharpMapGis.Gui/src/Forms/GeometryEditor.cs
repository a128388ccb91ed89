/*
 * Lets the user edit the coordinates of one geometry in a table next to a line chart of the same
 * values. The geometry's coordinates are wrapped in row objects whose setters write into those
 * Coordinate instances. A single BindingSource over the rows feeds both the table and the only
 * chart series. The edit mode decides the row type and the chart axes: XY rows show X against Y,
 * and LengthZ rows show the running distance along the geometry against Z. Focusing a table row
 * marks the matching chart point, and picking a chart point focuses and selects the matching row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Charting;
using ObraZo.Controls.Swf.Charting.Series;
using ObraZo.Controls.Swf.Charting.Tools;
using ObraZo.Controls.Swf.Table;
using ObraZo.Utils;
using ObraZo.Utils.Binding;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using GeoAPI.Geometries;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms
{
    public partial class GeometryEditor : UserControl, IView
    {
        private IGeometry data;
        private EditType editType;
        /// <summary>
        /// Stops the combo box handler from acting while the constructor assigns the combo's
        /// DataSource, which can raise SelectedIndexChanged.
        /// </summary>
        private readonly bool initializing;
        private readonly ISelectPointTool selectPointTool;

        public GeometryEditor()
        {
            InitializeComponent();
            initializing = true;
            // Items are read through their Key property as the selected value and their Value
            // property as the shown text.
            comboBoxEditMode.DataSource = EnumBindingHelper.ToList<EditType>();
            comboBoxEditMode.DisplayMember = "Value";
            comboBoxEditMode.ValueMember = "Key";
            
            selectPointTool = chartView1.NewSelectPointTool();
            selectPointTool.SelectedPointerColor = Color.Blue;
            selectPointTool.Style = NearestPointStyles.Circle;
            selectPointTool.HandleDelete = false;
            selectPointTool.SelectionChanged += SelectPointToolOnSelectionChanged;

            initializing = false;
        }

        /// <summary>
        /// Setting a different mode changes the combo box selection, whose handler rebuilds the
        /// table and chart; setting the current mode again rebuilds nothing.
        /// </summary>
        public EditType EditType
        {
            get
            {
                return editType;
            }
            set
            {
                editType = value;
                comboBoxEditMode.SelectedValue = editType;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Data
        {
            get { return data; }
            set
            {
                // The value must be an IGeometry or null, otherwise the cast throws
                // InvalidCastException. Every assignment rebuilds the table and chart from
                // scratch.
                data = (IGeometry) value;
                ResetData();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ViewInfo ViewInfo { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Image Image
        {
            get
            {
                return Properties.Resources.layer_select_point;
            }
            set
            {
                // not implemented
            }
        }

        public Action<ILineChartSeries> ChartSeriesEditAction { get; set; }

        public void EnsureVisible(object item)
        {
        }

        private void ResetData()
        {
            // Old series are unbound and removed before the rebuild, so they stop reading the
            // binding source that is about to be replaced.
            IChart chart = chartView1.Chart;
            tableView.Data = null;
            tableView.Columns.Clear();
            chart.Series.ForEach(s => s.DataSource = null);
            chart.Series.Clear();

            IList coordinateRowList = GetCoordinateRowList();
            bindingSource.DataSource = coordinateRowList;
            // With zero rows the table gets no data at all instead of an empty binding source; the
            // new series still binds to it.
            tableView.Data = (coordinateRowList.Count == 0) ? null : bindingSource;
            tableView.CellChanged += TableViewOnValidated;

            chart.Series.Add(CreateLineSeries(chart));
        }

        private void TableViewOnValidated(object sender, EventArgs eventArgs)
        {
            // ResetData creates only one series; redrawing it after a cell edit shows the new
            // value.
            var lineChartSeries = chartView1.Chart.Series.FirstOrDefault();
            if (lineChartSeries != null)
            {
                lineChartSeries.Refresh();
            }
        }

        private ILineChartSeries CreateLineSeries(IChart chart)
        {
            var series = ChartSeriesFactory.CreateLineSeries();

            // A supplied ChartSeriesEditAction replaces all of the default styling below.
            if (ChartSeriesEditAction != null)
            {
                ChartSeriesEditAction(series);
            }
            else
            {
                series.PointerSize = 3;
                series.Width = 2;
                series.PointerLineVisible = false;
                series.Color = Color.DarkRed;
                series.PointerColor = Color.Red;
            }

            // The data member names are properties of the row classes that GetCoordinateRowList
            // builds for the same EditType, so the two switches must stay in step.
            switch (EditType)
            {
                case EditType.XY:
                    series.XValuesDataMember = "X";
                    series.YValuesDataMember = "Y";
                    chart.LeftAxis.Title = "Y";
                    chart.BottomAxis.Title = "X";
                    break;
                case EditType.LengthZ:
                    series.XValuesDataMember = "Length";
                    series.YValuesDataMember = "Z";
                    chart.LeftAxis.Title = "Z";
                    chart.BottomAxis.Title = Properties.Resources.GeometryEditor_CreateLineSeries_Length;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            series.DataSource = bindingSource;
            return series;
        }

        private IList GetCoordinateRowList()
        {
            switch (EditType)
            {
                case EditType.XY:
                    // A null geometry gives an empty list of the row type for the current mode.
                    return data == null ? new List<CoordinateRowXy>() : data.Coordinates.Select(c => new CoordinateRowXy(c)).ToList();

                case EditType.LengthZ:
                    return data == null ? new List<CoordinateRowLengthZ>() : GetLengthCoordinates().ToList();

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Yields one row per coordinate. The first row has no predecessor and length 0. Each later
        /// row pairs a coordinate with the one before it and adds their distance to the previous
        /// row's length. For example, (0,0), (3,4), (3,10) with equal Z give lengths 0, 5 and 11,
        /// and each row edits the Z of its second coordinate.
        /// </summary>
        private IEnumerable<CoordinateRowLengthZ> GetLengthCoordinates()
        {
            if (data.Coordinates.Length > 0)
            {
                double offset = 0.0;
                yield return new CoordinateRowLengthZ(null, data.Coordinates[0], offset);//first coordinate, no length
                int index = 0;
                while (index < data.Coordinates.Length - 1)
                {
                    var coordinate = data.Coordinates[index];
                    var nextCoordinate = data.Coordinates[index + 1];

                    var row = new CoordinateRowLengthZ(coordinate, nextCoordinate, offset);
                    // Carries the running length forward as the offset for the next row.
                    offset = row.Length;

                    yield return row;
                    ++index;
                }
            }
        }

        private void ComboBoxEditModeSelectedIndexChanged(object sender, EventArgs e)
        {
            if (initializing)
            {
                return;
            }
            // Reads back the chosen mode, then rebuilds, because the rows and axes depend on it.
            EditType = (EditType)comboBoxEditMode.SelectedValue;
            ResetData();
        }

        private void tableView_FocusedRowChanged(object sender, EventArgs e)
        {
            // Clears the chart selection first, so only the focused row's point stays marked.
            selectPointTool.ClearSelection();
            IEventedList<IChartSeries> chartSeriesList = chartView1.Chart.Series;
            if (!chartSeriesList.Any())
            {
                return;
            }

            // Uses the focused row index directly as the point index in the first series.
            selectPointTool.AddPointAtIndexToSelection(chartSeriesList[0], tableView.FocusedRowIndex);
            selectPointTool.Invalidate();
            chartView1.Refresh();
        }

        private void SelectPointToolOnSelectionChanged(object sender, PointEventArgs pointEventArgs)
        {
            // Maps the point's index in the data source to its row in the table, which can differ
            // once the table is sorted. Indices at or past the row count are ignored.
            var rowIndex = tableView.GetRowIndexByDataSourceIndex(pointEventArgs.Index);
            if (rowIndex >= tableView.RowCount)
            {
                return;
            }
            tableView.FocusedRowIndex = rowIndex;
            tableView.SelectRow(rowIndex, true);
        }
    }

    /// <summary>
    /// Binds X, Y and Z of one Coordinate. The setters write into that Coordinate instance, so
    /// edits reach whatever geometry holds it.
    /// </summary>
    class CoordinateRowXy
    {
        private readonly Coordinate coordinate;

        public CoordinateRowXy(Coordinate coordinate)
        {
            this.coordinate = coordinate;
        }

        public double X
        {
            get { return coordinate.X; }
            set { coordinate.X = value; }
        }

        public double Y
        {
            get { return coordinate.Y; }
            set { coordinate.Y = value; }
        }

        public double Z
        {
            get { return coordinate.Z; }
            set { coordinate.Z = value; }
        }
    }

    /// <summary>
    /// Row for LengthZ mode: Length is derived and read-only, while Z edits the second coordinate.
    /// </summary>
    class CoordinateRowLengthZ
    {
        private readonly Coordinate firstCoordinate;
        private readonly Coordinate secondCoordinate;
        private readonly double offset;

        public CoordinateRowLengthZ(Coordinate firstCoordinate, Coordinate secondCoordinate, double offset)
        {
            this.firstCoordinate = firstCoordinate;
            this.secondCoordinate = secondCoordinate;
            this.offset = offset;
        }

        public double Length
        {
            get
            {
                // A null first coordinate marks the starting row, whose length is 0 whatever the
                // offset.
                return firstCoordinate == null ? 0.0 : offset + firstCoordinate.Distance(secondCoordinate);
            }
        }

        public double Z
        {
            get { return secondCoordinate.Z; }
            set { secondCoordinate.Z = value; }
        }
    }
}
