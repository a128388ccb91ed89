using System.Windows.Forms;

namespace ObraZo.Controls.Swf
{
    /// <summary>
    /// Asks the user for one line of text; the dialog's Text is the question shown as its title.
    /// </summary>
    public class InputTextDialog : Form
    {
        private readonly TextBox textBox;

        public InputTextDialog()
        {
            textBox = new TextBox { Left = 10, Top = 10, Width = 280, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 134, Top = 40, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 215, Top = 40, Anchor = AnchorStyles.Top | AnchorStyles.Right };

            Controls.AddRange(new Control[] { textBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(300, 72);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// The text the user entered.
        /// </summary>
        public string EnteredText
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }
    }
}
