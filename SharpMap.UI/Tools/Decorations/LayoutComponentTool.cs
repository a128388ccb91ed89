using System;
using System.Drawing;
using System.Windows.Forms;
using GeoAPI.Geometries;
using SharpMap.Api;

namespace SharpMap.UI.Tools.Decorations
{
    /// <summary>
    /// A component drawn over the map in screen coordinates (legend, colour scale, ...): a box with
    /// a (partly transparent) background, placed in the corner of the map given by
    /// <see cref="Anchor"/> when <see cref="UseAnchor"/>, else at <see cref="Position"/>. It can be
    /// dragged to another place with the left mouse button.
    /// </summary>
    public abstract class LayoutComponentTool : MapTool
    {
        private const int Margin = 10;
        private int backGroundTransparencyPercentage;
        private bool dragging;
        private Point dragOffset;

        protected LayoutComponentTool()
        {
            Anchor = AnchorStyles.Right | AnchorStyles.Top;
            UseAnchor = true;
            Visible = true;
            BackGroundTransparencyPercentage = 25;
            Position = new Point(Margin, Margin);
        }

        public override bool AlwaysActive
        {
            get { return true; }
        }

        public override bool Enabled
        {
            get { return Visible; }
        }

        public virtual bool Visible { get; set; }

        public AnchorStyles Anchor { get; set; }

        public bool UseAnchor { get; set; }

        /// <summary>
        /// Top left corner in pixels, used when the anchor is not.
        /// </summary>
        public Point Position { get; set; }

        public int BackGroundTransparencyPercentage
        {
            get { return backGroundTransparencyPercentage; }
            set { backGroundTransparencyPercentage = Math.Max(0, Math.Min(100, value)); }
        }

        /// <summary>
        /// The size the contents take in pixels.
        /// </summary>
        protected abstract Size GetContentSize(Graphics graphics, IMap map);

        /// <summary>
        /// Draws the contents in the rectangle.
        /// </summary>
        protected abstract void RenderContents(Graphics graphics, IMap map, Rectangle rectangle);

        /// <summary>
        /// Where the component is drawn in the map image.
        /// </summary>
        public Rectangle GetBounds(Graphics graphics, IMap map)
        {
            var size = GetContentSize(graphics, map);
            if (!UseAnchor)
            {
                return new Rectangle(Position, size);
            }
            var x = (Anchor & AnchorStyles.Right) != 0 && (Anchor & AnchorStyles.Left) == 0
                        ? map.Size.Width - size.Width - Margin
                        : Margin;
            var y = (Anchor & AnchorStyles.Bottom) != 0 && (Anchor & AnchorStyles.Top) == 0
                        ? map.Size.Height - size.Height - Margin
                        : Margin;
            return new Rectangle(new Point(x, y), size);
        }

        public override void Render(Graphics graphics, IMap map)
        {
            if (!Visible)
            {
                return;
            }
            var bounds = GetBounds(graphics, map);
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            var alpha = (int) Math.Round(255 * (100 - BackGroundTransparencyPercentage) / 100.0);
            using (var background = new SolidBrush(Color.FromArgb(alpha, Color.White)))
            {
                graphics.FillRectangle(background, bounds);
            }
            graphics.DrawRectangle(Pens.Gray, bounds);
            RenderContents(graphics, map, bounds);
        }

        public override void OnMouseDown(Coordinate worldPosition, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || Map == null)
            {
                return;
            }
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                var bounds = GetBounds(graphics, Map);
                if (!bounds.Contains(e.Location))
                {
                    return;
                }
                dragging = true;
                IsBusy = true;
                dragOffset = new Point(e.X - bounds.X, e.Y - bounds.Y);
            }
        }

        public override void OnMouseMove(Coordinate worldPosition, MouseEventArgs e)
        {
            if (!dragging)
            {
                return;
            }
            UseAnchor = false;
            Position = new Point(e.X - dragOffset.X, e.Y - dragOffset.Y);
            Invalidate();
        }

        public override void OnMouseUp(Coordinate worldPosition, MouseEventArgs e)
        {
            dragging = false;
            IsBusy = false;
        }
    }
}
