// Stand-in for the Netron diagram library (NetronLight; outside code, not served): only the members
// the model designer calls. Own code.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Netron.NetronLight
{
    /// <summary>
    /// A rectangular shape with a text in it and a connector on its right side.
    /// </summary>
    public class ShapeBase : IShape
    {
        private const int ConnectorSize = 8;

        private Rectangle rectangle = new Rectangle(0, 0, 120, 50);

        public Point Location
        {
            get { return rectangle.Location; }
            set { rectangle.Location = value; }
        }

        public Rectangle Rectangle
        {
            get { return rectangle; }
        }

        public Rectangle Connector
        {
            get
            {
                return new Rectangle(rectangle.Right - ConnectorSize / 2, rectangle.Top + rectangle.Height / 2 - ConnectorSize / 2,
                                     ConnectorSize, ConnectorSize);
            }
        }

        public virtual string Text { get; set; }

        public Color ShapeColor { get; set; }

        public ShapeBase()
        {
            ShapeColor = Color.SteelBlue;
        }

        public virtual bool Hit(Point point)
        {
            return rectangle.Contains(point) || Connector.Contains(point);
        }

        public virtual void Paint(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (var brush = new LinearGradientBrush(rectangle, Color.White, ShapeColor, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, rectangle);
            }
            g.DrawRectangle(Pens.Black, rectangle);
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
            {
                g.DrawString(Text ?? "", SystemFonts.DefaultFont, Brushes.Black, rectangle, format);
            }
            g.FillRectangle(Brushes.White, Connector);
            g.DrawRectangle(Pens.Black, Connector);
        }
    }
}
