using DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.WrapperObjects;
namespace DalreNix.Plugins.WFDExplorer.Forms.Metrics
{
    partial class MetricCollectionListView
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
            if (disposing && (components != null)) components.Dispose();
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
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.metricCollectionsGroupBox = new System.Windows.Forms.GroupBox();
            this.metricCollectionsTableView = new ObraZo.Controls.Swf.Table.TableView();
            this.metricsGroupBox = new System.Windows.Forms.GroupBox();
            this.deleteAllMetricsButton = new System.Windows.Forms.Button();
            this.importMetricsButton = new System.Windows.Forms.Button();
            this.metricsTableView = new ObraZo.Controls.Swf.Table.TableView();
            this.metricCollectionsTableViewBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.metricsTableViewBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.metricCollectionsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.metricCollectionsTableView)).BeginInit();
            this.metricsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.metricsTableView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.metricCollectionsTableViewBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.metricsTableViewBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.AutoScroll = true;
            this.splitContainer.Panel1.Controls.Add(this.metricCollectionsGroupBox);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.AutoScroll = true;
            this.splitContainer.Panel2.AutoScrollMinSize = new System.Drawing.Size(226, 0);
            this.splitContainer.Panel2.Controls.Add(this.metricsGroupBox);
            this.splitContainer.Size = new System.Drawing.Size(673, 594);
            this.splitContainer.SplitterDistance = 213;
            this.splitContainer.TabIndex = 0;
            // 
            // metricCollectionsGroupBox
            // 
            this.metricCollectionsGroupBox.Controls.Add(this.metricCollectionsTableView);
            this.metricCollectionsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.metricCollectionsGroupBox.Location = new System.Drawing.Point(0, 0);
            this.metricCollectionsGroupBox.Name = "metricCollectionsGroupBox";
            this.metricCollectionsGroupBox.Size = new System.Drawing.Size(673, 213);
            this.metricCollectionsGroupBox.TabIndex = 0;
            this.metricCollectionsGroupBox.TabStop = false;
            this.metricCollectionsGroupBox.Text = "Assessment collections";
            // 
            // metricCollectionsTableView
            // 
            this.metricCollectionsTableView.AllowAddNewRow = true;
            this.metricCollectionsTableView.AllowDeleteRow = true;
            this.metricCollectionsTableView.AutoGenerateColumns = false;
            this.metricCollectionsTableView.ColumnAutoWidth = true;
            this.metricCollectionsTableView.DisplayCellFilter = null;
            this.metricCollectionsTableView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.metricCollectionsTableView.HeaderHeigth = -1;
            this.metricCollectionsTableView.InputValidator = null;
            this.metricCollectionsTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.metricCollectionsTableView.InvalidCellFilter = null;
            this.metricCollectionsTableView.Location = new System.Drawing.Point(3, 16);
            this.metricCollectionsTableView.MultipleCellEdit = true;
            this.metricCollectionsTableView.MultiSelect = true;
            this.metricCollectionsTableView.Name = "metricCollectionsTableView";
            this.metricCollectionsTableView.ReadOnly = false;
            this.metricCollectionsTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(244, 244, 244);
            this.metricCollectionsTableView.ReadOnlyCellFilter = null;
            this.metricCollectionsTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.metricCollectionsTableView.RowSelect = false;
            this.metricCollectionsTableView.RowValidator = null;
            this.metricCollectionsTableView.ShowRowNumbers = false;
            this.metricCollectionsTableView.Size = new System.Drawing.Size(667, 194);
            this.metricCollectionsTableView.TabIndex = 0;
            this.metricCollectionsTableView.UseCenteredHeaderText = false;
            this.metricCollectionsTableView.FocusedRowChanged += new System.EventHandler(this.SelectedMetricCollectionChanged);
            // 
            // metricsGroupBox
            // 
            this.metricsGroupBox.Controls.Add(this.deleteAllMetricsButton);
            this.metricsGroupBox.Controls.Add(this.importMetricsButton);
            this.metricsGroupBox.Controls.Add(this.metricsTableView);
            this.metricsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.metricsGroupBox.Location = new System.Drawing.Point(0, 0);
            this.metricsGroupBox.Name = "metricsGroupBox";
            this.metricsGroupBox.Size = new System.Drawing.Size(673, 377);
            this.metricsGroupBox.TabIndex = 0;
            this.metricsGroupBox.TabStop = false;
            this.metricsGroupBox.Text = "Metrics of:";
            // 
            // deleteAllMetricsButton
            // 
            this.deleteAllMetricsButton.Location = new System.Drawing.Point(106, 20);
            this.deleteAllMetricsButton.Name = "deleteAllMetricsButton";
            this.deleteAllMetricsButton.Size = new System.Drawing.Size(105, 23);
            this.deleteAllMetricsButton.TabIndex = 2;
            this.deleteAllMetricsButton.Text = "Delete All";
            this.deleteAllMetricsButton.UseVisualStyleBackColor = true;
            this.deleteAllMetricsButton.Click += new System.EventHandler(this.DeleteAllMetricsButtonClick);
            // 
            // importMetricsButton
            // 
            this.importMetricsButton.Location = new System.Drawing.Point(16, 20);
            this.importMetricsButton.Name = "importMetricsButton";
            this.importMetricsButton.Size = new System.Drawing.Size(75, 23);
            this.importMetricsButton.TabIndex = 1;
            this.importMetricsButton.Text = "Import Data";
            this.importMetricsButton.UseVisualStyleBackColor = true;
            this.importMetricsButton.Click += new System.EventHandler(this.ImportMetricsButtonClick);
            // 
            // metricsTableView
            // 
            this.metricsTableView.AllowAddNewRow = false;
            this.metricsTableView.AllowDeleteRow = false;
            this.metricsTableView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.metricsTableView.AutoGenerateColumns = true;
            this.metricsTableView.ColumnAutoWidth = false;
            this.metricsTableView.DisplayCellFilter = null;
            this.metricsTableView.HeaderHeigth = -1;
            this.metricsTableView.InputValidator = null;
            this.metricsTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.metricsTableView.InvalidCellFilter = null;
            this.metricsTableView.Location = new System.Drawing.Point(3, 58);
            this.metricsTableView.MultipleCellEdit = true;
            this.metricsTableView.MultiSelect = true;
            this.metricsTableView.Name = "metricsTableView";
            this.metricsTableView.ReadOnly = true;
            this.metricsTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(244, 244, 244);
            this.metricsTableView.ReadOnlyCellFilter = null;
            this.metricsTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.metricsTableView.RowSelect = false;
            this.metricsTableView.RowValidator = null;
            this.metricsTableView.ShowRowNumbers = false;
            this.metricsTableView.Size = new System.Drawing.Size(667, 316);
            this.metricsTableView.TabIndex = 0;
            this.metricsTableView.UseCenteredHeaderText = false;
            // 
            // metricCollectionsTableViewBindingSource
            // 
            this.metricCollectionsTableViewBindingSource.DataSource = typeof(DalreNix.Plugins.WFDExplorer.DataObjects.Metrics.MetricCollection);
            // 
            // metricsTableViewBindingSource
            // 
            this.metricsTableViewBindingSource.AllowNew = false;
            this.metricsTableViewBindingSource.DataSource = typeof(MetricClassWrapper);
            // 
            // MetricCollectionListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = "MetricCollectionListView";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(673, 594);
            this.metricsGroupBox.ResumeLayout(false);
            this.metricCollectionsGroupBox.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.metricCollectionsTableView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.metricsTableView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.metricCollectionsTableViewBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.metricsTableViewBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.GroupBox metricCollectionsGroupBox;
        private System.Windows.Forms.GroupBox metricsGroupBox;
        private ObraZo.Controls.Swf.Table.TableView metricCollectionsTableView;
        private ObraZo.Controls.Swf.Table.TableView metricsTableView;
        private System.Windows.Forms.Button importMetricsButton;
        private System.Windows.Forms.Button deleteAllMetricsButton;
        private System.Windows.Forms.BindingSource metricsTableViewBindingSource;
        private System.Windows.Forms.BindingSource metricCollectionsTableViewBindingSource;

    }
}
