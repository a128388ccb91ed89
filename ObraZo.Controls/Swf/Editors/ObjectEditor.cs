using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace ObraZo.Controls.Swf.Editors
{
    /// <summary>
    /// Edits a value of a type (number, time, time span, text, ...) as text; Value is null while
    /// the text is empty or not a value of the type.
    /// </summary>
    public class ObjectEditor : UserControl
    {
        private readonly TextBox textBox;
        private Type valueType = typeof(string);

        public ObjectEditor()
        {
            textBox = new TextBox { Dock = DockStyle.Fill };
            Controls.Add(textBox);
            Height = textBox.Height;
        }

        /// <summary>
        /// Name of the value, shown as the tool tip.
        /// </summary>
        public string Label { get; set; }

        public Type ValueType
        {
            get { return valueType; }
            set { valueType = value; }
        }

        public object Value
        {
            get
            {
                if (textBox.Text.Trim() == "")
                {
                    return null;
                }
                try
                {
                    return TypeDescriptor.GetConverter(valueType).ConvertFromString(null, CultureInfo.InvariantCulture, textBox.Text.Trim());
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                textBox.Text = value == null ? "" : TypeDescriptor.GetConverter(valueType).ConvertToString(null, CultureInfo.InvariantCulture, value);
            }
        }
    }
}
