namespace DalreNix.Plugins.SharpMapGis.Gui.Forms
{
    partial class NetworkCoverageCsvMappingPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkCoverageCsvMappingPage));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tbToleranceValue = new System.Windows.Forms.TextBox();
            this.labelTolerance = new System.Windows.Forms.Label();
            this.rbSelectXYCoordinates = new System.Windows.Forms.RadioButton();
            this.rbSelectBranchChainageCoordinates = new System.Windows.Forms.RadioButton();
            this.csvDataSelectionControl1 = new ObraZo.Controls.Swf.Csv.CsvDataSelectionControl();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tbToleranceValue);
            this.groupBox1.Controls.Add(this.labelTolerance);
            this.groupBox1.Controls.Add(this.rbSelectXYCoordinates);
            this.groupBox1.Controls.Add(this.rbSelectBranchChainageCoordinates);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tbToleranceValue
            // 
            resources.ApplyResources(this.tbToleranceValue, "tbToleranceValue");
            this.tbToleranceValue.Name = "tbToleranceValue";
            this.tbToleranceValue.Leave += new System.EventHandler(this.tbToleranceValue_Leave);
            // 
            // labelTolerance
            // 
            resources.ApplyResources(this.labelTolerance, "labelTolerance");
            this.labelTolerance.Name = "labelTolerance";
            // 
            // rbSelectXYCoordinates
            // 
            resources.ApplyResources(this.rbSelectXYCoordinates, "rbSelectXYCoordinates");
            this.rbSelectXYCoordinates.Name = "rbSelectXYCoordinates";
            this.rbSelectXYCoordinates.UseVisualStyleBackColor = true;
            // 
            // rbSelectBranchChainageCoordinates
            // 
            resources.ApplyResources(this.rbSelectBranchChainageCoordinates, "rbSelectBranchChainageCoordinates");
            this.rbSelectBranchChainageCoordinates.Checked = true;
            this.rbSelectBranchChainageCoordinates.Name = "rbSelectBranchChainageCoordinates";
            this.rbSelectBranchChainageCoordinates.TabStop = true;
            this.rbSelectBranchChainageCoordinates.UseVisualStyleBackColor = true;
            this.rbSelectBranchChainageCoordinates.CheckedChanged += new System.EventHandler(this.rbSelectBranchChainageCoordinates_CheckedChanged);
            // 
            // csvDataSelectionControl1
            // 
            this.csvDataSelectionControl1.ColumnSelectionVisible = true;
            resources.ApplyResources(this.csvDataSelectionControl1, "csvDataSelectionControl1");
            this.csvDataSelectionControl1.FilteringVisible = true;
            this.csvDataSelectionControl1.Name = "csvDataSelectionControl1";
            // 
            // NetworkCoverageCsvMappingPage
            // 
            this.Controls.Add(this.csvDataSelectionControl1);
            this.Controls.Add(this.groupBox1);
            this.Name = "NetworkCoverageCsvMappingPage";
            resources.ApplyResources(this, "$this");
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbSelectXYCoordinates;
        private System.Windows.Forms.RadioButton rbSelectBranchChainageCoordinates;
        private ObraZo.Controls.Swf.Csv.CsvDataSelectionControl csvDataSelectionControl1;
        private System.Windows.Forms.TextBox tbToleranceValue;
        private System.Windows.Forms.Label labelTolerance;
    }
}
