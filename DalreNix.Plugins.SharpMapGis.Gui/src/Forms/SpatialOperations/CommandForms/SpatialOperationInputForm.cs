/*
 * A fixed-size dialog that stacks parameter controls top-down and closes with OK only when the
 * shown, enabled controls all validate. Each added control gets the next tab index. Whenever any
 * value changes, every control re-evaluates its own visibility and enabled state, so one parameter
 * can show or hide others. When the dialog is shown, focus goes to the first visible control.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations.CommandForms
{
    /// <summary>
    /// Asks the parameters of a spatial operation before it is made; OK only when every shown
    /// parameter is valid.
    /// </summary>
    public class SpatialOperationInputForm : Form
    {
        private readonly FlowLayoutPanel propertiesPanel;

        public SpatialOperationInputForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Focus may leave an invalid control; errors are enforced only when OK runs
            // ValidateChildren.
            AutoValidate = AutoValidate.EnableAllowFocusChange;

            propertiesPanel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill, WrapContents = false, Padding = new Padding(8) };
            var okButton = new Button { Text = "OK" };
            // Cancel does not cause validation, so it closes the dialog even while a value is
            // invalid.
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, CausesValidation = false };
            var buttonPanel = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 36 };
            buttonPanel.Controls.Add(cancelButton);
            buttonPanel.Controls.Add(okButton);
            okButton.Click += (s, e) =>
                                  {
                                      // Hidden and disabled controls are skipped, so a parameter
                                      // hidden by another's value cannot block OK.
                                      if (ValidateChildren(ValidationConstraints.Visible | ValidationConstraints.Enabled))
                                      {
                                          DialogResult = DialogResult.OK;
                                      }
                                  };
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.Add(propertiesPanel);
            Controls.Add(buttonPanel);
            MinimumSize = new Size(400, 0);
        }

        public void AddPropertyPanel(SpatialOperationPropertyControl propertyControl)
        {
            propertyControl.Width = 360;
            // The count before adding is the new control's position, so tab indices run 0, 1, 2 in
            // the order controls are added.
            propertyControl.SetTabIndex(propertiesPanel.Controls.Count);
            propertyControl.ValueChanged += (s, e) => RefreshPropertyControls();
            propertiesPanel.Controls.Add(propertyControl);
            // A refresh runs once on adding, so the new control's state matches the values already
            // entered.
            RefreshPropertyControls();
        }

        private void RefreshPropertyControls()
        {
            foreach (var control in propertiesPanel.Controls.OfType<SpatialOperationPropertyControl>())
            {
                control.RefreshVisibleAndEnabled();
            }
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            // Focus goes to the first control left visible by the refreshes, checked after
            // base.OnShown has run.
            var first = propertiesPanel.Controls.OfType<SpatialOperationPropertyControl>().FirstOrDefault(c => c.Visible);
            if (first != null)
            {
                first.SelectControl();
            }
        }
    }
}
