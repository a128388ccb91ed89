using System;
using System.Globalization;
using System.Windows.Forms;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations.CommandForms
{
    /// <summary>
    /// A parameter of a spatial operation typed as text, with its label.
    /// </summary>
    public class SpatialOperationPropertyTextBox : SpatialOperationPropertyControl
    {
        private readonly TextBox textBox;

        public SpatialOperationPropertyTextBox()
        {
            var label = new Label { AutoSize = false, Width = 160, Dock = DockStyle.Left, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            textBox = new TextBox { Dock = DockStyle.Fill };
            Controls.Add(textBox);
            Controls.Add(label);
            Height = textBox.Height + 6;
            Padding = new Padding(0, 3, 20, 3);

            InputControl = textBox;
            LabelControl = label;
            ErrorControl = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
            textBox.TextChanged += (s, e) => OnValueChanged();
        }

        public string ValueString
        {
            get { return textBox.Text; }
        }

        /// <summary>
        /// Sets the text to the value (as text of the current culture).
        /// </summary>
        public object Value
        {
            set { textBox.Text = Convert.ToString(value, CultureInfo.CurrentCulture); }
        }
    }
}
