using System.Windows.Forms;
using GeoAPI.Geometries;

namespace SharpMap.UI.Tools
{
    /// <summary>
    /// Zooms the map with the mouse wheel (keeping the point under the mouse in place) and pans it
    /// by dragging with the middle mouse button; works whatever tool is active.
    /// </summary>
    public class PanZoomTool : MapTool
    {
        private const double ZoomFactor = 1.25;
        private bool panning;
        private Coordinate panStart;

        public PanZoomTool()
        {
            Name = "pan/zoom";
        }

        public override bool AlwaysActive
        {
            get { return true; }
        }

        public override void OnMouseWheel(Coordinate worldPosition, MouseEventArgs e)
        {
            if (Map == null || e.Delta == 0)
            {
                return;
            }
            var factor = e.Delta > 0 ? 1 / ZoomFactor : ZoomFactor;
            ZoomAround(worldPosition, factor);
        }

        /// <summary>
        /// Zooms by the factor (below 1 zooms in), keeping the world position where it is on screen.
        /// </summary>
        public void ZoomAround(Coordinate worldPosition, double factor)
        {
            var center = Map.Center;
            var newCenter = new Coordinate(worldPosition.X + (center.X - worldPosition.X) * factor,
                                           worldPosition.Y + (center.Y - worldPosition.Y) * factor);
            Map.Zoom = Map.Zoom * factor;
            Map.Center = newCenter;
        }

        public override void OnMouseDown(Coordinate worldPosition, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Middle)
            {
                return;
            }
            panning = true;
            IsBusy = true;
            panStart = worldPosition;
        }

        public override void OnMouseMove(Coordinate worldPosition, MouseEventArgs e)
        {
            if (!panning)
            {
                return;
            }
            // the world position under the mouse moves with the map: shifting the centre by the
            // difference keeps the grabbed point under the mouse
            var center = Map.Center;
            Map.Center = new Coordinate(center.X - (worldPosition.X - panStart.X), center.Y - (worldPosition.Y - panStart.Y));
        }

        public override void OnMouseUp(Coordinate worldPosition, MouseEventArgs e)
        {
            if (!panning)
            {
                return;
            }
            panning = false;
            IsBusy = false;
        }

        public override void Cancel()
        {
            panning = false;
            base.Cancel();
        }
    }
}
