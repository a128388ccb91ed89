namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class ScriptingVariablesControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private DataGridView dataGridViewLocalVariables;
        private BindingSource scriptingVariableBindingSource;
        private TabControl tabControl1;
        private TabPage tabPageLocalVariables;
        private TabPage tabPageWatchVariables;
        private DataGridView dataGridViewWatchVariables;
        private BindingSource watchScriptingVariableBindingSource;
        private BindingNavigator bindingNavigator;
        private ToolStripButton bindingNavigatorAddNewItem1;
        private ToolStripLabel bindingNavigatorCountItem1;
        private ToolStripButton bindingNavigatorDeleteItem1;
        private ToolStripButton bindingNavigatorMoveFirstItem1;
        private ToolStripButton bindingNavigatorMovePreviousItem1;
        private ToolStripSeparator bindingNavigatorSeparator3;
        private ToolStripTextBox bindingNavigatorPositionItem1;
        private ToolStripSeparator bindingNavigatorSeparator4;
        private ToolStripButton bindingNavigatorMoveNextItem1;
        private ToolStripButton bindingNavigatorMoveLastItem1;
        private ToolStripSeparator bindingNavigatorSeparator5;
        private ToolStripButton toolStripButtonRefresh;
        private Splitter splitter1;
        private DataGridViewTextBoxColumn LocalNameColumn;
        private DataGridViewTextBoxColumn LocalValueAsTextColumn;
        private DataGridViewTextBoxColumn LocalTypeColumn;
        private DataGridViewTextBoxColumn WatchNameColumn;
        private DataGridViewTextBoxColumn WatchValueAsTextColumn;
        private DataGridViewTextBoxColumn WatchTypeColumn;
        private ImageList imageList1;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptingVariablesControl));
            this.dataGridViewLocalVariables = new System.Windows.Forms.DataGridView();
            this.LocalNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LocalValueAsTextColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LocalTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.scriptingVariableBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageLocalVariables = new System.Windows.Forms.TabPage();
            this.tabPageWatchVariables = new System.Windows.Forms.TabPage();
            this.dataGridViewWatchVariables = new System.Windows.Forms.DataGridView();
            this.WatchNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.WatchValueAsTextColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.WatchTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.watchScriptingVariableBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.bindingNavigator = new System.Windows.Forms.BindingNavigator(this.components);
            this.bindingNavigatorAddNewItem1 = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorCountItem1 = new System.Windows.Forms.ToolStripLabel();
            this.bindingNavigatorMoveFirstItem1 = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMovePreviousItem1 = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.bindingNavigatorPositionItem1 = new System.Windows.Forms.ToolStripTextBox();
            this.bindingNavigatorSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.bindingNavigatorMoveNextItem1 = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorMoveLastItem1 = new System.Windows.Forms.ToolStripButton();
            this.bindingNavigatorSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.bindingNavigatorDeleteItem1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
            this.splitter1 = new System.Windows.Forms.Splitter();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLocalVariables)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.scriptingVariableBindingSource)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPageLocalVariables.SuspendLayout();
            this.tabPageWatchVariables.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewWatchVariables)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.watchScriptingVariableBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigator)).BeginInit();
            this.bindingNavigator.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewLocalVariables
            // 
            this.dataGridViewLocalVariables.AllowUserToAddRows = false;
            this.dataGridViewLocalVariables.AllowUserToDeleteRows = false;
            this.dataGridViewLocalVariables.AllowUserToResizeRows = false;
            this.dataGridViewLocalVariables.AutoGenerateColumns = false;
            this.dataGridViewLocalVariables.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewLocalVariables.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.LocalNameColumn,
            this.LocalValueAsTextColumn,
            this.LocalTypeColumn});
            this.dataGridViewLocalVariables.DataSource = this.scriptingVariableBindingSource;
            resources.ApplyResources(this.dataGridViewLocalVariables, "dataGridViewLocalVariables");
            this.dataGridViewLocalVariables.Name = "dataGridViewLocalVariables";
            this.dataGridViewLocalVariables.ReadOnly = true;
            this.dataGridViewLocalVariables.RowHeadersVisible = false;
            this.dataGridViewLocalVariables.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewLocalVariables.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewLocalVariables_CellFormatting);
            // 
            // LocalNameColumn
            // 
            this.LocalNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.LocalNameColumn.DataPropertyName = "Name";
            this.LocalNameColumn.FillWeight = 150F;
            resources.ApplyResources(this.LocalNameColumn, "LocalNameColumn");
            this.LocalNameColumn.Name = "LocalNameColumn";
            this.LocalNameColumn.ReadOnly = true;
            // 
            // LocalValueAsTextColumn
            // 
            this.LocalValueAsTextColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.LocalValueAsTextColumn.DataPropertyName = "ValueAsText";
            this.LocalValueAsTextColumn.FillWeight = 200F;
            resources.ApplyResources(this.LocalValueAsTextColumn, "LocalValueAsTextColumn");
            this.LocalValueAsTextColumn.Name = "LocalValueAsTextColumn";
            this.LocalValueAsTextColumn.ReadOnly = true;
            // 
            // LocalTypeColumn
            // 
            this.LocalTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.LocalTypeColumn.DataPropertyName = "Type";
            resources.ApplyResources(this.LocalTypeColumn, "LocalTypeColumn");
            this.LocalTypeColumn.Name = "LocalTypeColumn";
            this.LocalTypeColumn.ReadOnly = true;
            // 
            // scriptingVariableBindingSource
            // 
            this.scriptingVariableBindingSource.DataSource = typeof(ScriptingVariable);
            this.scriptingVariableBindingSource.CurrentChanged += new System.EventHandler(this.scriptingVariableBindingSource_CurrentChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageLocalVariables);
            this.tabControl1.Controls.Add(this.tabPageWatchVariables);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.ImageList = this.imageList1;
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageLocalVariables
            // 
            this.tabPageLocalVariables.Controls.Add(this.dataGridViewLocalVariables);
            resources.ApplyResources(this.tabPageLocalVariables, "tabPageLocalVariables");
            this.tabPageLocalVariables.Name = "tabPageLocalVariables";
            this.tabPageLocalVariables.UseVisualStyleBackColor = true;
            // 
            // tabPageWatchVariables
            // 
            this.tabPageWatchVariables.Controls.Add(this.dataGridViewWatchVariables);
            resources.ApplyResources(this.tabPageWatchVariables, "tabPageWatchVariables");
            this.tabPageWatchVariables.Name = "tabPageWatchVariables";
            this.tabPageWatchVariables.UseVisualStyleBackColor = true;
            // 
            // dataGridViewWatchVariables
            // 
            this.dataGridViewWatchVariables.AllowUserToDeleteRows = false;
            this.dataGridViewWatchVariables.AllowUserToResizeRows = false;
            this.dataGridViewWatchVariables.AutoGenerateColumns = false;
            this.dataGridViewWatchVariables.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewWatchVariables.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.WatchNameColumn,
            this.WatchValueAsTextColumn,
            this.WatchTypeColumn});
            this.dataGridViewWatchVariables.DataSource = this.watchScriptingVariableBindingSource;
            resources.ApplyResources(this.dataGridViewWatchVariables, "dataGridViewWatchVariables");
            this.dataGridViewWatchVariables.Name = "dataGridViewWatchVariables";
            this.dataGridViewWatchVariables.RowHeadersVisible = false;
            this.dataGridViewWatchVariables.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewWatchVariables.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewWatchVariables_CellEndEdit);
            this.dataGridViewWatchVariables.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridViewWatchVariables_CellFormatting);
            // 
            // WatchNameColumn
            // 
            this.WatchNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.WatchNameColumn.DataPropertyName = "Name";
            this.WatchNameColumn.FillWeight = 150F;
            resources.ApplyResources(this.WatchNameColumn, "WatchNameColumn");
            this.WatchNameColumn.Name = "WatchNameColumn";
            // 
            // WatchValueAsTextColumn
            // 
            this.WatchValueAsTextColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.WatchValueAsTextColumn.DataPropertyName = "ValueAsText";
            this.WatchValueAsTextColumn.FillWeight = 200F;
            resources.ApplyResources(this.WatchValueAsTextColumn, "WatchValueAsTextColumn");
            this.WatchValueAsTextColumn.Name = "WatchValueAsTextColumn";
            this.WatchValueAsTextColumn.ReadOnly = true;
            // 
            // WatchTypeColumn
            // 
            this.WatchTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.WatchTypeColumn.DataPropertyName = "Type";
            resources.ApplyResources(this.WatchTypeColumn, "WatchTypeColumn");
            this.WatchTypeColumn.Name = "WatchTypeColumn";
            this.WatchTypeColumn.ReadOnly = true;
            // 
            // watchScriptingVariableBindingSource
            // 
            this.watchScriptingVariableBindingSource.AllowNew = true;
            this.watchScriptingVariableBindingSource.DataSource = typeof(WatchScriptingVariable);
            this.watchScriptingVariableBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.bindingSourceWatch_AddingNew);
            this.watchScriptingVariableBindingSource.CurrentChanged += new System.EventHandler(this.watchScriptingVariableBindingSource_CurrentChanged);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "watchVariable.png");
            this.imageList1.Images.SetKeyName(1, "block.png");
            // 
            // bindingNavigator
            // 
            this.bindingNavigator.AddNewItem = this.bindingNavigatorAddNewItem1;
            this.bindingNavigator.BindingSource = this.scriptingVariableBindingSource;
            this.bindingNavigator.CountItem = this.bindingNavigatorCountItem1;
            this.bindingNavigator.DeleteItem = null;
            resources.ApplyResources(this.bindingNavigator, "bindingNavigator");
            this.bindingNavigator.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.bindingNavigator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bindingNavigatorMoveFirstItem1,
            this.bindingNavigatorMovePreviousItem1,
            this.bindingNavigatorSeparator3,
            this.bindingNavigatorPositionItem1,
            this.bindingNavigatorCountItem1,
            this.bindingNavigatorSeparator4,
            this.bindingNavigatorMoveNextItem1,
            this.bindingNavigatorMoveLastItem1,
            this.bindingNavigatorSeparator5,
            this.bindingNavigatorAddNewItem1,
            this.bindingNavigatorDeleteItem1,
            this.toolStripButtonRefresh});
            this.bindingNavigator.MoveFirstItem = this.bindingNavigatorMoveFirstItem1;
            this.bindingNavigator.MoveLastItem = this.bindingNavigatorMoveLastItem1;
            this.bindingNavigator.MoveNextItem = this.bindingNavigatorMoveNextItem1;
            this.bindingNavigator.MovePreviousItem = this.bindingNavigatorMovePreviousItem1;
            this.bindingNavigator.Name = "bindingNavigator";
            this.bindingNavigator.PositionItem = this.bindingNavigatorPositionItem1;
            // 
            // bindingNavigatorAddNewItem1
            // 
            this.bindingNavigatorAddNewItem1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorAddNewItem1, "bindingNavigatorAddNewItem1");
            this.bindingNavigatorAddNewItem1.Name = "bindingNavigatorAddNewItem1";
            // 
            // bindingNavigatorCountItem1
            // 
            this.bindingNavigatorCountItem1.Name = "bindingNavigatorCountItem1";
            resources.ApplyResources(this.bindingNavigatorCountItem1, "bindingNavigatorCountItem1");
            // 
            // bindingNavigatorMoveFirstItem1
            // 
            this.bindingNavigatorMoveFirstItem1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorMoveFirstItem1, "bindingNavigatorMoveFirstItem1");
            this.bindingNavigatorMoveFirstItem1.Name = "bindingNavigatorMoveFirstItem1";
            // 
            // bindingNavigatorMovePreviousItem1
            // 
            this.bindingNavigatorMovePreviousItem1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorMovePreviousItem1, "bindingNavigatorMovePreviousItem1");
            this.bindingNavigatorMovePreviousItem1.Name = "bindingNavigatorMovePreviousItem1";
            // 
            // bindingNavigatorSeparator3
            // 
            this.bindingNavigatorSeparator3.Name = "bindingNavigatorSeparator3";
            resources.ApplyResources(this.bindingNavigatorSeparator3, "bindingNavigatorSeparator3");
            // 
            // bindingNavigatorPositionItem1
            // 
            resources.ApplyResources(this.bindingNavigatorPositionItem1, "bindingNavigatorPositionItem1");
            this.bindingNavigatorPositionItem1.Name = "bindingNavigatorPositionItem1";
            // 
            // bindingNavigatorSeparator4
            // 
            this.bindingNavigatorSeparator4.Name = "bindingNavigatorSeparator4";
            resources.ApplyResources(this.bindingNavigatorSeparator4, "bindingNavigatorSeparator4");
            // 
            // bindingNavigatorMoveNextItem1
            // 
            this.bindingNavigatorMoveNextItem1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorMoveNextItem1, "bindingNavigatorMoveNextItem1");
            this.bindingNavigatorMoveNextItem1.Name = "bindingNavigatorMoveNextItem1";
            // 
            // bindingNavigatorMoveLastItem1
            // 
            this.bindingNavigatorMoveLastItem1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorMoveLastItem1, "bindingNavigatorMoveLastItem1");
            this.bindingNavigatorMoveLastItem1.Name = "bindingNavigatorMoveLastItem1";
            // 
            // bindingNavigatorSeparator5
            // 
            this.bindingNavigatorSeparator5.Name = "bindingNavigatorSeparator5";
            resources.ApplyResources(this.bindingNavigatorSeparator5, "bindingNavigatorSeparator5");
            // 
            // bindingNavigatorDeleteItem1
            // 
            this.bindingNavigatorDeleteItem1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.bindingNavigatorDeleteItem1, "bindingNavigatorDeleteItem1");
            this.bindingNavigatorDeleteItem1.Name = "bindingNavigatorDeleteItem1";
            this.bindingNavigatorDeleteItem1.Click += new System.EventHandler(this.bindingNavigatorDeleteItem1_Click);
            // 
            // toolStripButtonRefresh
            // 
            this.toolStripButtonRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButtonRefresh, "toolStripButtonRefresh");
            this.toolStripButtonRefresh.Name = "toolStripButtonRefresh";
            this.toolStripButtonRefresh.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            // 
            // ScriptingVariablesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.bindingNavigator);
            this.Controls.Add(this.splitter1);
            this.Name = "ScriptingVariablesControl";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLocalVariables)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.scriptingVariableBindingSource)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPageLocalVariables.ResumeLayout(false);
            this.tabPageWatchVariables.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewWatchVariables)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.watchScriptingVariableBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigator)).EndInit();
            this.bindingNavigator.ResumeLayout(false);
            this.bindingNavigator.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
