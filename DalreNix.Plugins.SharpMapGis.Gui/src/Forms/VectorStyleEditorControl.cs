/*
 * Edits a VectorStyle in place through color buttons, numeric boxes, a shape list and an outline
 * check box. Setting Style loads the controls under an updating flag, so loading does not write
 * back to the style. After that, each change calls UpdateStyle, which rewrites every property of
 * the style from the controls and raises both change events. The control stays disabled while no
 * style is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SharpMap.Styles;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms
{
    /// <summary>
    /// Edits a vector style: fill and line colors, line width, and (unless compact) the shape and
    /// size of points and the outline.
    /// </summary>
    public class VectorStyleEditorControl : UserControl
    {
        private readonly Button fillColorButton;
        private readonly Button lineColorButton;
        private readonly NumericUpDown lineWidth;
        private readonly ComboBox shape;
        private readonly NumericUpDown shapeSize;
        private readonly CheckBox enableOutline;
        /// <summary>
        /// Holds the point settings; CompactVersion works by hiding this panel.
        /// </summary>
        private readonly Panel pointPanel;
        private VectorStyle style;
        /// <summary>
        /// True while Style loads the controls, so the change handlers fired by loading do not
        /// write back to the style.
        /// </summary>
        private bool updating;

        public VectorStyleEditorControl()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            fillColorButton = new Button { Width = 60 };
            lineColorButton = new Button { Width = 60 };
            lineWidth = new NumericUpDown { Minimum = 0, Maximum = 50, Width = 60 };
            shape = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 100, DataSource = Enum.GetValues(typeof(ShapeType)) };
            shapeSize = new NumericUpDown { Minimum = 1, Maximum = 100, Width = 60 };
            enableOutline = new CheckBox { Text = "Outline", AutoSize = true };

            layout.Controls.Add(new Label { Text = "Fill", AutoSize = true });
            layout.Controls.Add(fillColorButton);
            layout.Controls.Add(new Label { Text = "Line", AutoSize = true });
            layout.Controls.Add(lineColorButton);
            layout.Controls.Add(new Label { Text = "Width", AutoSize = true });
            layout.Controls.Add(lineWidth);

            pointPanel = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Bottom };
            pointPanel.Controls.Add(new Label { Text = "Shape", AutoSize = true });
            pointPanel.Controls.Add(shape);
            pointPanel.Controls.Add(shapeSize);
            pointPanel.Controls.Add(enableOutline);

            Controls.Add(layout);
            Controls.Add(pointPanel);

            fillColorButton.Click += (s, e) => PickColor(fillColorButton);
            lineColorButton.Click += (s, e) => PickColor(lineColorButton);
            lineWidth.ValueChanged += (s, e) => UpdateStyle();
            shape.SelectedIndexChanged += (s, e) => UpdateStyle();
            shapeSize.ValueChanged += (s, e) => UpdateStyle();
            enableOutline.CheckedChanged += (s, e) => UpdateStyle();
            // The control stays disabled until a non-null style is given.
            Enabled = false;
        }

        public event EventHandler VectorStyleChanged;

        public event EventHandler StyleChanged;

        /// <summary>
        /// Only the colors and the line width are offered.
        /// </summary>
        public bool CompactVersion
        {
            get { return !pointPanel.Visible; }
            set { pointPanel.Visible = !value; }
        }

        public VectorStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                // A null style disables the control, and the controls keep showing the previous
                // values.
                Enabled = style != null;
                if (style == null)
                {
                    return;
                }
                updating = true;
                // Only a solid brush has a color to show, so any other fill shows as transparent.
                fillColorButton.BackColor = GetColor(style.Fill, Color.Transparent);
                lineColorButton.BackColor = style.Line != null ? style.Line.Color : Color.Black;
                // The width is capped at the box's maximum of 50, so 80 shows as 50; a missing
                // line shows as 1.
                lineWidth.Value = Math.Min(lineWidth.Maximum, (decimal) (style.Line != null ? style.Line.Width : 1f));
                shape.SelectedItem = style.Shape;
                // The shape size is kept within 1 to 100, so 0 shows as 1 and 250 as 100.
                shapeSize.Value = Math.Max(shapeSize.Minimum, Math.Min(shapeSize.Maximum, style.ShapeSize));
                enableOutline.Checked = style.EnableOutline;
                updating = false;
            }
        }

        private static Color GetColor(Brush brush, Color defaultColor)
        {
            var solidBrush = brush as SolidBrush;
            return solidBrush != null ? solidBrush.Color : defaultColor;
        }

        private void PickColor(Button button)
        {
            using (var dialog = new ColorDialog { Color = button.BackColor })
            {
                // A cancelled dialog leaves both the button color and the style unchanged.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    button.BackColor = dialog.Color;
                    UpdateStyle();
                }
            }
        }

        private void UpdateStyle()
        {
            if (updating || style == null)
            {
                return;
            }
            // A new brush and new pens are made from the button colors on every change, so a fill
            // that was not a solid brush becomes a solid one of the shown color.
            style.Fill = new SolidBrush(fillColorButton.BackColor);
            style.Line = new Pen(lineColorButton.BackColor, (float) lineWidth.Value);
            // The outline takes the line color but keeps its current width, or 1 when there was no
            // outline.
            style.Outline = new Pen(lineColorButton.BackColor, style.Outline != null ? style.Outline.Width : 1f);
            if (shape.SelectedItem != null)
            {
                style.Shape = (ShapeType) shape.SelectedItem;
            }
            style.ShapeSize = (int) shapeSize.Value;
            style.EnableOutline = enableOutline.Checked;
            // VectorStyleChanged and StyleChanged are raised together, in that order.
            if (VectorStyleChanged != null)
            {
                VectorStyleChanged(this, EventArgs.Empty);
            }
            if (StyleChanged != null)
            {
                StyleChanged(this, EventArgs.Empty);
            }
        }
    }
}
