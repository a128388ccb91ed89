namespace DalreNix.Plugins.WFDExplorer.Forms.Ecotopes
{
    partial class EcotopeListView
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
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.ecotopesTableView = new ObraZo.Controls.Swf.Table.TableView();
            this.checkedListBox = new System.Windows.Forms.CheckedListBox();
            this.ecotopesBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ecotopesTableView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ecotopesBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.ecotopesTableView);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.checkedListBox);
            this.splitContainer.Size = new System.Drawing.Size(647, 485);
            this.splitContainer.SplitterDistance = 404;
            this.splitContainer.TabIndex = 0;
            // 
            // ecotopesTableView
            // 
            this.ecotopesTableView.AllowAddNewRow = true;
            this.ecotopesTableView.AllowColumnSorting = true;
            this.ecotopesTableView.AllowDeleteRow = true;
            this.ecotopesTableView.AutoGenerateColumns = false;
            this.ecotopesTableView.AutoScroll = true;
            this.ecotopesTableView.AutoScrollMinSize = new System.Drawing.Size(400, 0);
            this.ecotopesTableView.ColumnAutoWidth = true;
            this.ecotopesTableView.DisplayCellFilter = null;
            this.ecotopesTableView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ecotopesTableView.HeaderHeigth = -1;
            this.ecotopesTableView.InputValidator = null;
            this.ecotopesTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.ecotopesTableView.InvalidCellFilter = null;
            this.ecotopesTableView.Location = new System.Drawing.Point(0, 0);
            this.ecotopesTableView.MultipleCellEdit = true;
            this.ecotopesTableView.MultiSelect = true;
            this.ecotopesTableView.Name = "ecotopesTableView";
            this.ecotopesTableView.ReadOnly = false;
            this.ecotopesTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.ecotopesTableView.ReadOnlyCellFilter = null;
            this.ecotopesTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.ecotopesTableView.RowHeight = -1;
            this.ecotopesTableView.RowSelect = false;
            this.ecotopesTableView.RowValidator = null;
            this.ecotopesTableView.EditButtons = true;
            this.ecotopesTableView.ShowRowNumbers = false;
            this.ecotopesTableView.Size = new System.Drawing.Size(404, 485);
            this.ecotopesTableView.TabIndex = 1;
            this.ecotopesTableView.UseCenteredHeaderText = false;
            // 
            // checkedListBox
            // 
            this.checkedListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBox.Enabled = false;
            this.checkedListBox.FormattingEnabled = true;
            this.checkedListBox.HorizontalScrollbar = true;
            this.checkedListBox.Location = new System.Drawing.Point(0, 0);
            this.checkedListBox.Name = "checkedListBox";
            this.checkedListBox.Size = new System.Drawing.Size(239, 485);
            this.checkedListBox.TabIndex = 0;
            // 
            // ecotopesBindingSource
            // 
            this.ecotopesBindingSource.DataSource = typeof(DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes.Ecotope);
            // 
            // EcotopeListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.splitContainer);
            this.Name = "EcotopeListView";
            this.Size = new System.Drawing.Size(647, 485);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ecotopesTableView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ecotopesBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer;
        private ObraZo.Controls.Swf.Table.TableView ecotopesTableView;
        private System.Windows.Forms.CheckedListBox checkedListBox;
        private System.Windows.Forms.BindingSource ecotopesBindingSource;
    }
}
