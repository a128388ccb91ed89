/*
 * Property panels for a VectorStyle, each showing a different subset of it: a general panel and
 * panels for points, lines and polygons. Pens are never changed in place. Every pen setter builds
 * a new pen through CopyPen from the current values with the edited one swapped in, then assigns
 * it back to Line or Outline. Fill colors are written as new solid brushes and read back through
 * GetColor. The two static helpers are also used by the vector layer panel.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using SharpMap.Styles;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    /// <summary>
    /// A vector style (of a layer or theme item) in the property grid: whether its outline is
    /// drawn and how its lines are dashed.
    /// </summary>
    [ResourcesDisplayName(typeof(Resources), "VectorStyleProperties_DisplayName")]
    public class VectorStyleProperties : ObjectProperties<VectorStyle>
    {
        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDescription(typeof(Resources), "VectorStyleProperties_EnableOutline_Description")]
        public bool EnableOutline
        {
            get { return data.EnableOutline; }
            set { data.EnableOutline = value; }
        }

        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDescription(typeof(Resources), "VectorStyleProperties_DashStyle_Description")]
        public DashStyle DashStyle
        {
            // The dash style lives on the line pen, so reading it reads data.Line.
            get { return data.Line.DashStyle; }
            // Rebuilds the line pen with the same color and width and the new dash style. For
            // example, a red solid line of width 2 set to Dash becomes a new red dashed pen of
            // width 2.
            set { data.Line = CopyPen(data.Line.Color, data.Line.Width, value); }
        }

        /// <summary>
        /// Returns the color of a solid brush. A null brush and any other kind of brush both yield
        /// null from the as-cast, so either gives Color.Empty.
        /// </summary>
        internal static Color GetColor(Brush brush)
        {
            var solidBrush = brush as SolidBrush;
            return solidBrush != null ? solidBrush.Color : Color.Empty;
        }

        /// <summary>
        /// Builds a fresh pen from the three values. Callers pass in the unchanged values from the
        /// current pen, so only the edited one differs from before.
        /// </summary>
        internal static Pen CopyPen(Color color, float width, DashStyle dashStyle)
        {
            return new Pen(color, width) { DashStyle = dashStyle };
        }
    }

    /// <summary>
    /// Point panel with the fill color, symbol shape and size, and outline color and width.
    /// PropertyOrder fixes their order in the grid from 1 to 6.
    /// </summary>
    [ResourcesDisplayName(typeof(Resources), "PointStyleProperties_DisplayName")]
    public class PointStyleProperties : ObjectProperties<VectorStyle>
    {
        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDisplayName(typeof(Resources), "PointStyleProperties_Color_DisplayName")]
        [ResourcesDescription(typeof(Resources), "PointStyleProperties_Color_Description")]
        [PropertyOrder(1)]
        public Color Color
        {
            get { return VectorStyleProperties.GetColor(data.Fill); }
            // Replaces the fill with a new solid brush, so a fill that was not a solid brush
            // (which reads as Color.Empty) becomes solid once a color is chosen here.
            set { data.Fill = new SolidBrush(value); }
        }

        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDisplayName(typeof(Resources), "PointStyleProperties_Shape_DisplayName")]
        [ResourcesDescription(typeof(Resources), "PointStyleProperties_Shape_Description")]
        [PropertyOrder(2)]
        public ShapeType Shape
        {
            get { return data.Shape; }
            set { data.Shape = value; }
        }

        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDisplayName(typeof(Resources), "PointStyleProperties_ShapeSize_DisplayName")]
        [ResourcesDescription(typeof(Resources), "PointStyleProperties_ShapeSize_Description")]
        [PropertyOrder(3)]
        public int ShapeSize
        {
            get { return data.ShapeSize; }
            set { data.ShapeSize = value; }
        }

        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDisplayName(typeof(Resources), "PointStyleProperties_EnableOutline_DisplayName")]
        [ResourcesDescription(typeof(Resources), "PointStyleProperties_EnableOutline_Description")]
        [PropertyOrder(4)]
        public bool EnableOutline
        {
            get { return data.EnableOutline; }
            set { data.EnableOutline = value; }
        }

        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDisplayName(typeof(Resources), "PointStyleProperties_OutlineColor_DisplayName")]
        [ResourcesDescription(typeof(Resources), "PointStyleProperties_OutlineColor_Description")]
        [PropertyOrder(5)]
        public Color OutlineColor
        {
            get { return data.Outline.Color; }
            // Keeps the outline's width and dash style and swaps only the color.
            set { data.Outline = VectorStyleProperties.CopyPen(value, data.Outline.Width, data.Outline.DashStyle); }
        }

        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDisplayName(typeof(Resources), "PointStyleProperties_OutlineWidth_DisplayName")]
        [ResourcesDescription(typeof(Resources), "PointStyleProperties_OutlineWidth_Description")]
        [PropertyOrder(6)]
        public float OutlineWidth
        {
            get { return data.Outline.Width; }
            // Keeps the outline's color and dash style and swaps only the width, e.g. a black
            // outline of width 1 set to 2.5 becomes a new black pen of width 2.5.
            set { data.Outline = VectorStyleProperties.CopyPen(data.Outline.Color, value, data.Outline.DashStyle); }
        }
    }

    /// <summary>
    /// Line panel for the color, width and dash style of the Line pen, each of which is set by
    /// rebuilding that pen.
    /// </summary>
    [ResourcesDisplayName(typeof(Resources), "LineStyleProperies_DisplayName")]
    public class LineStyleProperties : ObjectProperties<VectorStyle>
    {
        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDisplayName(typeof(Resources), "LineStyleProperies_Color_DisplayName")]
        [ResourcesDescription(typeof(Resources), "LineStyleProperies_Color_Description")]
        public Color Color
        {
            get { return data.Line.Color; }
            // Carries the current width and dash style over into the new pen.
            set { data.Line = VectorStyleProperties.CopyPen(value, data.Line.Width, data.Line.DashStyle); }
        }

        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDisplayName(typeof(Resources), "LineStyleProperies_Width_DisplayName")]
        [ResourcesDescription(typeof(Resources), "LineStyleProperies_Width_Description")]
        public float Width
        {
            get { return data.Line.Width; }
            set { data.Line = VectorStyleProperties.CopyPen(data.Line.Color, value, data.Line.DashStyle); }
        }

        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDisplayName(typeof(Resources), "LineStyleProperies_DashStyle_DisplayName")]
        [ResourcesDescription(typeof(Resources), "LineStyleProperies_DashStyle_Description")]
        public DashStyle DashStyle
        {
            get { return data.Line.DashStyle; }
            set { data.Line = VectorStyleProperties.CopyPen(data.Line.Color, data.Line.Width, value); }
        }
    }

    /// <summary>
    /// Polygon panel for the fill color and the outline pen's color and width. The outline dash
    /// style is not shown here but is carried over whenever the outline pen is rebuilt.
    /// </summary>
    [ResourcesDisplayName(typeof(Resources), "PolygonStyleProperties_DisplayName")]
    public class PolygonStyleProperties : ObjectProperties<VectorStyle>
    {
        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDisplayName(typeof(Resources), "VectorLayerProperties_FillColor_DisplayName")]
        [ResourcesDescription(typeof(Resources), "PolygonStyleProperties_FillColor_Description")]
        public Color FillColor
        {
            get { return VectorStyleProperties.GetColor(data.Fill); }
            // Same rule as the point panel: the fill is replaced by a solid brush, not recolored.
            set { data.Fill = new SolidBrush(value); }
        }

        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDisplayName(typeof(Resources), "PointStyleProperties_OutlineColor_DisplayName")]
        [ResourcesDescription(typeof(Resources), "PolygonStyleProperties_OutlineColor_Description")]
        public Color OutlineColor
        {
            get { return data.Outline.Color; }
            set { data.Outline = VectorStyleProperties.CopyPen(value, data.Outline.Width, data.Outline.DashStyle); }
        }

        [ResourcesCategory(typeof(Resources), "Categories_Style")]
        [ResourcesDisplayName(typeof(Resources), "PointStyleProperties_OutlineWidth_DisplayName")]
        [ResourcesDescription(typeof(Resources), "PolygonStyleProperties_OutlineWidth_Description")]
        public float OutlineWidth
        {
            get { return data.Outline.Width; }
            // Carries the outline's color and dash style over into the new pen.
            set { data.Outline = VectorStyleProperties.CopyPen(data.Outline.Color, value, data.Outline.DashStyle); }
        }
    }
}
