namespace DalreNix.Plugins.WFDExplorer.Forms.CaseWizard
{
    partial class CaseCreationMeasurePage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaseCreationMeasurePage));
            this.checkedListBoxMeasures = new System.Windows.Forms.CheckedListBox();
            this.labelMeasures = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // checkedListBoxMeasures
            // 
            resources.ApplyResources(this.checkedListBoxMeasures, "checkedListBoxMeasures");
            this.checkedListBoxMeasures.CheckOnClick = true;
            this.checkedListBoxMeasures.FormattingEnabled = true;
            this.checkedListBoxMeasures.Name = "checkedListBoxMeasures";
            this.checkedListBoxMeasures.SelectedValueChanged += new System.EventHandler(this.CheckedListBoxMeasuresSelectedValueChanged);
            // 
            // labelMeasures
            // 
            resources.ApplyResources(this.labelMeasures, "labelMeasures");
            this.labelMeasures.Name = "labelMeasures";
            // 
            // CaseCreationMeasurePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.labelMeasures);
            this.Controls.Add(this.checkedListBoxMeasures);
            this.Name = "CaseCreationMeasurePage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckedListBox checkedListBoxMeasures;
        private System.Windows.Forms.Label labelMeasures;
    }
}
