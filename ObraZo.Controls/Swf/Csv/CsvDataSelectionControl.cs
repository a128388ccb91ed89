using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Utils.Csv.Importer;

namespace ObraZo.Controls.Swf.Csv
{
    /// <summary>
    /// Shows the values of a CSV file and, per required field, a choice of the column it is read
    /// from (at first the column at the field's place).
    /// </summary>
    public class CsvDataSelectionControl : UserControl
    {
        private readonly TableLayoutPanel fieldsPanel;
        private readonly DataGridView previewGrid;
        private readonly List<KeyValuePair<CsvRequiredField, ComboBox>> fieldComboBoxes = new List<KeyValuePair<CsvRequiredField, ComboBox>>();

        public CsvDataSelectionControl()
        {
            fieldsPanel = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
            previewGrid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
            Controls.Add(previewGrid);
            Controls.Add(fieldsPanel);
        }

        /// <summary>
        /// Shows the choice of column per field.
        /// </summary>
        public bool ColumnSelectionVisible
        {
            get { return fieldsPanel.Visible; }
            set { fieldsPanel.Visible = value; }
        }

        /// <summary>
        /// Whether row filters would be offered; this control has none (see Filters).
        /// </summary>
        public bool FilteringVisible { get; set; }

        /// <summary>
        /// True while a field has no column.
        /// </summary>
        public bool HasErrors
        {
            get { return fieldComboBoxes.Any(f => f.Value.SelectedIndex < 0); }
        }

        public IDictionary<CsvRequiredField, CsvColumnInfo> FieldToColumnMapping
        {
            get
            {
                var mapping = new Dictionary<CsvRequiredField, CsvColumnInfo>();
                foreach (var fieldComboBox in fieldComboBoxes.Where(f => f.Value.SelectedIndex >= 0))
                {
                    mapping.Add(fieldComboBox.Key, new CsvColumnInfo(fieldComboBox.Value.SelectedIndex, CultureInfo.InvariantCulture));
                }
                return mapping;
            }
        }

        /// <summary>
        /// The conditions on the rows to import; this control sets none, so all rows are read.
        /// </summary>
        public IEnumerable<CsvFilter> Filters
        {
            get { return Enumerable.Empty<CsvFilter>(); }
        }

        public void SetData(DataTable dataTable, IEnumerable<CsvRequiredField> requiredFields)
        {
            previewGrid.DataSource = dataTable;
            fieldsPanel.Controls.Clear();
            fieldComboBoxes.Clear();
            if (dataTable == null)
            {
                return;
            }

            var columnNames = dataTable.Columns.Cast<DataColumn>().Select(c => (object) c.ColumnName).ToArray();
            foreach (var field in requiredFields)
            {
                var comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
                comboBox.Items.AddRange(columnNames);
                comboBox.SelectedIndex = fieldComboBoxes.Count < columnNames.Length ? fieldComboBoxes.Count : -1;
                fieldsPanel.Controls.Add(new Label { Text = string.Format("{0} ({1})", field.Name, field.ValueType.Name), AutoSize = true });
                fieldsPanel.Controls.Add(comboBox);
                fieldComboBoxes.Add(new KeyValuePair<CsvRequiredField, ComboBox>(field, comboBox));
            }
        }
    }
}
