/*
 * Lets a table column hold times that are edited with a date and time picker. The column accepts
 * only calendar cells as its template, and each cell names the picker as its editor and loads the
 * picker with its value and format when editing starts. The picker reports changes back by marking
 * the grid's current cell dirty, and hands its value back to the grid as text in its custom
 * format.
 */
using System;
using System.Windows.Forms;

namespace DalreNix.Plugins.SharpMapGis.ImportExport.Dialog
{
    /// <summary>
    /// A table column of times, edited with a date and time picker.
    /// </summary>
    public class CalendarColumn : DataGridViewColumn
    {
        public CalendarColumn() : base(new CalendarCell())
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get { return base.CellTemplate; }
            set
            {
                // A null template is allowed; any other cell type is rejected, so the column's
                // cells always edit with the picker.
                if (value != null && !(value is CalendarCell))
                {
                    throw new InvalidCastException("Must be a CalendarCell");
                }
                base.CellTemplate = value;
            }
        }
    }

    /// <summary>
    /// A table cell holding a time.
    /// </summary>
    public class CalendarCell : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get { return typeof(CalendarEditingControl); }
        }

        public override Type ValueType
        {
            get { return typeof(DateTime); }
        }

        public override object DefaultNewRowValue
        {
            // New rows start with the current time.
            get { return DateTime.Now; }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            var control = (CalendarEditingControl) DataGridView.EditingControl;
            control.Format = DateTimePickerFormat.Custom;
            // The picker uses the format of the cell's style, so the column's style decides how
            // times look while they are edited.
            control.CustomFormat = Style.Format;
            // A cell without a time, such as a new or empty one, opens at the current time.
            control.Value = Value is DateTime ? (DateTime) Value : DateTime.Now;
        }
    }

    /// <summary>
    /// The date and time picker editing a calendar cell.
    /// </summary>
    public class CalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
    {
        private bool valueChanged;

        public DataGridView EditingControlDataGridView { get; set; }

        public object EditingControlFormattedValue
        {
            // The value goes back to the grid as text in CustomFormat, which
            // InitializeEditingControl set from the cell style.
            get { return Value.ToString(CustomFormat); }
            set
            {
                var text = value as string;
                if (text != null)
                {
                    // The text is parsed with the current culture; values that are not strings are
                    // ignored.
                    Value = DateTime.Parse(text);
                }
            }
        }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursor; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Modifier keys are masked off, so Shift+Left, for example, is still kept by the
            // picker.
            switch (key & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageDown:
                case Keys.PageUp:
                    // Navigation keys stay with the picker so it can move between date parts and
                    // change them; other keys go to the picker only when the grid does not claim
                    // them.
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        protected override void OnValueChanged(EventArgs eventargs)
        {
            // Marking the cell dirty makes the grid take the new value when editing ends; without
            // it the grid would not treat the cell as changed.
            valueChanged = true;
            if (EditingControlDataGridView != null)
            {
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
            base.OnValueChanged(eventargs);
        }
    }
}
