namespace DalreNix.Plugins.WFDExplorer.Forms
{
    partial class PeriodDefinitionListView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.periodDefinitionTypeComboBox = new System.Windows.Forms.ComboBox();
            this.periodDefinitionTableView = new ObraZo.Controls.Swf.Table.TableView();
            this.periodDefinitionListBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.periodDefinitionTableView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.periodDefinitionListBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.periodDefinitionTypeComboBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(393, 55);
            this.panel1.TabIndex = 1;
            // 
            // periodDefinitionTypeComboBox
            // 
            this.periodDefinitionTypeComboBox.Cursor = System.Windows.Forms.Cursors.Default;
            this.periodDefinitionTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.periodDefinitionTypeComboBox.FormattingEnabled = true;
            this.periodDefinitionTypeComboBox.Location = new System.Drawing.Point(16, 16);
            this.periodDefinitionTypeComboBox.Name = "periodDefinitionTypeComboBox";
            this.periodDefinitionTypeComboBox.Size = new System.Drawing.Size(121, 24);
            this.periodDefinitionTypeComboBox.TabIndex = 1;
            this.periodDefinitionTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.periodDefinitionTypeComboBox_SelectedIndexChanged);
            // 
            // periodDefinitionTableView
            // 
            this.periodDefinitionTableView.AllowAddNewRow = true;
            this.periodDefinitionTableView.AllowColumnSorting = true;
            this.periodDefinitionTableView.AllowDeleteRow = true;
            this.periodDefinitionTableView.AutoGenerateColumns = false;
            this.periodDefinitionTableView.ColumnAutoWidth = false;
            this.periodDefinitionTableView.Data = null;
            this.periodDefinitionTableView.DisplayCellFilter = null;
            this.periodDefinitionTableView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.periodDefinitionTableView.FocusedRowIndex = -2147483648;
            this.periodDefinitionTableView.HeaderHeigth = -1;
            this.periodDefinitionTableView.Image = null;
            this.periodDefinitionTableView.InputValidator = null;
            this.periodDefinitionTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.periodDefinitionTableView.InvalidCellFilter = null;
            this.periodDefinitionTableView.Location = new System.Drawing.Point(0, 55);
            this.periodDefinitionTableView.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.periodDefinitionTableView.MultipleCellEdit = true;
            this.periodDefinitionTableView.MultiSelect = true;
            this.periodDefinitionTableView.Name = "periodDefinitionTableView";
            this.periodDefinitionTableView.ReadOnly = false;
            this.periodDefinitionTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.periodDefinitionTableView.ReadOnlyCellFilter = null;
            this.periodDefinitionTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.periodDefinitionTableView.RowHeight = -1;
            this.periodDefinitionTableView.RowSelect = false;
            this.periodDefinitionTableView.RowValidator = null;
            this.periodDefinitionTableView.ShowRowNumbers = false;
            this.periodDefinitionTableView.Size = new System.Drawing.Size(393, 256);
            this.periodDefinitionTableView.TabIndex = 2;
            this.periodDefinitionTableView.UseCenteredHeaderText = false;
            // 
            // periodDefinitionListBindingSource
            // 
            this.periodDefinitionListBindingSource.DataSource = typeof(DalreNix.Plugins.WFDExplorer.DataObjects.Periods.PeriodDefinition);
            // 
            // PeriodDefinitionListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.periodDefinitionTableView);
            this.Controls.Add(this.panel1);
            this.Name = "PeriodDefinitionListView";
            this.Size = new System.Drawing.Size(393, 311);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.periodDefinitionTableView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.periodDefinitionListBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox periodDefinitionTypeComboBox;
        private ObraZo.Controls.Swf.Table.TableView periodDefinitionTableView;
        private System.Windows.Forms.BindingSource periodDefinitionListBindingSource;
    }
}
