/*
 * Lets the user pick a source and a target coordinate system side by side, and accepts the pair
 * only after createTransformation builds a transformation between them without throwing. The two
 * selectors start on the given systems. OK reads them, falls back to the initial system for a side
 * with no selection, and tries the transformation. Only then does it store FromCS and ToCS and
 * close with OK. Cancel closes through its DialogResult and leaves both properties at their
 * initial values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;

namespace SharpMap.UI.Forms
{
    /// <summary>
    /// Asks from which coordinate system to which the data is converted; OK only when the
    /// transformation between them can be made.
    /// </summary>
    public class CoordinateConversionDialog : Form
    {
        private readonly CoordinateSystemSelector fromSelector;
        private readonly CoordinateSystemSelector toSelector;
        /// <summary>
        /// Called only to test that the pair can be converted; its result is discarded.
        /// </summary>
        private readonly Func<ICoordinateSystem, ICoordinateSystem, ICoordinateTransformation> createTransformation;

        public CoordinateConversionDialog(ICoordinateSystem fromCS, ICoordinateSystem toCS, IList<ICoordinateSystem> supportedCoordinateSystems,
                                          Func<ICoordinateSystem, ICoordinateSystem, ICoordinateTransformation> createTransformation)
        {
            this.createTransformation = createTransformation;
            Text = "Coordinate conversion";
            Width = 760;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            // The selection is set after the selector has filled its list in its constructor; a
            // system not in the supported list stays unselected.
            fromSelector = new CoordinateSystemSelector(supportedCoordinateSystems) { Dock = DockStyle.Fill, SelectedCoordinateSystem = fromCS };
            toSelector = new CoordinateSystemSelector(supportedCoordinateSystems) { Dock = DockStyle.Fill, SelectedCoordinateSystem = toCS };
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.Controls.Add(new Label { Text = "From", AutoSize = true }, 0, 0);
            layout.Controls.Add(new Label { Text = "To", AutoSize = true }, 1, 0);
            layout.Controls.Add(fromSelector, 0, 1);
            layout.Controls.Add(toSelector, 1, 1);

            // OK has no DialogResult, unlike Cancel, so the form stays open until OkButtonClick
            // has tested the pair.
            var okButton = new Button { Text = "OK" };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // Right-to-left flow puts Cancel, added first, at the far right and OK to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            okButton.Click += OkButtonClick;
            AcceptButton = okButton;
            CancelButton = cancelButton;

            // The filling layout is added before the bottom strip because docking is laid out from
            // the last control added backwards, so the strip takes its height first and the layout
            // fills the rest.
            Controls.Add(layout);
            Controls.Add(buttons);
            FromCS = fromCS;
            ToCS = toCS;
        }

        public ICoordinateSystem FromCS { get; private set; }

        public ICoordinateSystem ToCS { get; private set; }

        private void OkButtonClick(object sender, EventArgs e)
        {
            // Typing a filter clears a selector's selection, so the initial system is used for
            // that side.
            var from = fromSelector.SelectedCoordinateSystem ?? FromCS;
            var to = toSelector.SelectedCoordinateSystem ?? ToCS;
            // A missing side, or the same instance on both sides, needs no transformation and is
            // accepted as it is.
            if (from != null && to != null && !ReferenceEquals(from, to))
            {
                try
                {
                    createTransformation(from, to);
                }
                catch (Exception exception)
                {
                    // The dialog stays open with the previous FromCS and ToCS, so the user can
                    // pick again.
                    MessageBox.Show(this, exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            FromCS = from;
            ToCS = to;
            DialogResult = DialogResult.OK;
        }
    }
}
