/*
 * Builds a legend from the visible layers shown in the tree view and draws it as a layout
 * component over the map. GetLines turns the map's layers into a flat list of text-and-symbol
 * lines, with a parallel list of indent flags. GetContentSize and RenderContents each rebuild that
 * list and use the same LineHeight, so the measured box and the drawn lines stay in step.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Layers;
using SharpMap.Styles;

namespace SharpMap.UI.Tools.Decorations
{
    /// <summary>
    /// Draws the legend of the visible layers over the map: per layer its name with its symbol, and
    /// the label and symbol of each item of its theme.
    /// </summary>
    public class LegendTool : LayoutComponentTool
    {
        /// <summary>
        /// Pixel spacings. Padding is both the margin around the legend and the gap between symbol
        /// and text, and a theme item line is shifted right by Indent.
        /// </summary>
        private const int Padding = 4;
        private const int SymbolSize = 16;
        private const int Indent = 12;

        public LegendTool()
        {
            Name = "legend";
            Font = new Font(FontFamily.GenericSansSerif, 8.25f);
        }

        public Font Font { get; set; }

        /// <summary>
        /// The lines of the legend: text, symbol and indent.
        /// </summary>
        private IEnumerable<KeyValuePair<string, Image>> GetLines(IMap map, out IList<bool> indents)
        {
            var lines = new List<KeyValuePair<string, Image>>();
            // indents runs parallel to lines: entry i tells whether line i is a theme item.
            indents = new List<bool>();
            foreach (var layer in map.GetAllLayers(false).Where(l => l.Visible && l.ShowInTreeView))
            {
                var vectorLayer = layer as VectorLayer;
                // A layer's own symbol is shown only for a vector layer with a style and no theme.
                // A themed layer gets a name line without a symbol, followed by its item lines.
                var symbol = vectorLayer != null && vectorLayer.Style != null && layer.Theme == null ? vectorLayer.Style.LegendSymbol : null;
                lines.Add(new KeyValuePair<string, Image>(layer.Name, symbol));
                indents.Add(false);
                if (layer.Theme == null || layer.Theme.ThemeItems == null)
                {
                    continue;
                }
                foreach (var item in layer.Theme.ThemeItems)
                {
                    var style = item.Style as VectorStyle;
                    // An item without its own symbol falls back to the legend symbol of its vector
                    // style; otherwise the line has text only.
                    lines.Add(new KeyValuePair<string, Image>(item.Label, item.Symbol ?? (style != null ? style.LegendSymbol : null)));
                    indents.Add(true);
                }
            }
            return lines;
        }

        protected override Size GetContentSize(Graphics graphics, IMap map)
        {
            IList<bool> indents;
            var lines = GetLines(map, out indents).ToList();
            if (lines.Count == 0)
            {
                return Size.Empty;
            }
            var lineHeight = LineHeight(graphics);
            var width = 0f;
            for (var i = 0; i < lines.Count; i++)
            {
                var textWidth = graphics.MeasureString(lines[i].Key ?? "", Font).Width;
                // The symbol slot is always counted, so text lines up whether or not an image is
                // present. Example: an item line whose text measures 50 gives 12 + 16 + 4 + 50 =
                // 82, and the content is then 82 + 8 = 90 wide.
                width = System.Math.Max(width, (indents[i] ? Indent : 0) + SymbolSize + Padding + textWidth);
            }
            return new Size((int) width + 2 * Padding, lines.Count * lineHeight + 2 * Padding);
        }

        protected override void RenderContents(Graphics graphics, IMap map, Rectangle rectangle)
        {
            IList<bool> indents;
            var lines = GetLines(map, out indents).ToList();
            var lineHeight = LineHeight(graphics);
            var y = rectangle.Y + Padding;
            for (var i = 0; i < lines.Count; i++)
            {
                var x = rectangle.X + Padding + (indents[i] ? Indent : 0);
                if (lines[i].Value != null)
                {
                    // Centres the symbol vertically in its line: with a line height of 18 it is
                    // drawn 1 pixel below the top of the line.
                    graphics.DrawImage(lines[i].Value, new Rectangle(x, y + (lineHeight - SymbolSize) / 2, SymbolSize, SymbolSize));
                }
                graphics.DrawString(lines[i].Key ?? "", Font, Brushes.Black, x + SymbolSize + Padding, y);
                y += lineHeight;
            }
        }

        private int LineHeight(Graphics graphics)
        {
            // At least the symbol height, plus 2 pixels between lines; "Xg" measures a capital and
            // a descender. Example: text 13 high gives 16 + 2 = 18.
            return System.Math.Max(SymbolSize, (int) graphics.MeasureString("Xg", Font).Height) + 2;
        }
    }
}
