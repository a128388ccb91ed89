namespace DalreNix.Plugins.WFDExplorer.Forms.CaseWizard
{
    partial class CaseCreationMetricPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaseCreationMetricPage));
            this.checkedListBoxMetrics = new System.Windows.Forms.CheckedListBox();
            this.labelMetrics = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // checkedListBoxMetrics
            // 
            resources.ApplyResources(this.checkedListBoxMetrics, "checkedListBoxMetrics");
            this.checkedListBoxMetrics.CheckOnClick = true;
            this.checkedListBoxMetrics.FormattingEnabled = true;
            this.checkedListBoxMetrics.Name = "checkedListBoxMetrics";
            this.checkedListBoxMetrics.SelectedValueChanged += new System.EventHandler(this.CheckedListBoxMetricsSelectedValueChanged);
            // 
            // labelMetrics
            // 
            resources.ApplyResources(this.labelMetrics, "labelMetrics");
            this.labelMetrics.Name = "labelMetrics";
            // 
            // CaseCreationMetricPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.labelMetrics);
            this.Controls.Add(this.checkedListBoxMetrics);
            this.Name = "CaseCreationMetricPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckedListBox checkedListBoxMetrics;
        private System.Windows.Forms.Label labelMetrics;
    }
}
