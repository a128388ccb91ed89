/*
 * Holds the GDI+ brush, pens and symbol settings that vector features are drawn with, and builds
 * the bitmaps that stand for them. When no bitmap is assigned, the point symbol is drawn from the
 * shape, size, fill and outline and then cached. Each setter of those settings drops the cache, so
 * the next read redraws the symbol. LegendSymbol draws a fresh 16-pixel picture chosen by the
 * geometry type, and Clone copies the GDI+ objects so the copy owns its own.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GeoAPI.Geometries;
using ObraZo.Utils.Aop;

namespace SharpMap.Styles
{
    /// <summary>
    /// How vector features are drawn: polygons filled with <see cref="Fill"/> and outlined with
    /// <see cref="Outline"/>, lines with <see cref="Line"/>, points with <see cref="Symbol"/> (a
    /// given bitmap, or the <see cref="Shape"/> of <see cref="ShapeSize"/> pixels drawn in the fill
    /// and outline).
    /// </summary>
    [Entity]
    public class VectorStyle : Style
    {
        private Brush fill;
        private Pen outline;
        private Pen line;
        private bool enableOutline;
        /// <summary>
        /// A bitmap assigned here always takes precedence over the drawn shape.
        /// </summary>
        private Bitmap customSymbol;
        /// <summary>
        /// Cache of the drawn shape. Null means it is redrawn on the next Symbol read.
        /// </summary>
        private Bitmap shapeSymbol;
        private ShapeType shape;
        private int shapeSize;
        private Type geometryType;

        public VectorStyle()
        {
            // Defaults shared by both constructors: black 1-pixel outline and line pens, a
            // 10-pixel ellipse, the outline disabled and polygon as the geometry type.
            fill = new SolidBrush(Color.FromArgb(255, 200, 200, 230));
            outline = new Pen(Color.Black, 1);
            line = new Pen(Color.Black, 1);
            shape = ShapeType.Ellipse;
            shapeSize = 10;
            SymbolScale = 1f;
            geometryType = typeof(IPolygon);
        }

        public VectorStyle(Brush fill, Pen outline, bool enableOutline, Pen line, float symbolScale, Type geometryType, ShapeType shape, int shapeSize) : this()
        {
            // Fill and outline are taken as given even when null, while a null line keeps the
            // default pen.
            this.fill = fill;
            this.outline = outline;
            this.enableOutline = enableOutline;
            if (line != null)
            {
                this.line = line;
            }
            SymbolScale = symbolScale;
            this.geometryType = geometryType;
            this.shape = shape;
            this.shapeSize = shapeSize;
        }

        public virtual Brush Fill
        {
            get { return fill; }
            set
            {
                fill = value;
                shapeSymbol = null;
            }
        }

        public virtual Pen Outline
        {
            get { return outline; }
            set
            {
                outline = value;
                shapeSymbol = null;
            }
        }

        public virtual Pen Line
        {
            get { return line; }
            // Setting the line leaves the cached shape alone, because the shape symbol is drawn
            // without the line pen.
            set { line = value; }
        }

        public virtual bool EnableOutline
        {
            get { return enableOutline; }
            set
            {
                enableOutline = value;
                shapeSymbol = null;
            }
        }

        /// <summary>
        /// The kind of geometry the style is meant for (decides the legend symbol).
        /// </summary>
        public virtual Type GeometryType
        {
            get { return geometryType; }
            set { geometryType = value; }
        }

        public virtual ShapeType Shape
        {
            get { return shape; }
            set
            {
                shape = value;
                shapeSymbol = null;
            }
        }

        /// <summary>
        /// The size in pixels of the point shape.
        /// </summary>
        public virtual int ShapeSize
        {
            get { return shapeSize; }
            set
            {
                shapeSize = value;
                shapeSymbol = null;
            }
        }

        /// <summary>
        /// The point symbol: the bitmap given, or the shape drawn in fill and outline.
        /// </summary>
        public virtual Bitmap Symbol
        {
            // A custom bitmap wins. Otherwise the shape symbol is built on its first read and
            // reused until a setter clears it. Assigning null here goes back to the shape symbol.
            get { return customSymbol ?? (shapeSymbol ?? (shapeSymbol = CreateShapeSymbol())); }
            set { customSymbol = value; }
        }

        public virtual float SymbolScale { get; set; }

        public virtual PointF SymbolOffset { get; set; }

        /// <summary>
        /// Rotation of the symbol in degrees (clockwise).
        /// </summary>
        public virtual float SymbolRotation { get; set; }

        /// <summary>
        /// A 16 by 16 picture of the style for the legend: a point symbol, a line or a filled
        /// square, after <see cref="GeometryType"/>.
        /// </summary>
        public virtual Image LegendSymbol
        {
            get
            {
                // A new bitmap is made on every read, and the caller owns it.
                var bitmap = new Bitmap(16, 16);
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    // Point types get the symbol, line types a horizontal line across the middle,
                    // and every other type, polygons included, a filled square.
                    if (typeof(IPoint).IsAssignableFrom(geometryType))
                    {
                        var symbol = Symbol;
                        // Symbols are shrunk to fit 16 pixels but never enlarged. A 32 by 20
                        // symbol gets scale 0.5 and is drawn 16 by 10 at (0, 3). A 13 by 13 symbol
                        // keeps scale 1 and is centred at (1.5, 1.5).
                        var size = Math.Min(16f, Math.Max(symbol.Width, symbol.Height));
                        var scale = size / Math.Max(symbol.Width, symbol.Height);
                        var width = symbol.Width * scale;
                        var height = symbol.Height * scale;
                        g.DrawImage(symbol, (16 - width) / 2, (16 - height) / 2, width, height);
                    }
                    else if (typeof(ILineString).IsAssignableFrom(geometryType) || typeof(IMultiLineString).IsAssignableFrom(geometryType))
                    {
                        g.DrawLine(line, 1, 8, 15, 8);
                    }
                    else
                    {
                        g.FillRectangle(fill, 1, 1, 14, 14);
                        if (enableOutline)
                        {
                            g.DrawRectangle(outline, 1, 1, 14, 14);
                        }
                    }
                }
                return bitmap;
            }
        }

        public override object Clone()
        {
            // The brush, pens and custom bitmap are cloned so the copy can be changed or disposed
            // apart from this style. The shape cache is not copied; the clone rebuilds it on its
            // first Symbol read.
            var clone = new VectorStyle
                            {
                                fill = fill != null ? (Brush) fill.Clone() : null,
                                outline = outline != null ? (Pen) outline.Clone() : null,
                                line = line != null ? (Pen) line.Clone() : null,
                                enableOutline = enableOutline,
                                customSymbol = customSymbol != null ? (Bitmap) customSymbol.Clone() : null,
                                shape = shape,
                                shapeSize = shapeSize,
                                geometryType = geometryType,
                                SymbolScale = SymbolScale,
                                SymbolOffset = SymbolOffset,
                                SymbolRotation = SymbolRotation,
                                Enabled = Enabled,
                                MinVisible = MinVisible,
                                MaxVisible = MaxVisible
                            };
            return clone;
        }

        private Bitmap CreateShapeSymbol()
        {
            // The size is at least 1 pixel, so a size of zero or less still yields a bitmap.
            var size = Math.Max(1, shapeSize);
            var penWidth = enableOutline && outline != null ? outline.Width : 0f;
            // The bitmap leaves room for the outline on both sides plus one pixel. Size 10 with a
            // 1-pixel outline gives Ceiling(12) + 1 = 13, and the offset (13 - 10) / 2 = 1.5
            // centres the shape.
            var extent = (int) Math.Ceiling(size + 2 * penWidth) + 1;
            var bitmap = new Bitmap(extent, extent);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                var offset = (extent - size) / 2f;
                var rectangle = new RectangleF(offset, offset, size, size);
                using (var path = CreateShapePath(rectangle))
                {
                    if (fill != null)
                    {
                        g.FillPath(fill, path);
                    }
                    if (enableOutline && outline != null)
                    {
                        g.DrawPath(outline, path);
                    }
                }
            }
            return bitmap;
        }

        private GraphicsPath CreateShapePath(RectangleF r)
        {
            var path = new GraphicsPath();
            // Any other shape value leaves the path empty, so the symbol bitmap stays blank.
            switch (shape)
            {
                case ShapeType.Ellipse:
                    path.AddEllipse(r);
                    break;
                case ShapeType.Rectangle:
                    // Rectangle is a band half the height of the square, centred vertically, while
                    // Square fills the whole square.
                    path.AddRectangle(new RectangleF(r.X, r.Y + r.Height / 4, r.Width, r.Height / 2));
                    break;
                case ShapeType.Square:
                    path.AddRectangle(r);
                    break;
                case ShapeType.Triangle:
                    path.AddPolygon(new[] { new PointF(r.X + r.Width / 2, r.Y), new PointF(r.Right, r.Bottom), new PointF(r.X, r.Bottom) });
                    break;
                case ShapeType.Arrow:
                    // An upward arrow: the head spans the top half, and the shaft, a third of the
                    // width wide, fills the bottom half.
                    var midX = r.X + r.Width / 2;
                    path.AddPolygon(new[]
                                        {
                                            new PointF(midX, r.Y), new PointF(r.Right, r.Y + r.Height / 2),
                                            new PointF(midX + r.Width / 6, r.Y + r.Height / 2), new PointF(midX + r.Width / 6, r.Bottom),
                                            new PointF(midX - r.Width / 6, r.Bottom), new PointF(midX - r.Width / 6, r.Y + r.Height / 2),
                                            new PointF(r.X, r.Y + r.Height / 2)
                                        });
                    break;
            }
            return path;
        }
    }
}
