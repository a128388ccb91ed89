/*
 * Base control for one property row in a spatial operation form. Subclasses assign InputControl,
 * LabelControl and ErrorControl, which the public members then drive. Callers may supply functions
 * that decide visibility and enabled state, and subclasses raise ValueChanged through
 * OnValueChanged.
 */
using System.Windows.Forms;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations.CommandForms
{
    public class SpatialOperationPropertyControl : UserControl
    {
        protected Control InputControl;
        protected Control LabelControl;
        protected ErrorProvider ErrorControl;

        public string ErrorMessage
        {
            // The error is attached to the whole control and needs ErrorControl to be assigned.
            set { ErrorControl.SetError(this, value); }
        }

        public void SetTabIndex(int index)
        {
            InputControl.TabIndex = index;
        }

        public string LabelText
        {
            set { LabelControl.Text = value; }
        }

        public void SelectControl()
        {
            InputControl.Select();
        }

        public System.Func<bool> RefreshVisibleFunc;

        public System.Func<bool> RefreshEnabledFunc;

        /// <summary>
        /// When a function is missing, the control is simply made visible or enabled.
        /// </summary>
        public virtual void RefreshVisibleAndEnabled()
        {
            if (RefreshVisibleFunc != null)
            {
                Visible = RefreshVisibleFunc();
            }
            else
            {
                Visible = true;
            }
            if (RefreshEnabledFunc != null)
            {
                Enabled = RefreshEnabledFunc();
            }
            else
            {
                Enabled = true;
            }
        }

        public event System.EventHandler ValueChanged;

        protected void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, new System.EventArgs());
            }
        }
    }
}
