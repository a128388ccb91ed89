namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView
{
    partial class NetworkTreeViewItemView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableView = new ObraZo.Controls.Swf.Table.TableView();
            ((System.ComponentModel.ISupportInitialize)(this.tableView)).BeginInit();
            this.SuspendLayout();
            // 
            // tableView
            // 
            this.tableView.AllowAddNewRow = false;
            this.tableView.AllowDeleteRow = false;
            this.tableView.AutoGenerateColumns = true;
            this.tableView.ColumnAutoWidth = false;
            this.tableView.DisplayCellFilter = null;
            this.tableView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableView.HeaderHeigth = -1;
            this.tableView.InputValidator = null;
            this.tableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.tableView.InvalidCellFilter = null;
            this.tableView.Location = new System.Drawing.Point(0, 0);
            this.tableView.MultipleCellEdit = true;
            this.tableView.MultiSelect = true;
            this.tableView.Name = "tableView";
            this.tableView.ReadOnly = true;
            this.tableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.tableView.ReadOnlyCellFilter = null;
            this.tableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.tableView.RowSelect = false;
            this.tableView.RowValidator = null;
            this.tableView.ShowRowNumbers = false;
            this.tableView.Size = new System.Drawing.Size(485, 356);
            this.tableView.TabIndex = 1;
            this.tableView.UseCenteredHeaderText = false;
            // 
            // NetworkTreeViewItemView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableView);
            this.Name = "NetworkTreeViewItemView";
            this.Size = new System.Drawing.Size(485, 356);
            ((System.ComponentModel.ISupportInitialize)(this.tableView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private ObraZo.Controls.Swf.Table.TableView tableView;
    }
}
