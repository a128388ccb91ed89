using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;

namespace ObraZo.Controls.Swf.Editors
{
    /// <summary>
    /// Edits a cell by choosing one of its items; a typed text is taken as the item shown by that
    /// text.
    /// </summary>
    public class ComboBoxTypeEditor : ITypeEditor
    {
        public IEnumerable Items { get; set; }

        /// <summary>
        /// Only the items may be chosen.
        /// </summary>
        public bool ItemsMandatory { get; set; }

        /// <summary>
        /// Shows the items (and the cell values) as text; by their ToString when not set.
        /// </summary>
        public ICustomFormatter CustomFormatter { get; set; }

        public object EditableValue { get; set; }

        public event CancelEventHandler Validating;

        public string Format(object item)
        {
            if (item == null)
            {
                return "";
            }
            return CustomFormatter != null ? CustomFormatter.Format(null, item, null) : item.ToString();
        }

        /// <summary>
        /// The item shown by the text; null when there is none.
        /// </summary>
        public object GetItem(string text)
        {
            return Items == null ? null : Items.Cast<object>().FirstOrDefault(i => Format(i) == text);
        }

        public bool Validate()
        {
            var args = new CancelEventArgs(ItemsMandatory && Items != null && !Items.Cast<object>().Contains(EditableValue));
            if (Validating != null)
            {
                Validating(this, args);
            }
            return !args.Cancel;
        }

        public bool CanAcceptEditValue()
        {
            return Validate();
        }

        public bool CanPopup()
        {
            return Items != null && Items.Cast<object>().Any();
        }
    }
}
