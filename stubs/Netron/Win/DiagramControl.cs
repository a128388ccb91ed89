// Stand-in for the Netron diagram library (NetronLight; outside code, not served): only the members
// the model designer calls. Own code: a Windows Forms control drawing the shapes and connections of
// its document with GDI+; shapes are moved by dragging them, a connection is drawn by dragging from
// a shape's connector onto another shape.
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Netron.NetronLight.Win
{
    public class DiagramControl : Control, ISupportInitialize
    {
        private IShape draggedShape;
        private Point dragOffset;
        private IShape connectionStart;
        private Point connectionEnd;

        public DiagramControl()
        {
            Document = new Document();
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public Document Document { get; private set; }

        public CanvasBackgroundTypes BackgroundType { get; set; }

        /// <summary>
        /// Connections can be drawn by the user from a shape's connector to another shape.
        /// </summary>
        public bool EnableAddConnection { get; set; }

        public void AddShape(IShape shape)
        {
            Document.Model.Shapes.Add(shape);
            Invalidate();
        }

        private void AddConnection(IShape from, IShape to)
        {
            Document.Model.Connections.Add(new Connection(from, to));
            Invalidate();
        }

        /// <summary>
        /// The top shape at the point, null for none.
        /// </summary>
        private IShape GetShapeAt(Point point)
        {
            return Document.Model.Shapes.LastOrDefault(s => s.Hit(point));
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (BackgroundType == CanvasBackgroundTypes.FlatColor)
            {
                e.Graphics.Clear(BackColor);
            }
            foreach (var connection in Document.Model.Connections)
            {
                connection.Paint(e.Graphics);
            }
            foreach (var shape in Document.Model.Shapes)
            {
                shape.Paint(e.Graphics);
            }
            if (connectionStart != null)
            {
                using (var pen = new Pen(Color.DimGray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                {
                    var connector = connectionStart.Connector;
                    e.Graphics.DrawLine(pen, connector.X + connector.Width / 2, connector.Y + connector.Height / 2, connectionEnd.X, connectionEnd.Y);
                }
            }
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            var shape = GetShapeAt(e.Location);
            if (shape == null)
            {
                return;
            }
            if (EnableAddConnection && shape.Connector.Contains(e.Location))
            {
                connectionStart = shape;
                connectionEnd = e.Location;
                return;
            }
            draggedShape = shape;
            dragOffset = new Point(e.X - shape.Location.X, e.Y - shape.Location.Y);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (draggedShape != null)
            {
                draggedShape.Location = new Point(e.X - dragOffset.X, e.Y - dragOffset.Y);
                Invalidate();
            }
            else if (connectionStart != null)
            {
                connectionEnd = e.Location;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (connectionStart != null)
            {
                var target = GetShapeAt(e.Location);
                if (target != null && target != connectionStart)
                {
                    AddConnection(connectionStart, target);
                }
                connectionStart = null;
                Invalidate();
            }
            draggedShape = null;
        }
    }
}
