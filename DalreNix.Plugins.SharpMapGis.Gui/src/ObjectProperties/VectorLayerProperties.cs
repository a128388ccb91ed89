/*
 * Property panels for a vector layer: its name and opacity, plus the fill color, line color, line
 * width and symbol scale of the layer's default style in data.Style. The point, line and polygon
 * subclasses add nothing except their own display name, so the grid can title each geometry kind
 * differently while editing the same values. Fill colors go through VectorStyleProperties.GetColor
 * and become new solid brushes on write, and line edits replace the pen rather than change it.
 */
using System.Drawing;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using SharpMap.Layers;

namespace DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties
{
    /// <summary>
    /// A vector layer with the colors and widths of its default style.
    /// </summary>
    [ResourcesDisplayName(typeof(Resources), "VectorLayerProperties_DisplayName")]
    public class VectorLayerProperties : ObjectProperties<VectorLayer>
    {
        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "Common_Name_DisplayName")]
        [ResourcesDescription(typeof(Resources), "VectorLayerProperties_Name_Description")]
        [PropertyOrder(1)]
        public string Name
        {
            get { return data.Name; }
            set
            {
                // A layer whose name is read-only ignores the edit without any error, and the
                // getter keeps returning the old name.
                if (!data.NameIsReadOnly)
                {
                    data.Name = value;
                }
            }
        }

        [ResourcesCategory(typeof(Resources), "Categories_General")]
        [ResourcesDisplayName(typeof(Resources), "LayerProperties_Opacity_DisplayName")]
        [ResourcesDescription(typeof(Resources), "LayerProperties_Opacity_Description")]
        [PropertyOrder(2)]
        public float Opacity
        {
            get { return data.Opacity; }
            set { data.Opacity = value; }
        }

        [ResourcesCategory(typeof(Resources), "VectorLayerProperties_Categories_DefaultStyle")]
        [ResourcesDisplayName(typeof(Resources), "VectorLayerProperties_FillColor_DisplayName")]
        [ResourcesDescription(typeof(Resources), "VectorLayerProperties_FillColor_Description")]
        public Color FillColor
        {
            get { return VectorStyleProperties.GetColor(data.Style.Fill); }
            // Replaces the default style's fill with a new solid brush; a fill that is not a solid
            // brush reads as Color.Empty.
            set { data.Style.Fill = new SolidBrush(value); }
        }

        [ResourcesCategory(typeof(Resources), "VectorLayerProperties_Categories_DefaultStyle")]
        [ResourcesDisplayName(typeof(Resources), "VectorLayerProperties_LineColor_DisplayName")]
        [ResourcesDescription(typeof(Resources), "VectorLayerProperties_LineColor_Description")]
        public Color LineColor
        {
            get { return data.Style.Line.Color; }
            // Assigns a new pen with the chosen color and the current width; the old pen object
            // itself is not touched.
            set { data.Style.Line = new Pen(value, data.Style.Line.Width); }
        }

        [ResourcesCategory(typeof(Resources), "VectorLayerProperties_Categories_DefaultStyle")]
        [ResourcesDisplayName(typeof(Resources), "VectorLayerProperties_LineWidth_DisplayName")]
        [ResourcesDescription(typeof(Resources), "VectorLayerProperties_LineWidth_Description")]
        public float LineWidth
        {
            get { return data.Style.Line.Width; }
            // Mirrors LineColor, keeping the current color and taking the new width. For example,
            // a blue line of width 1 set to 3 becomes a new blue pen of width 3.
            set { data.Style.Line = new Pen(data.Style.Line.Color, value); }
        }

        [ResourcesCategory(typeof(Resources), "VectorLayerProperties_Categories_DefaultStyle")]
        [ResourcesDisplayName(typeof(Resources), "VectorLayerProperties_SymbolScale_DisplayName")]
        [ResourcesDescription(typeof(Resources), "VectorLayerProperties_SymbolScale_Description")]
        public float SymbolScale
        {
            get { return data.Style.SymbolScale; }
            // Written straight to the style with no range check.
            set { data.Style.SymbolScale = value; }
        }
    }

    /// <summary>
    /// Has the same properties as VectorLayerProperties; only the display name in the grid differs.
    /// </summary>
    [ResourcesDisplayName(typeof(Resources), "VectorLayerPointProperties_DisplayName")]
    public class VectorLayerPointProperties : VectorLayerProperties
    {
    }

    [ResourcesDisplayName(typeof(Resources), "VectorLayerLineProperties_DisplayName")]
    public class VectorLayerLineProperties : VectorLayerProperties
    {
    }

    [ResourcesDisplayName(typeof(Resources), "VectorLayerPolygonProperties_DisplayName")]
    public class VectorLayerPolygonProperties : VectorLayerProperties
    {
    }
}
