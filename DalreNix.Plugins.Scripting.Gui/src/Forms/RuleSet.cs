/*
 * Holds one highlighting rule: a display colour, bold and italic flags, and the keywords it
 * matches. A new rule starts with an empty keyword list and the colour AliceBlue.
 */
using System.Collections.Generic;
using System.Drawing;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public class RuleSet
    {
        private string name;

        public RuleSet()
        {
            KeyWords = new List<string>();
            Color = Color.AliceBlue;
        }

        public string Name
        {
            get { return name; }
            set
            {
                // Once IsSpan is true, assignments to Name are ignored, so Name must be set first.
                if (IsSpan) return;
                name = value;
            }
        }

        public Color Color { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool IsSpan { get; set; }
        public List<string> KeyWords { get; private set; }
    }
}
