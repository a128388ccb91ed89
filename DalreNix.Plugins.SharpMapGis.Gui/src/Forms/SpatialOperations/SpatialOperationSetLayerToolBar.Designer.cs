using System.ComponentModel;
using System.Windows.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations
{
    partial class SpatialOperationSetLayerToolBar
    {
        private IContainer components = null;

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
            var resources = new ComponentResourceManager(typeof(SpatialOperationSetLayerToolBar));
            this.toolStrip1 = new ToolStrip();
            this.refreshButton = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.showInputButton = new ToolStripButton();
            this.showOutputButton = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.deleteOperationButton = new ToolStripButton();
            this.disableOperationButton = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.importDataButton = new ToolStripButton();
            this.exportDataButton = new ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.refreshButton,
            this.toolStripSeparator1,
            this.showInputButton,
            this.showOutputButton,
            this.toolStripSeparator2,
            this.deleteOperationButton,
            this.disableOperationButton,
            this.toolStripSeparator3,
            this.importDataButton,
            this.exportDataButton});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // refreshButton
            // 
            this.refreshButton.Image = Resources.arrow_circle_double;
            resources.ApplyResources(this.refreshButton, "refreshButton");
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Click += new System.EventHandler(this.RefreshButtonClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // showInputButton
            // 
            this.showInputButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.showInputButton.Image = Resources.magnifier_history;
            resources.ApplyResources(this.showInputButton, "showInputButton");
            this.showInputButton.Name = "showInputButton";
            this.showInputButton.Click += new System.EventHandler(this.ShowInputButtonClick);
            // 
            // showOutputButton
            // 
            this.showOutputButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.showOutputButton.Image = Resources.magnifier__arrow;
            resources.ApplyResources(this.showOutputButton, "showOutputButton");
            this.showOutputButton.Name = "showOutputButton";
            this.showOutputButton.Click += new System.EventHandler(this.ShowOutputButtonClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // deleteOperationButton
            // 
            this.deleteOperationButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.deleteOperationButton.Image = Resources.DeleteHS;
            resources.ApplyResources(this.deleteOperationButton, "deleteOperationButton");
            this.deleteOperationButton.Name = "deleteOperationButton";
            this.deleteOperationButton.Click += new System.EventHandler(this.DeleteOperationButtonClick);
            // 
            // disableOperationButton
            // 
            this.disableOperationButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.disableOperationButton.Image = Resources.disabled_operation;
            resources.ApplyResources(this.disableOperationButton, "disableOperationButton");
            this.disableOperationButton.Name = "disableOperationButton";
            this.disableOperationButton.Click += new System.EventHandler(this.EnabledButtonClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // importDataButton
            // 
            this.importDataButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.importDataButton.Image = Resources.document_Import1;
            resources.ApplyResources(this.importDataButton, "importDataButton");
            this.importDataButton.Name = "importDataButton";
            this.importDataButton.Click += new System.EventHandler(this.ImportDataButtonClick);
            // 
            // exportDataButton
            // 
            this.exportDataButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.exportDataButton.Image = Resources.document_Export1;
            resources.ApplyResources(this.exportDataButton, "exportDataButton");
            this.exportDataButton.Name = "exportDataButton";
            this.exportDataButton.Click += new System.EventHandler(this.ExportDataButtonClick);
            // 
            // SpatialOperationSetLayerToolBar
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Name = "SpatialOperationSetLayerToolBar";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ToolStrip toolStrip1;
        private ToolStripButton refreshButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton showInputButton;
        private ToolStripButton showOutputButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton deleteOperationButton;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton importDataButton;
        private ToolStripButton exportDataButton;
        private ToolStripButton disableOperationButton;
    }
}
