using System.Collections;
using System.Windows.Forms;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations.CommandForms
{
    /// <summary>
    /// A parameter of a spatial operation chosen from a list, with its label.
    /// </summary>
    public class SpatialOperationPropertyCombobox : SpatialOperationPropertyControl
    {
        private readonly ComboBox comboBox;

        public SpatialOperationPropertyCombobox()
        {
            var label = new Label { AutoSize = false, Width = 160, Dock = DockStyle.Left, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            comboBox = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            Controls.Add(comboBox);
            Controls.Add(label);
            Height = comboBox.Height + 6;
            Padding = new Padding(0, 3, 20, 3);

            InputControl = comboBox;
            LabelControl = label;
            ErrorControl = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
            comboBox.SelectedIndexChanged += (s, e) => OnValueChanged();
        }

        /// <summary>
        /// The items to choose from; the value member is what SelectedItem gives, the display member
        /// what is shown.
        /// </summary>
        public void SetDataSource(IList items, string valueMember, string displayMember)
        {
            // a binding context of its own binds the items at once, so a value can be chosen before
            // the control is on a form
            comboBox.BindingContext = new BindingContext();
            comboBox.DisplayMember = displayMember;
            comboBox.ValueMember = valueMember;
            comboBox.DataSource = items;
        }

        /// <summary>
        /// The value (member) of the chosen item.
        /// </summary>
        public object SelectedItem
        {
            get { return comboBox.SelectedIndex < 0 ? null : comboBox.SelectedValue; }
            set { comboBox.SelectedValue = value; }
        }
    }
}
