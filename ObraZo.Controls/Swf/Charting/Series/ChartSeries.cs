/*
 * Base of the chart series: it stores the drawing settings, with each setter raising Changed, and
 * turns a data source into ZedGraph points. CheckDataSource reads the rows of DataSource and takes
 * x and y from the properties named by XValuesDataMember and YValuesDataMember. An IBindingList
 * source runs it again on every list change. CreateCurve then builds a LineItem from the points
 * and the settings, and subclasses adjust that curve.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Functions.Generic;
using ZedGraph;

namespace ObraZo.Controls.Swf.Charting.Series
{
    /// <summary>
    /// Base of the series: reads the points from the data source and makes the ZedGraph curve.
    /// </summary>
    public abstract class ChartSeries : IChartSeries
    {
        private object dataSource;
        /// <summary>
        /// Replaced by a new list in each CheckDataSource and handed to every curve CreateCurve
        /// makes.
        /// </summary>
        private PointPairList points = new PointPairList();
        private string title;
        private bool showInLegend;
        private bool visible;
        private Color color;
        private InterpolationType interpolationType;
        private PointerStyles pointerStyle;
        private Color pointerColor;
        private int pointerSize;
        private bool pointerVisible;
        private Color pointerLineColor;
        private bool pointerLineVisible;
        private Color lineColor;
        private int lineWidth;
        private bool lineVisible;

        protected ChartSeries()
        {
            // The defaults go through the setters, but no handler is attached yet, so no listener
            // sees these Changed events.
            ShowInLegend = true;
            Visible = true;
            Color = Color.Blue;
            PointerStyle = PointerStyles.Rectangle;
            PointerSize = 5;
            PointerVisible = true;
            LineWidth = 1;
            LineVisible = true;
            InterpolationType = InterpolationType.Linear;
        }

        /// <summary>
        /// Raised when a setting or the values of the data source changed.
        /// </summary>
        public event EventHandler Changed;

        public string Title
        {
            get { return title; }
            set { title = value; OnChanged(); }
        }

        public bool ShowInLegend
        {
            get { return showInLegend; }
            set { showInLegend = value; OnChanged(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; OnChanged(); }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; OnChanged(); }
        }

        public InterpolationType InterpolationType
        {
            get { return interpolationType; }
            set { interpolationType = value; OnChanged(); }
        }

        public PointerStyles PointerStyle
        {
            get { return pointerStyle; }
            set { pointerStyle = value; OnChanged(); }
        }

        public Color PointerColor
        {
            get { return pointerColor; }
            set { pointerColor = value; OnChanged(); }
        }

        public int PointerSize
        {
            get { return pointerSize; }
            set { pointerSize = value; OnChanged(); }
        }

        public bool PointerVisible
        {
            get { return pointerVisible; }
            set { pointerVisible = value; OnChanged(); }
        }

        public Color PointerLineColor
        {
            get { return pointerLineColor; }
            set { pointerLineColor = value; OnChanged(); }
        }

        public bool PointerLineVisible
        {
            get { return pointerLineVisible; }
            set { pointerLineVisible = value; OnChanged(); }
        }

        public Color LineColor
        {
            get { return lineColor; }
            set { lineColor = value; OnChanged(); }
        }

        public int LineWidth
        {
            get { return lineWidth; }
            set { lineWidth = value; OnChanged(); }
        }

        public bool LineVisible
        {
            get { return lineVisible; }
            set { lineVisible = value; OnChanged(); }
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                // When the old and new sources are binding lists, the ListChanged handler moves
                // from one to the other. Setting the source loads no points, so CheckDataSource or
                // Refresh must follow.
                var bindingList = dataSource as IBindingList;
                if (bindingList != null)
                {
                    bindingList.ListChanged -= DataSourceListChanged;
                }
                dataSource = value;
                bindingList = dataSource as IBindingList;
                if (bindingList != null)
                {
                    bindingList.ListChanged += DataSourceListChanged;
                }
            }
        }

        public string XValuesDataMember { get; set; }

        public string YValuesDataMember { get; set; }

        /// <summary>
        /// Whether the x values are times (drawn on a time axis).
        /// </summary>
        public bool HasDateTimeXValues { get; private set; }

        public void CheckDataSource()
        {
            // The points and the date flag are reset first. A source that yields nothing therefore
            // leaves an empty series, and Changed is still raised at the end.
            points = new PointPairList();
            HasDateTimeXValues = false;
            // ListBindingHelper resolves list sources such as an IListSource to the list itself. A
            // result that is not an IList gives no points.
            var list = dataSource == null ? null : ListBindingHelper.GetList(dataSource) as IList;
            if (list != null && XValuesDataMember != null && YValuesDataMember != null)
            {
                var properties = ListBindingHelper.GetListItemProperties(dataSource);
                var xProperty = properties.Find(XValuesDataMember, false);
                var yProperty = properties.Find(YValuesDataMember, false);
                if (xProperty != null && yProperty != null)
                {
                    // Only a property typed exactly as DateTime counts, so a nullable DateTime
                    // property does not turn on the date axis.
                    HasDateTimeXValues = xProperty.PropertyType == typeof(DateTime);
                    // The rows are copied into a list first, so the loop walks a snapshot of the
                    // source.
                    foreach (var row in list.Cast<object>().ToList())
                    {
                        var y = yProperty.GetValue(row);
                        points.Add(ToDouble(xProperty.GetValue(row)), y == null ? PointPairBase.Missing : ToDouble(y));
                    }
                }
            }
            OnChanged();
        }

        public void Refresh()
        {
            CheckDataSource();
        }

        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// The ZedGraph curve drawing the series.
        /// </summary>
        public virtual CurveItem CreateCurve()
        {
            var curve = new LineItem(Title ?? "", points, Color, GetSymbolType());
            curve.Label.IsVisible = ShowInLegend;
            // InterpolationType None hides the line even when LineVisible is true. Constant draws
            // steps that hold each y until the next x.
            curve.Line.IsVisible = LineVisible && InterpolationType != InterpolationType.None;
            curve.Line.Width = LineWidth;
            curve.Line.StepType = InterpolationType == InterpolationType.Constant ? StepType.ForwardStep : StepType.NonStep;
            // PointerStyle None hides the symbol whatever PointerVisible says.
            curve.Symbol.IsVisible = PointerVisible && PointerStyle != PointerStyles.None;
            curve.Symbol.Size = PointerSize;
            // An empty PointerColor or PointerLineColor falls back to the series color.
            curve.Symbol.Fill = new Fill(PointerColor.IsEmpty ? Color : PointerColor);
            curve.Symbol.Border.IsVisible = PointerLineVisible;
            curve.Symbol.Border.Color = PointerLineColor.IsEmpty ? Color : PointerLineColor;
            return curve;
        }

        /// <summary>
        /// Shared by every setter and by CheckDataSource. The Chart listens here to learn that it
        /// must be drawn again.
        /// </summary>
        protected void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        private SymbolType GetSymbolType()
        {
            switch (PointerStyle)
            {
                case PointerStyles.Circle:
                    return SymbolType.Circle;
                case PointerStyles.Triangle:
                    return SymbolType.Triangle;
                case PointerStyles.DownTriangle:
                    return SymbolType.TriangleDown;
                case PointerStyles.Diamond:
                    return SymbolType.Diamond;
                case PointerStyles.Cross:
                    return SymbolType.Plus;
                case PointerStyles.DiagCross:
                    return SymbolType.XCross;
                case PointerStyles.Star:
                    return SymbolType.Star;
                case PointerStyles.None:
                    return SymbolType.None;
                default:
                    // Rectangle, and any style not listed above, maps to a square.
                    return SymbolType.Square;
            }
        }

        private static double ToDouble(object value)
        {
            if (value is DateTime)
            {
                return new XDate((DateTime) value);
            }
            return Convert.ToDouble(value);
        }

        private void DataSourceListChanged(object sender, ListChangedEventArgs e)
        {
            // Any change to a bound list, whatever its kind, reloads all the points.
            CheckDataSource();
        }
    }
}
