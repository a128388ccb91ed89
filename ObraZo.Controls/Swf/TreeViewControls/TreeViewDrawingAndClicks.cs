/*
 * Draws tree nodes by hand when DrawMode is OwnerDrawAll, and holds each mouse click back until
 * the mouse up that follows it. OnDrawNode starts from the text bounds the framework gives each
 * node and works leftward past the image, the check box and the expand glyph, in that order.
 * GetNodeImage picks which image to draw. OnMouseClick only stores the event; OnMouseUp runs the
 * base handling first and then raises the stored click, so click handlers find the node under the
 * mouse already selected.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObraZo.Controls.Swf.TreeViewControls
{
    /// <summary>
    /// With DrawMode OwnerDrawAll the tree draws its nodes itself: the expand glyph, check box,
    /// image and text of each node where the framework lays them out, the selected node
    /// highlighted. A click is handed on when the mouse goes up, with the node under it selected.
    /// </summary>
    public partial class TreeView
    {
        private MouseEventArgs pendingClick;

        /// <summary>
        /// Mono raises the click before the mouse up in which it selects the node.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // The base is not called, so no MouseClick is raised here.
            pendingClick = e;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Runs first so the selection made on mouse up is in place when the stored click is
            // raised.
            base.OnMouseUp(e);
            var click = pendingClick;
            // Cleared before raising, so each click is raised once.
            pendingClick = null;
            if (click != null)
            {
                base.OnMouseClick(click);
            }
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);
            var bounds = e.Node.Bounds;
            // Other draw modes keep the base drawing; empty Bounds means the node isn't shown.
            if (DrawMode != TreeViewDrawMode.OwnerDrawAll || bounds.IsEmpty)
            {
                return;
            }

            e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
            var x = bounds.X;
            if (ImageList != null)
            {
                // The image sits left of the text with a 3-pixel gap, so 16-pixel images move x 19
                // pixels left.
                x -= ImageList.ImageSize.Width + 3;
                var image = GetNodeImage(e.Node);
                if (image != null)
                {
                    e.Graphics.DrawImage(image, x, bounds.Y + (bounds.Height - image.Height) / 2);
                }
            }
            if (CheckBoxes)
            {
                // The check box takes the next 16 pixels to the left; its top is centred for a
                // 13-pixel box, which is 3 pixels down in a 20-pixel row.
                x -= 16;
                var state = e.Node.Checked ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;
                CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(x, bounds.Y + (bounds.Height - 13) / 2), state);
            }
            if (ShowPlusMinus && e.Node.Nodes.Count > 0)
            {
                // An 8-pixel square centred half an indent left of x, e.g. left edge 27 for Indent
                // 19 and x 40; the vertical stroke turns the minus into a plus while the node is
                // collapsed.
                var glyph = new Rectangle(x - Indent / 2 - 4, bounds.Y + bounds.Height / 2 - 4, 8, 8);
                e.Graphics.FillRectangle(SystemBrushes.Window, glyph);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, glyph);
                e.Graphics.DrawLine(SystemPens.WindowText, glyph.Left + 2, glyph.Top + 4, glyph.Right - 2, glyph.Top + 4);
                if (!e.Node.IsExpanded)
                {
                    e.Graphics.DrawLine(SystemPens.WindowText, glyph.Left + 4, glyph.Top + 2, glyph.Left + 4, glyph.Bottom - 2);
                }
            }

            var selected = (e.State & TreeNodeStates.Selected) != 0;
            if (selected)
            {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);
            }
            TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.NodeFont ?? Font, bounds,
                                  selected ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
        }

        private Image GetNodeImage(System.Windows.Forms.TreeNode node)
        {
            // Called only when an image list is set. A key missing from the list falls through to
            // the index path.
            var key = node.IsSelected && !string.IsNullOrEmpty(node.SelectedImageKey) ? node.SelectedImageKey : node.ImageKey;
            if (!string.IsNullOrEmpty(key) && ImageList.Images.ContainsKey(key))
            {
                return ImageList.Images[key];
            }
            // A node index below 0 falls back to the tree's ImageIndex; an index out of range
            // gives no image.
            var index = node.ImageIndex >= 0 ? node.ImageIndex : ImageIndex;
            return index >= 0 && index < ImageList.Images.Count ? ImageList.Images[index] : null;
        }
    }
}
