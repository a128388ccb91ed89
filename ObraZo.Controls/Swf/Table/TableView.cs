using System.Drawing;
using System.Windows.Forms;

namespace ObraZo.Controls.Swf.Table
{
    /// <summary>
    /// A table of the rows of its data (a list, binding list or data table), one column per
    /// member of the rows; editable where the data is.
    /// </summary>
    public partial class TableView : UserControl, IView
    {
        private readonly DataGridView dataGridView;
        private object data;

        public TableView()
        {
            dataGridView = new DataGridView
                               {
                                   Dock = DockStyle.Fill,
                                   AutoGenerateColumns = true,
                                   AllowUserToAddRows = false,
                                   SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                                   BackgroundColor = SystemColors.Window
                               };
            Controls.Add(dataGridView);
            InitializeGridEvents();
        }

        public object Data
        {
            get { return data; }
            set
            {
                var bindingSource = data as BindingSource;
                if (bindingSource != null)
                {
                    bindingSource.DataSourceChanged -= BindingSourceDataSourceChanged;
                }
                data = value;
                dataGridView.DataSource = value;
                bindingSource = data as BindingSource;
                if (bindingSource != null)
                {
                    bindingSource.DataSourceChanged += BindingSourceDataSourceChanged;
                }
            }
        }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        public int RowCount
        {
            get { return dataGridView.RowCount; }
        }

        /// <summary>
        /// The grid finds the members its columns show when it binds (under Mono): bound while
        /// the binding source held no list, it is bound again once the source gets one.
        /// </summary>
        private void BindingSourceDataSourceChanged(object sender, System.EventArgs e)
        {
            if (((BindingSource) sender).DataSource != null)
            {
                dataGridView.DataSource = null;
                dataGridView.DataSource = data;
            }
        }

        public void EnsureVisible(object item)
        {
        }

        /// <summary>
        /// Selects the row (and scrolls it into view), after clearing the selection when asked.
        /// </summary>
        public void SelectRow(int index, bool clearOldSelection)
        {
            if (clearOldSelection)
            {
                dataGridView.ClearSelection();
            }
            if (index < 0 || index >= dataGridView.RowCount)
            {
                return;
            }
            dataGridView.Rows[index].Selected = true;
            dataGridView.FirstDisplayedScrollingRowIndex = index;
        }
    }
}
