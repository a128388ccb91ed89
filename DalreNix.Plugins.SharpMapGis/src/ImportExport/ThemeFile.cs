using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using SharpMap.Api;
using SharpMap.Styles;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Legend settings of a layer in an XML file: per item of the layer's theme its label with the
    /// fill colour, line colour and line width of its style. Reading them back sets these on the
    /// items of a theme with the same labels.
    /// </summary>
    public static class ThemeFile
    {
        public const string Extension = "legend";

        public static void Write(string path, ITheme theme)
        {
            var root = new XElement("legend", new XAttribute("attribute", theme.AttributeName ?? ""));
            foreach (var item in theme.ThemeItems)
            {
                var element = new XElement("item", new XAttribute("label", item.Label ?? ""));
                var style = item.Style as VectorStyle;
                if (style != null)
                {
                    var fill = style.Fill as SolidBrush;
                    if (fill != null)
                    {
                        element.Add(new XAttribute("fill", ColorTranslator.ToHtml(fill.Color)), new XAttribute("fillAlpha", fill.Color.A));
                    }
                    if (style.Line != null)
                    {
                        element.Add(new XAttribute("line", ColorTranslator.ToHtml(style.Line.Color)),
                                    new XAttribute("lineWidth", style.Line.Width.ToString(CultureInfo.InvariantCulture)));
                    }
                }
                root.Add(element);
            }
            new XDocument(root).Save(path);
        }

        /// <summary>
        /// Sets the colours and widths of the file on the theme items of the same label; the number
        /// of items set.
        /// </summary>
        public static int Read(string path, ITheme theme)
        {
            var count = 0;
            foreach (var element in XDocument.Load(path).Root.Elements("item"))
            {
                var label = (string) element.Attribute("label");
                var item = theme.ThemeItems.FirstOrDefault(i => i.Label == label);
                var style = item != null ? item.Style as VectorStyle : null;
                if (style == null)
                {
                    continue;
                }
                var fill = (string) element.Attribute("fill");
                if (fill != null)
                {
                    var alpha = (int?) element.Attribute("fillAlpha") ?? 255;
                    style.Fill = new SolidBrush(Color.FromArgb(alpha, ColorTranslator.FromHtml(fill)));
                }
                var line = (string) element.Attribute("line");
                if (line != null)
                {
                    var width = float.Parse((string) element.Attribute("lineWidth") ?? "1", CultureInfo.InvariantCulture);
                    style.Line = new Pen(ColorTranslator.FromHtml(line), width);
                }
                count++;
            }
            return count;
        }
    }
}
