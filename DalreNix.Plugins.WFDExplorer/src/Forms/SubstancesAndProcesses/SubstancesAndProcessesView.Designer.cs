namespace DalreNix.Plugins.WFDExplorer.Forms.SubstancesAndProcesses
{
    partial class SubstancesAndProcessesView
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubstancesAndProcessesView));
            this.splitContainerTableViews = new System.Windows.Forms.SplitContainer();
            this.substancesGroupBox = new System.Windows.Forms.GroupBox();
            this.substancesSplitContainer = new System.Windows.Forms.SplitContainer();
            this.substancesTabControl = new System.Windows.Forms.TabControl();
            this.ecologicalSubstancesTabPage = new System.Windows.Forms.TabPage();
            this.ecologicalSubstancesTableView = new ObraZo.Controls.Swf.Table.TableView();
            this.userDefinedSubstancesTabPage = new System.Windows.Forms.TabPage();
            this.userDefinedSubstancesTableView = new ObraZo.Controls.Swf.Table.TableView();
            this.decayOverridesGroupBox = new System.Windows.Forms.GroupBox();
            this.decayOverridesTableView = new ObraZo.Controls.Swf.Table.TableView();
            this.temperaturesGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.temperaturesTableView = new ObraZo.Controls.Swf.Table.TableView();
            this.importTemperaturesButton = new System.Windows.Forms.Button();
            this.bindingSourceEcologicalSubstances = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSourceTemperatures = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSourceDecayOverrides = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSourceUserDefinedSubstances = new System.Windows.Forms.BindingSource(this.components);
            this.splitContainerTableViews.Panel1.SuspendLayout();
            this.splitContainerTableViews.Panel2.SuspendLayout();
            this.splitContainerTableViews.SuspendLayout();
            this.substancesGroupBox.SuspendLayout();
            this.substancesSplitContainer.Panel1.SuspendLayout();
            this.substancesSplitContainer.Panel2.SuspendLayout();
            this.substancesSplitContainer.SuspendLayout();
            this.substancesTabControl.SuspendLayout();
            this.ecologicalSubstancesTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ecologicalSubstancesTableView)).BeginInit();
            this.userDefinedSubstancesTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.userDefinedSubstancesTableView)).BeginInit();
            this.decayOverridesGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.decayOverridesTableView)).BeginInit();
            this.temperaturesGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.temperaturesTableView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceEcologicalSubstances)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceTemperatures)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceDecayOverrides)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceUserDefinedSubstances)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainerTableViews
            // 
            resources.ApplyResources(this.splitContainerTableViews, "splitContainerTableViews");
            this.splitContainerTableViews.Name = "splitContainerTableViews";
            // 
            // splitContainerTableViews.Panel1
            // 
            this.splitContainerTableViews.Panel1.Controls.Add(this.substancesGroupBox);
            // 
            // splitContainerTableViews.Panel2
            // 
            this.splitContainerTableViews.Panel2.Controls.Add(this.temperaturesGroupBox);
            // 
            // substancesGroupBox
            // 
            this.substancesGroupBox.Controls.Add(this.substancesSplitContainer);
            resources.ApplyResources(this.substancesGroupBox, "substancesGroupBox");
            this.substancesGroupBox.Name = "substancesGroupBox";
            this.substancesGroupBox.TabStop = false;
            // 
            // substancesSplitContainer
            // 
            resources.ApplyResources(this.substancesSplitContainer, "substancesSplitContainer");
            this.substancesSplitContainer.Name = "substancesSplitContainer";
            // 
            // substancesSplitContainer.Panel1
            // 
            this.substancesSplitContainer.Panel1.Controls.Add(this.substancesTabControl);
            // 
            // substancesSplitContainer.Panel2
            // 
            this.substancesSplitContainer.Panel2.Controls.Add(this.decayOverridesGroupBox);
            // 
            // substancesTabControl
            // 
            this.substancesTabControl.Controls.Add(this.ecologicalSubstancesTabPage);
            this.substancesTabControl.Controls.Add(this.userDefinedSubstancesTabPage);
            resources.ApplyResources(this.substancesTabControl, "substancesTabControl");
            this.substancesTabControl.Name = "substancesTabControl";
            this.substancesTabControl.SelectedIndex = 0;
            this.substancesTabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.SubstancesTabControlSelected);
            // 
            // ecologicalSubstancesTabPage
            // 
            this.ecologicalSubstancesTabPage.Controls.Add(this.ecologicalSubstancesTableView);
            resources.ApplyResources(this.ecologicalSubstancesTabPage, "ecologicalSubstancesTabPage");
            this.ecologicalSubstancesTabPage.Name = "ecologicalSubstancesTabPage";
            this.ecologicalSubstancesTabPage.UseVisualStyleBackColor = true;
            // 
            // ecologicalSubstancesTableView
            // 
            this.ecologicalSubstancesTableView.AllowAddNewRow = false;
            this.ecologicalSubstancesTableView.AllowColumnSorting = true;
            this.ecologicalSubstancesTableView.AllowDeleteRow = false;
            this.ecologicalSubstancesTableView.AutoGenerateColumns = false;
            this.ecologicalSubstancesTableView.ColumnAutoWidth = false;
            this.ecologicalSubstancesTableView.DisplayCellFilter = null;
            resources.ApplyResources(this.ecologicalSubstancesTableView, "ecologicalSubstancesTableView");
            this.ecologicalSubstancesTableView.HeaderHeigth = -1;
            this.ecologicalSubstancesTableView.InputValidator = null;
            this.ecologicalSubstancesTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.ecologicalSubstancesTableView.InvalidCellFilter = null;
            this.ecologicalSubstancesTableView.MultipleCellEdit = false;
            this.ecologicalSubstancesTableView.MultiSelect = true;
            this.ecologicalSubstancesTableView.Name = "ecologicalSubstancesTableView";
            this.ecologicalSubstancesTableView.ReadOnly = false;
            this.ecologicalSubstancesTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.ecologicalSubstancesTableView.ReadOnlyCellFilter = null;
            this.ecologicalSubstancesTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.ecologicalSubstancesTableView.RowHeight = -1;
            this.ecologicalSubstancesTableView.RowSelect = false;
            this.ecologicalSubstancesTableView.RowValidator = null;
            this.ecologicalSubstancesTableView.EditButtons = true;
            this.ecologicalSubstancesTableView.ShowRowNumbers = false;
            this.ecologicalSubstancesTableView.UseCenteredHeaderText = false;
            // 
            // userDefinedSubstancesTabPage
            // 
            this.userDefinedSubstancesTabPage.Controls.Add(this.userDefinedSubstancesTableView);
            resources.ApplyResources(this.userDefinedSubstancesTabPage, "userDefinedSubstancesTabPage");
            this.userDefinedSubstancesTabPage.Name = "userDefinedSubstancesTabPage";
            this.userDefinedSubstancesTabPage.UseVisualStyleBackColor = true;
            // 
            // userDefinedSubstancesTableView
            // 
            this.userDefinedSubstancesTableView.AllowAddNewRow = true;
            this.userDefinedSubstancesTableView.AllowColumnSorting = true;
            this.userDefinedSubstancesTableView.AllowDeleteRow = true;
            this.userDefinedSubstancesTableView.AutoGenerateColumns = false;
            this.userDefinedSubstancesTableView.ColumnAutoWidth = false;
            this.userDefinedSubstancesTableView.DisplayCellFilter = null;
            resources.ApplyResources(this.userDefinedSubstancesTableView, "userDefinedSubstancesTableView");
            this.userDefinedSubstancesTableView.HeaderHeigth = -1;
            this.userDefinedSubstancesTableView.InputValidator = null;
            this.userDefinedSubstancesTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.userDefinedSubstancesTableView.InvalidCellFilter = null;
            this.userDefinedSubstancesTableView.MultipleCellEdit = false;
            this.userDefinedSubstancesTableView.MultiSelect = true;
            this.userDefinedSubstancesTableView.Name = "userDefinedSubstancesTableView";
            this.userDefinedSubstancesTableView.ReadOnly = false;
            this.userDefinedSubstancesTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.userDefinedSubstancesTableView.ReadOnlyCellFilter = null;
            this.userDefinedSubstancesTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.userDefinedSubstancesTableView.RowHeight = -1;
            this.userDefinedSubstancesTableView.RowSelect = false;
            this.userDefinedSubstancesTableView.RowValidator = null;
            this.userDefinedSubstancesTableView.EditButtons = true;
            this.userDefinedSubstancesTableView.ShowRowNumbers = false;
            this.userDefinedSubstancesTableView.UseCenteredHeaderText = false;
            // 
            // decayOverridesGroupBox
            // 
            this.decayOverridesGroupBox.Controls.Add(this.decayOverridesTableView);
            resources.ApplyResources(this.decayOverridesGroupBox, "decayOverridesGroupBox");
            this.decayOverridesGroupBox.Name = "decayOverridesGroupBox";
            this.decayOverridesGroupBox.TabStop = false;
            // 
            // decayOverridesTableView
            // 
            this.decayOverridesTableView.AllowAddNewRow = true;
            this.decayOverridesTableView.AllowColumnSorting = true;
            this.decayOverridesTableView.AllowDeleteRow = true;
            this.decayOverridesTableView.AutoGenerateColumns = false;
            this.decayOverridesTableView.ColumnAutoWidth = false;
            this.decayOverridesTableView.DisplayCellFilter = null;
            resources.ApplyResources(this.decayOverridesTableView, "decayOverridesTableView");
            this.decayOverridesTableView.HeaderHeigth = -1;
            this.decayOverridesTableView.InputValidator = null;
            this.decayOverridesTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.decayOverridesTableView.InvalidCellFilter = null;
            this.decayOverridesTableView.MultipleCellEdit = false;
            this.decayOverridesTableView.MultiSelect = true;
            this.decayOverridesTableView.Name = "decayOverridesTableView";
            this.decayOverridesTableView.ReadOnly = true;
            this.decayOverridesTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.decayOverridesTableView.ReadOnlyCellFilter = null;
            this.decayOverridesTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.decayOverridesTableView.RowHeight = -1;
            this.decayOverridesTableView.RowSelect = false;
            this.decayOverridesTableView.RowValidator = null;
            this.decayOverridesTableView.EditButtons = true;
            this.decayOverridesTableView.ShowRowNumbers = false;
            this.decayOverridesTableView.UseCenteredHeaderText = false;
            // 
            // temperaturesGroupBox
            // 
            this.temperaturesGroupBox.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.temperaturesGroupBox, "temperaturesGroupBox");
            this.temperaturesGroupBox.Name = "temperaturesGroupBox";
            this.temperaturesGroupBox.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.temperaturesTableView, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.importTemperaturesButton, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // temperaturesTableView
            // 
            this.temperaturesTableView.AllowAddNewRow = true;
            this.temperaturesTableView.AllowColumnSorting = true;
            this.temperaturesTableView.AllowDeleteRow = true;
            this.temperaturesTableView.AutoGenerateColumns = false;
            this.temperaturesTableView.ColumnAutoWidth = false;
            this.temperaturesTableView.DisplayCellFilter = null;
            resources.ApplyResources(this.temperaturesTableView, "temperaturesTableView");
            this.temperaturesTableView.HeaderHeigth = -1;
            this.temperaturesTableView.InputValidator = null;
            this.temperaturesTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.temperaturesTableView.InvalidCellFilter = null;
            this.temperaturesTableView.MultipleCellEdit = false;
            this.temperaturesTableView.MultiSelect = true;
            this.temperaturesTableView.Name = "temperaturesTableView";
            this.temperaturesTableView.ReadOnly = false;
            this.temperaturesTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.temperaturesTableView.ReadOnlyCellFilter = null;
            this.temperaturesTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.temperaturesTableView.RowHeight = -1;
            this.temperaturesTableView.RowSelect = false;
            this.temperaturesTableView.RowValidator = null;
            this.temperaturesTableView.EditButtons = true;
            this.temperaturesTableView.ShowRowNumbers = false;
            this.temperaturesTableView.UseCenteredHeaderText = false;
            // 
            // importTemperaturesButton
            // 
            resources.ApplyResources(this.importTemperaturesButton, "importTemperaturesButton");
            this.importTemperaturesButton.Name = "importTemperaturesButton";
            this.importTemperaturesButton.Click += new System.EventHandler(this.ImportTemperaturesButtonClicked);
            // 
            // bindingSourceEcologicalSubstances
            // 
            this.bindingSourceEcologicalSubstances.DataSource = typeof(global::WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects.EcologicalSubstanceVariable);
            // 
            // bindingSourceTemperatures
            // 
            this.bindingSourceTemperatures.DataSource = typeof(DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses.Temperature);
            // 
            // bindingSourceDecayOverrides
            // 
            this.bindingSourceDecayOverrides.DataSource = typeof(DecayOverrideWrapper);
            // 
            // bindingSourceUserDefinedSubstances
            // 
            this.bindingSourceUserDefinedSubstances.AllowNew = true;
            this.bindingSourceUserDefinedSubstances.DataSource = typeof(global::WFDExplorer.EcologyKnowledgeBase.ISubstance);
            this.bindingSourceUserDefinedSubstances.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.BindingSourceUserDefinedSubstancesAddingNew);
            // 
            // SubstancesAndProcessesView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerTableViews);
            this.Name = "SubstancesAndProcessesView";
            this.splitContainerTableViews.Panel1.ResumeLayout(false);
            this.splitContainerTableViews.Panel2.ResumeLayout(false);
            this.splitContainerTableViews.ResumeLayout(false);
            this.substancesGroupBox.ResumeLayout(false);
            this.substancesSplitContainer.Panel1.ResumeLayout(false);
            this.substancesSplitContainer.Panel2.ResumeLayout(false);
            this.substancesSplitContainer.ResumeLayout(false);
            this.substancesTabControl.ResumeLayout(false);
            this.ecologicalSubstancesTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ecologicalSubstancesTableView)).EndInit();
            this.userDefinedSubstancesTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.userDefinedSubstancesTableView)).EndInit();
            this.decayOverridesGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.decayOverridesTableView)).EndInit();
            this.temperaturesGroupBox.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.temperaturesTableView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceEcologicalSubstances)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceTemperatures)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceDecayOverrides)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceUserDefinedSubstances)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainerTableViews;
        private System.Windows.Forms.GroupBox substancesGroupBox;
        private System.Windows.Forms.GroupBox temperaturesGroupBox;
        private ObraZo.Controls.Swf.Table.TableView ecologicalSubstancesTableView;
        private ObraZo.Controls.Swf.Table.TableView temperaturesTableView;
        private System.Windows.Forms.Button importTemperaturesButton;
        private System.Windows.Forms.BindingSource bindingSourceEcologicalSubstances;
        private System.Windows.Forms.BindingSource bindingSourceTemperatures;
        private System.Windows.Forms.SplitContainer substancesSplitContainer;
        private System.Windows.Forms.GroupBox decayOverridesGroupBox;
        private ObraZo.Controls.Swf.Table.TableView decayOverridesTableView;
        private System.Windows.Forms.BindingSource bindingSourceDecayOverrides;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.BindingSource bindingSourceUserDefinedSubstances;
        private System.Windows.Forms.TabControl substancesTabControl;
        private System.Windows.Forms.TabPage ecologicalSubstancesTabPage;
        private System.Windows.Forms.TabPage userDefinedSubstancesTabPage;
        private ObraZo.Controls.Swf.Table.TableView userDefinedSubstancesTableView;
    }
}
