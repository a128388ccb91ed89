namespace DalreNix.Plugins.WFDExplorer.Forms
{
    partial class PhytoPlanktonControl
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
            this.phytoplanktonDefinitionsTableView = new ObraZo.Controls.Swf.Table.TableView();
            this.label1 = new System.Windows.Forms.Label();
            this.quantileComboBox = new System.Windows.Forms.ComboBox();
            this.phytoplanktonBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.phytoplanktonDefinitionsTableView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.phytoplanktonBindingSource)).BeginInit();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // phytoplanktonDefinitionsTableView
            // 
            this.phytoplanktonDefinitionsTableView.AllowAddNewRow = false;
            this.phytoplanktonDefinitionsTableView.AllowColumnSorting = true;
            this.phytoplanktonDefinitionsTableView.AllowDeleteRow = false;
            this.phytoplanktonDefinitionsTableView.AutoGenerateColumns = false;
            this.phytoplanktonDefinitionsTableView.ColumnAutoWidth = false;
            this.phytoplanktonDefinitionsTableView.DisplayCellFilter = null;
            this.phytoplanktonDefinitionsTableView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.phytoplanktonDefinitionsTableView.HeaderHeigth = -1;
            this.phytoplanktonDefinitionsTableView.InputValidator = null;
            this.phytoplanktonDefinitionsTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.phytoplanktonDefinitionsTableView.InvalidCellFilter = null;
            this.phytoplanktonDefinitionsTableView.Location = new System.Drawing.Point(3, 33);
            this.phytoplanktonDefinitionsTableView.MultipleCellEdit = true;
            this.phytoplanktonDefinitionsTableView.MultiSelect = true;
            this.phytoplanktonDefinitionsTableView.Name = "phytoplanktonDefinitionsTableView";
            this.phytoplanktonDefinitionsTableView.ReadOnly = true;
            this.phytoplanktonDefinitionsTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.phytoplanktonDefinitionsTableView.ReadOnlyCellFilter = null;
            this.phytoplanktonDefinitionsTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.phytoplanktonDefinitionsTableView.RowHeight = -1;
            this.phytoplanktonDefinitionsTableView.RowSelect = false;
            this.phytoplanktonDefinitionsTableView.RowValidator = null;
            this.phytoplanktonDefinitionsTableView.EditButtons = true;
            this.phytoplanktonDefinitionsTableView.ShowRowNumbers = false;
            this.phytoplanktonDefinitionsTableView.Size = new System.Drawing.Size(394, 153);
            this.phytoplanktonDefinitionsTableView.TabIndex = 1;
            this.phytoplanktonDefinitionsTableView.UseCenteredHeaderText = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(228, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(49, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Quantile:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // quantileComboBox
            // 
            this.quantileComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.quantileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.quantileComboBox.Enabled = false;
            this.quantileComboBox.FormattingEnabled = true;
            this.quantileComboBox.Location = new System.Drawing.Point(283, 2);
            this.quantileComboBox.Name = "quantileComboBox";
            this.quantileComboBox.Size = new System.Drawing.Size(108, 21);
            this.quantileComboBox.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.quantileComboBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(394, 24);
            this.panel1.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.phytoplanktonDefinitionsTableView, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 189);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // PhytoPlanktonControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new System.Drawing.Size(180, 131);
            this.Name = "PhytoPlanktonControl";
            this.Size = new System.Drawing.Size(400, 189);
            ((System.ComponentModel.ISupportInitialize)(this.phytoplanktonDefinitionsTableView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.phytoplanktonBindingSource)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private ObraZo.Controls.Swf.Table.TableView phytoplanktonDefinitionsTableView;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox quantileComboBox;
        private System.Windows.Forms.BindingSource phytoplanktonBindingSource;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
