/*
 * Wraps a multi-select list box with a three-state Select All checkbox and keeps the two in step:
 * the list's selection sets the checkbox state, and the checkbox selects or clears every item. A
 * shared changing flag stops each handler from reacting to the updates the other one makes.
 */
using System;
using System.Windows.Forms;

namespace DalreNix.Plugins.SharpMapGis.ImportExport.Dialog
{
    public partial class MultiSelectListBox : UserControl
    {
        private bool changing;
        public MultiSelectListBox()
        {
            InitializeComponent();
        }

        private void ListboxSelectedIndexChanged(object sender, EventArgs e)
        {
            if(changing)
            {
                return;
            }
            changing = true;
            // E.g. 3 items with 2 selected gives Indeterminate.
            if (Listbox.SelectedIndices.Count == Listbox.Items.Count)
            {
                allSelectedCheckbox.CheckState = CheckState.Checked;
            }
            else if (Listbox.SelectedIndices.Count == 0)
            {
                allSelectedCheckbox.CheckState = CheckState.Unchecked;
            }
            else
            {
                allSelectedCheckbox.CheckState = CheckState.Indeterminate;
            }
            changing = false;
        }

        public void SelectAllItems(bool select)
        {
            // Each SetSelected raises SelectedIndexChanged; from the checkbox handler the flag
            // mutes it, otherwise the checkbox is updated after every item.
            for (int i = 0; i < Listbox.Items.Count; i++)
            {
                Listbox.SetSelected(i, select);
            }
        }

        private void AllSelectedCheckboxCheckStateChanged(object sender, EventArgs e)
        {
            if(changing)
            {
                return;
            }
            changing = true;
            // A user click cycles into Indeterminate after Checked; that is turned into Unchecked,
            // so the click clears all items.
            if (allSelectedCheckbox.CheckState == CheckState.Indeterminate)
            {
                allSelectedCheckbox.CheckState = CheckState.Unchecked;
            }
            SelectAllItems((allSelectedCheckbox.Checked));
            changing = false;
        }

        private void MultiSelectListBoxEnabledChanged(object sender, EventArgs e)
        {
            allSelectedCheckbox.Visible = Enabled;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
