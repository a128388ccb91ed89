// Stand-in for the Netron diagram library (NetronLight; outside code, not served): only the members
// the model designer calls. Own code.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Netron.NetronLight
{
    /// <summary>
    /// An arrow from one shape to another.
    /// </summary>
    public class Connection
    {
        public Connection(IShape from, IShape to)
        {
            From = from;
            To = to;
        }

        public IShape From { get; private set; }

        public IShape To { get; private set; }

        public void Paint(Graphics g)
        {
            var start = new Point(From.Connector.X + From.Connector.Width / 2, From.Connector.Y + From.Connector.Height / 2);
            var target = To.Rectangle;
            var end = new Point(target.Left, target.Top + target.Height / 2);
            using (var pen = new Pen(Color.DimGray, 2) { CustomEndCap = new AdjustableArrowCap(4, 5) })
            {
                g.DrawLine(pen, start, end);
            }
        }
    }
}
