/*
 * Text box that drops typed characters which can't occur in a number; only single keystrokes are
 * checked, not the text they build.
 */
using System.Globalization;
using System.Windows.Forms;

namespace ObraZo.Controls.Swf.Editors
{
    /// <summary>
    /// Text box taking numbers only (whole numbers or doubles).
    /// </summary>
    public class NumEdit : TextBox
    {
        public enum NumEditType
        {
            Integer,
            Double
        }

        public NumEditType InputType { get; set; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            var c = e.KeyChar;
            var separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Control characters such as Backspace pass. '-' is taken at any position, and Double
            // also takes any character of the current culture's decimal separator and 'e' or 'E'
            // for exponents.
            var allowed = char.IsControl(c) || char.IsDigit(c) || c == '-' ||
                          (InputType == NumEditType.Double && (separator.IndexOf(c) >= 0 || c == 'e' || c == 'E'));
            e.Handled = !allowed;
            base.OnKeyPress(e);
        }
    }
}
