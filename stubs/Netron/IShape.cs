// Stand-in for the Netron diagram library (NetronLight; outside code, not served): only the members
// the model designer calls. Own code.
using System.Drawing;

namespace Netron.NetronLight
{
    /// <summary>
    /// A shape of a diagram: a box at a location that draws itself.
    /// </summary>
    public interface IShape
    {
        Point Location { get; set; }

        Rectangle Rectangle { get; }

        /// <summary>
        /// The point a connection starts from when it is drawn from this shape.
        /// </summary>
        Rectangle Connector { get; }

        bool Hit(Point point);

        void Paint(Graphics g);
    }

    /// <summary>
    /// How the canvas of a diagram control is filled.
    /// </summary>
    public enum CanvasBackgroundTypes
    {
        FlatColor
    }
}
