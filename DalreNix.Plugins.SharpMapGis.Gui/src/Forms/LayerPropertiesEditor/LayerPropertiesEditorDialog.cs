/*
 * A modal dialog with two tabs for one layer. The first edits the layer's theme through
 * ThemeEditor and offers a choice of theme type; the second shows read-only text about the layer's
 * spatial data. Setting Layer fills both tabs. The theme is written back to the layer only when OK
 * is pressed, after the editor applies any pending edits, while Cancel leaves the layer untouched.
 * GetLayerInformation is static and builds the information text from the layer alone.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using GeoAPI.Extensions.CoordinateSystems;
using SharpMap.Api.Layers;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.LayerPropertiesEditor
{
    /// <summary>
    /// The properties of a map layer: its theme (edited with the theme editor) and what is known of
    /// its data (coordinate system, extent, value range).
    /// </summary>
    public class LayerPropertiesEditorDialog : Form
    {
        private readonly ThemeEditor themeEditor;
        private readonly ComboBox themeTypeComboBox;
        private readonly TextBox informationTextBox;
        private ILayer layer;

        public LayerPropertiesEditorDialog()
        {
            Width = 640;
            Height = 600;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;

            themeEditor = new ThemeEditor { Dock = DockStyle.Fill };
            themeTypeComboBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            themeTypeComboBox.Items.AddRange(new object[] { ThemeType.Gradient, ThemeType.Categorial, ThemeType.Quantity });
            // Choosing a type switches the editor's theme type. This also fires when the Layer
            // setter selects the editor's current type, which writes the same value back.
            themeTypeComboBox.SelectedIndexChanged += (s, e) => themeEditor.ThemeType = (ThemeType) themeTypeComboBox.SelectedItem;
            informationTextBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };

            var tabControl = new TabControl { Dock = DockStyle.Fill };
            var themePage = new TabPage("Theme");
            // Within a docking parent, controls added first are docked last. The fill editor is
            // therefore added before the top combo box and takes the space the combo box leaves.
            // The same holds for tabControl and the buttons panel below.
            themePage.Controls.Add(themeEditor);
            themePage.Controls.Add(themeTypeComboBox);
            var informationPage = new TabPage(Resources.LayerPropertiesEditorDialog_GetLayerInformation_Spatial_Data);
            informationPage.Controls.Add(informationTextBox);
            tabControl.TabPages.Add(themePage);
            tabControl.TabPages.Add(informationPage);

            var okButton = new Button { Text = "OK" };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            okButton.Click += OkButtonClick;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            // With right-to-left flow the first button added, Cancel, sits at the right edge and
            // OK sits to its left.
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            // Enter runs OkButtonClick, and Escape presses Cancel, whose DialogResult closes the
            // dialog.
            AcceptButton = okButton;
            CancelButton = cancelButton;

            Controls.Add(tabControl);
            Controls.Add(buttons);
        }

        public ILayer Layer
        {
            get { return layer; }
            set
            {
                layer = value;
                // The layer must not be null, because its Name is read at once.
                Text = layer.Name;
                themeEditor.Layer = layer;
                // If the layer has no theme, the editor keeps whatever theme it already had, and
                // the combo box then shows the editor's type.
                if (layer.Theme != null)
                {
                    themeEditor.Theme = layer.Theme;
                }
                themeTypeComboBox.SelectedItem = themeEditor.ThemeType;
                informationTextBox.Text = GetLayerInformation(layer);
            }
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            // Pending edits are applied first so that the Theme read next includes them.
            themeEditor.ApplyPendingChanges();
            var theme = themeEditor.Theme;
            // A null theme leaves the layer's current theme in place.
            if (theme != null)
            {
                layer.Theme = theme;
            }
            // Setting DialogResult on a modal form closes it and returns OK to the caller.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The coordinate system, extent and value range of the layer's data, one line each.
        /// </summary>
        public static string GetLayerInformation(ILayer layer)
        {
            var text = new StringBuilder();
            // A coordinate system is listed, by name and WKT, only when it is an
            // ICoordinateSystem; otherwise those two lines are left out.
            var coordinateSystem = layer.CoordinateSystem as ICoordinateSystem;
            if (coordinateSystem != null)
            {
                text.AppendLine(string.Format("{0}: {1}", Resources.LayerPropertiesEditorDialog_CoordinateSystemInformationToSting_Coordinate_System, coordinateSystem.Name));
                text.AppendLine(string.Format("{0}: {1}", Resources.LayerPropertiesEditorDialog_CoordinateSystemInformationToSting_WKT, coordinateSystem.WKT));
            }

            var envelope = layer.Envelope;
            // A null envelope, or one that is null in itself, gives a single line saying it is
            // empty instead of the four bounds.
            if (envelope == null || envelope.IsNull)
            {
                text.AppendLine(Resources.LayerPropertiesEditorDialog_GetLayerInformation_Envelope_is_empty);
            }
            else
            {
                text.AppendLine(Resources.LayerPropertiesEditorDialog_GetLayerInformation_Dimensions);
                text.AppendLine(string.Format(CultureInfo.CurrentCulture, "  {0}: {1}", Resources.LayerPropertiesEditorDialog_GetLayerInformation_Min_x, envelope.MinX));
                text.AppendLine(string.Format(CultureInfo.CurrentCulture, "  {0}: {1}", Resources.LayerPropertiesEditorDialog_GetLayerInformation_Max_x, envelope.MaxX));
                text.AppendLine(string.Format(CultureInfo.CurrentCulture, "  {0}: {1}", Resources.LayerPropertiesEditorDialog_GetLayerInformation_Min_y, envelope.MinY));
                text.AppendLine(string.Format(CultureInfo.CurrentCulture, "  {0}: {1}", Resources.LayerPropertiesEditorDialog_GetLayerInformation_Max_y, envelope.MaxY));
            }

            // The value range is listed when at least one bound is a number. For example, a min of
            // NaN and a max of 5 still gives both lines, with the first showing NaN.
            if (!double.IsNaN(layer.MinDataValue) || !double.IsNaN(layer.MaxDataValue))
            {
                text.AppendLine(string.Format(CultureInfo.CurrentCulture, "{0}: {1}", Resources.LayerPropertiesEditorDialog_GetLayerInformation_MinValue, layer.MinDataValue));
                text.AppendLine(string.Format(CultureInfo.CurrentCulture, "{0}: {1}", Resources.LayerPropertiesEditorDialog_GetLayerInformation_MaxValue, layer.MaxDataValue));
            }
            return text.ToString();
        }
    }
}
