using System.Collections.Generic;
using System.Linq;
using ObraZo.Controls.Swf.Charting.Series;
using ObraZo.Controls.Swf.Charting.Tools;

namespace ObraZo.Controls.Swf.Charting
{
    /// <summary>
    /// The tools of the chart view (selecting points) and its panning and zooming.
    /// </summary>
    public partial class ChartView
    {
        private readonly List<SelectPointTool> selectPointTools = new List<SelectPointTool>();

        public string Title
        {
            get { return chart.Title; }
            set { chart.Title = value; }
        }

        public bool AllowPanning
        {
            get { return graphControl.IsEnableHPan; }
            set { graphControl.IsEnableHPan = graphControl.IsEnableVPan = value; }
        }

        public bool WheelZoom
        {
            get { return graphControl.IsEnableWheelZoom; }
            set { graphControl.IsEnableWheelZoom = value; }
        }

        /// <summary>
        /// Index of the point selected in the first series; -1 for none.
        /// </summary>
        public int SelectedPointIndex { get; set; }

        public ISelectPointTool NewSelectPointTool()
        {
            var tool = new SelectPointTool(this, graphControl);
            selectPointTools.Add(tool);
            return tool;
        }

        /// <summary>
        /// The series in the order of the curves drawn for them.
        /// </summary>
        internal IList<IChartSeries> DrawnSeries
        {
            get { return chart.Series.OfType<ChartSeries>().Where(s => s.Visible).Cast<IChartSeries>().ToList(); }
        }

        /// <summary>
        /// Makes the curves again (with the marks of the tools) and draws them.
        /// </summary>
        internal void RedrawCurves()
        {
            UpdateChart();
        }

        private void AddToolCurves()
        {
            foreach (var tool in selectPointTools)
            {
                tool.AddCurves(chart.GraphPane, DrawnSeries);
            }
        }
    }
}
