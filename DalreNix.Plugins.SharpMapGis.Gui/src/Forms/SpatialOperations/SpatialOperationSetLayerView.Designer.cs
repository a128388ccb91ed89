namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.SpatialOperations
{
    partial class SpatialOperationSetLayerView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpatialOperationSetLayerView));
            this.treeView = new ObraZo.Controls.Swf.TreeViewControls.TreeView();
            this.spatialOperationSetLayerToolBar = new SpatialOperationSetLayerToolBar();
            this.SuspendLayout();
            // 
            // treeView
            // 
            resources.ApplyResources(this.treeView, "treeView");
            this.treeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.treeView.HideSelection = false;
            this.treeView.LabelEdit = true;
            this.treeView.Name = "treeView";
            this.treeView.SelectNodeOnRightMouseClick = true;
            // 
            // spatialOperationSetLayerToolBar
            // 
            resources.ApplyResources(this.spatialOperationSetLayerToolBar, "spatialOperationSetLayerToolBar");
            this.spatialOperationSetLayerToolBar.CanExportData = null;
            this.spatialOperationSetLayerToolBar.CanImportData = null;
            this.spatialOperationSetLayerToolBar.Name = "spatialOperationSetLayerToolBar";
            // 
            // SpatialOperationSetLayerView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.spatialOperationSetLayerToolBar);
            this.Name = "SpatialOperationSetLayerView";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private ObraZo.Controls.Swf.TreeViewControls.TreeView treeView;
        private SpatialOperationSetLayerToolBar spatialOperationSetLayerToolBar;
    }
}
