/*
 * Opens a modal window with a CoordinateSystemSelector over the factory's supported systems,
 * starting on the current value, and returns the selection when OK closes it. Closing the window
 * any other way returns the original value, and with no factory the value is returned untouched.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using GeoAPI.Extensions.CoordinateSystems;

namespace SharpMap.UI.Forms
{
    /// <summary>
    /// Chooses a coordinate system in the property grid among those of the map's factory.
    /// </summary>
    public class CoordinateSystemTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (Map.CoordinateSystemFactory == null)
            {
                return value;
            }
            using (var dialog = new Form { Text = "Coordinate system", Width = 420, Height = 480, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                var selector = new CoordinateSystemSelector(Map.CoordinateSystemFactory.SupportedCoordinateSystems) { Dock = DockStyle.Fill, SelectedCoordinateSystem = value as ICoordinateSystem };
                // OK closes through its DialogResult; if filtering cleared the selection, the
                // edited value becomes null.
                var okButton = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                dialog.Controls.Add(selector);
                dialog.Controls.Add(okButton);
                dialog.AcceptButton = okButton;
                return dialog.ShowDialog() == DialogResult.OK ? selector.SelectedCoordinateSystem : value;
            }
        }
    }
}
