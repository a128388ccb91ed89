namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    partial class EmissionsOnPlotMeasureDefinitionControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmissionsOnPlotMeasureDefinitionControl));
            this.selectedAreaDivisionLabel = new System.Windows.Forms.Label();
            this.selectedSubSetLabel = new System.Windows.Forms.Label();
            this.selectedAreaDivisionComboBox = new System.Windows.Forms.ComboBox();
            this.selectedSubSetComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // selectedAreaDivisionLabel
            // 
            resources.ApplyResources(this.selectedAreaDivisionLabel, "selectedAreaDivisionLabel");
            this.selectedAreaDivisionLabel.Name = "selectedAreaDivisionLabel";
            // 
            // selectedSubSetLabel
            // 
            resources.ApplyResources(this.selectedSubSetLabel, "selectedSubSetLabel");
            this.selectedSubSetLabel.Name = "selectedSubSetLabel";
            // 
            // selectedAreaDivisionComboBox
            // 
            this.selectedAreaDivisionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.selectedAreaDivisionComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.selectedAreaDivisionComboBox, "selectedAreaDivisionComboBox");
            this.selectedAreaDivisionComboBox.Name = "selectedAreaDivisionComboBox";
            this.selectedAreaDivisionComboBox.SelectedIndexChanged += new System.EventHandler(this.SelectedAreaDivisionComboBoxSelectedIndexChanged);
            // 
            // selectedSubSetComboBox
            // 
            this.selectedSubSetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.selectedSubSetComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.selectedSubSetComboBox, "selectedSubSetComboBox");
            this.selectedSubSetComboBox.Name = "selectedSubSetComboBox";
            this.selectedSubSetComboBox.SelectedIndexChanged += new System.EventHandler(this.SelectedSubSetComboBoxSelectedIndexChanged);
            // 
            // EmissionsOnPlotMeasureDefinitionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.selectedSubSetComboBox);
            this.Controls.Add(this.selectedAreaDivisionComboBox);
            this.Controls.Add(this.selectedSubSetLabel);
            this.Controls.Add(this.selectedAreaDivisionLabel);
            this.Name = "EmissionsOnPlotMeasureDefinitionControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label selectedAreaDivisionLabel;
        private System.Windows.Forms.Label selectedSubSetLabel;
        private System.Windows.Forms.ComboBox selectedAreaDivisionComboBox;
        private System.Windows.Forms.ComboBox selectedSubSetComboBox;
    }
}
