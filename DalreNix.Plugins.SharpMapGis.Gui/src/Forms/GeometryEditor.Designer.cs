namespace DalreNix.Plugins.SharpMapGis.Gui.Forms
{
    partial class GeometryEditor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeometryEditor));
            this.tableView = new ObraZo.Controls.Swf.Table.TableView();
            this.chartView1 = new ObraZo.Controls.Swf.Charting.ChartView();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.comboBoxEditMode = new System.Windows.Forms.ComboBox();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.tableView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // tableView
            // 
            this.tableView.AllowAddNewRow = false;
            this.tableView.AllowColumnFiltering = false;
            this.tableView.AllowColumnPinning = false;
            this.tableView.AllowColumnSorting = true;
            this.tableView.AllowDeleteRow = false;
            this.tableView.AutoGenerateColumns = true;
            this.tableView.AutoSizeRows = false;
            this.tableView.ColumnAutoWidth = false;
            resources.ApplyResources(this.tableView, "tableView");
            this.tableView.EditButtons = false;
            this.tableView.HeaderHeigth = -1;
            this.tableView.IncludeHeadersOnCopy = false;
            this.tableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.tableView.IsEndEditOnEnterKey = false;
            this.tableView.MultipleCellEdit = true;
            this.tableView.MultiSelect = true;
            this.tableView.Name = "tableView";
            this.tableView.ReadOnly = false;
            this.tableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.tableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.tableView.RowHeight = -1;
            this.tableView.RowSelect = false;
            this.tableView.RowValidator = null;
            this.tableView.ShowImportExportToolbar = false;
            this.tableView.ShowRowNumbers = true;
            this.tableView.UseCenteredHeaderText = false;
            this.tableView.ViewInfo = null;
            this.tableView.FocusedRowChanged += new System.EventHandler(tableView_FocusedRowChanged);
            // 
            // chartView1
            // 
            this.chartView1.AllowDrop = true;
            this.chartView1.AllowPanning = true;
            resources.ApplyResources(this.chartView1, "chartView1");
            this.chartView1.Image = null;
            this.chartView1.Name = "chartView1";
            this.chartView1.SelectedPointIndex = -1;
            this.chartView1.Title = "";
            this.chartView1.WheelZoom = false;
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tableView);
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.chartView1);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.comboBoxEditMode);
            this.panel1.Controls.Add(this.label1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // comboBoxEditMode
            // 
            resources.ApplyResources(this.comboBoxEditMode, "comboBoxEditMode");
            this.comboBoxEditMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEditMode.FormattingEnabled = true;
            this.comboBoxEditMode.Name = "comboBoxEditMode";
            this.comboBoxEditMode.SelectedIndexChanged += new System.EventHandler(ComboBoxEditModeSelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // GeometryEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "GeometryEditor";
            ((System.ComponentModel.ISupportInitialize)(this.tableView)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private ObraZo.Controls.Swf.Table.TableView tableView;
        private ObraZo.Controls.Swf.Charting.ChartView chartView1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.BindingSource bindingSource;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox comboBoxEditMode;
        private System.Windows.Forms.Label label1;
    }
}
