namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    partial class EcologicalMeasureDefinitionControl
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

        private void InitializeComponent()
        {
            this.tableView1 = new ObraZo.Controls.Swf.Table.TableView();
            ((System.ComponentModel.ISupportInitialize)(this.tableView1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableView1
            // 
            this.tableView1.AllowAddNewRow = true;
            this.tableView1.AllowDeleteRow = true;
            this.tableView1.AutoGenerateColumns = false;
            this.tableView1.ColumnAutoWidth = true;
            this.tableView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableView1.InputValidator = null;
            this.tableView1.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.tableView1.InvalidCellFilter = null;
            this.tableView1.Location = new System.Drawing.Point(0, 0);
            this.tableView1.MultipleCellEdit = true;
            this.tableView1.Name = "tableView1";
            this.tableView1.ReadOnly = false;
            this.tableView1.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(244, 244, 244);
            this.tableView1.ReadOnlyCellFilter = null;
            this.tableView1.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.tableView1.RowSelect = false;
            this.tableView1.ShowRowNumbers = false;
            this.tableView1.Size = new System.Drawing.Size(495, 338);
            this.tableView1.TabIndex = 5;
            // 
            // EcologicalMeasureDefinitionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableView1);
            this.Name = "EcologicalMeasureDefinitionControl";
            this.Size = new System.Drawing.Size(495, 338);
            ((System.ComponentModel.ISupportInitialize)(this.tableView1)).EndInit();
            this.ResumeLayout(false);
        }

        private ObraZo.Controls.Swf.Table.TableView tableView1;
    }
}
