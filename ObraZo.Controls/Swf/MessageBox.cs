/*
 * Passes the text, and optionally caption, buttons and icon, straight to the WinForms message box
 * and returns the button the user pressed; within this namespace its name is found before
 * System.Windows.Forms.MessageBox.
 */
using System.Windows.Forms;

namespace ObraZo.Controls.Swf
{
    /// <summary>
    /// Shows messages to the user.
    /// </summary>
    public static class MessageBox
    {
        public static DialogResult Show(string text)
        {
            return System.Windows.Forms.MessageBox.Show(text);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
