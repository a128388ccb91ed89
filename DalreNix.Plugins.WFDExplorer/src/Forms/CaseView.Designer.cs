namespace DalreNix.Plugins.WFDExplorer.Forms
{
    partial class CaseView
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaseView));
            this.LabelName = new System.Windows.Forms.Label();
            this.LabelPeriods = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.textBoxType = new System.Windows.Forms.TextBox();
            this.textBoxPeriods = new System.Windows.Forms.TextBox();
            this.labelType = new System.Windows.Forms.Label();
            this.textBoxSubstances = new System.Windows.Forms.TextBox();
            this.labelSubstances = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.measureTableControl1 = new DalreNix.Plugins.WFDExplorer.Forms.Measures.MeasureTableControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelAnnualCostsKeYear = new System.Windows.Forms.Label();
            this.labelLandCostsKe = new System.Windows.Forms.Label();
            this.labelInvestmentCostsKe = new System.Windows.Forms.Label();
            this.labelAnnualCosts = new System.Windows.Forms.Label();
            this.labelLandCosts = new System.Windows.Forms.Label();
            this.textBoxAnnualCosts = new System.Windows.Forms.TextBox();
            this.textBoxLandCosts = new System.Windows.Forms.TextBox();
            this.textBoxInvestmentCosts = new System.Windows.Forms.TextBox();
            this.labelInvestmentCosts = new System.Windows.Forms.Label();
            this.textBoxYear = new System.Windows.Forms.TextBox();
            this.labelYear = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // LabelName
            // 
            resources.ApplyResources(this.LabelName, "LabelName");
            this.LabelName.Name = "LabelName";
            // 
            // LabelPeriods
            // 
            resources.ApplyResources(this.LabelPeriods, "LabelPeriods");
            this.LabelPeriods.Name = "LabelPeriods";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            // 
            // textBoxType
            // 
            resources.ApplyResources(this.textBoxType, "textBoxType");
            this.textBoxType.Name = "textBoxType";
            this.textBoxType.ReadOnly = true;
            // 
            // textBoxPeriods
            // 
            resources.ApplyResources(this.textBoxPeriods, "textBoxPeriods");
            this.textBoxPeriods.Name = "textBoxPeriods";
            this.textBoxPeriods.ReadOnly = true;
            // 
            // labelType
            // 
            resources.ApplyResources(this.labelType, "labelType");
            this.labelType.Name = "labelType";
            // 
            // textBoxSubstances
            // 
            resources.ApplyResources(this.textBoxSubstances, "textBoxSubstances");
            this.textBoxSubstances.Name = "textBoxSubstances";
            this.textBoxSubstances.ReadOnly = true;
            // 
            // labelSubstances
            // 
            resources.ApplyResources(this.labelSubstances, "labelSubstances");
            this.labelSubstances.Name = "labelSubstances";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.measureTableControl1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // measureTableControl1
            // 
            this.measureTableControl1.AddCollectionsOnly = true;
            this.measureTableControl1.AllowDelete = false;
            this.measureTableControl1.AllowDrop = true;
            this.measureTableControl1.AllowNew = false;
            this.measureTableControl1.Definitions = null;
            resources.ApplyResources(this.measureTableControl1, "measureTableControl1");
            this.measureTableControl1.Name = "measureTableControl1";
            this.measureTableControl1.ReadOnly = true;
            this.measureTableControl1.SupportDrag = false;
            this.measureTableControl1.SupportDrop = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.labelAnnualCostsKeYear);
            this.groupBox2.Controls.Add(this.labelLandCostsKe);
            this.groupBox2.Controls.Add(this.labelInvestmentCostsKe);
            this.groupBox2.Controls.Add(this.labelAnnualCosts);
            this.groupBox2.Controls.Add(this.labelLandCosts);
            this.groupBox2.Controls.Add(this.textBoxAnnualCosts);
            this.groupBox2.Controls.Add(this.textBoxLandCosts);
            this.groupBox2.Controls.Add(this.textBoxInvestmentCosts);
            this.groupBox2.Controls.Add(this.labelInvestmentCosts);
            this.groupBox2.Controls.Add(this.LabelName);
            this.groupBox2.Controls.Add(this.LabelPeriods);
            this.groupBox2.Controls.Add(this.textBoxYear);
            this.groupBox2.Controls.Add(this.textBoxSubstances);
            this.groupBox2.Controls.Add(this.labelYear);
            this.groupBox2.Controls.Add(this.textBoxName);
            this.groupBox2.Controls.Add(this.labelSubstances);
            this.groupBox2.Controls.Add(this.textBoxType);
            this.groupBox2.Controls.Add(this.textBoxPeriods);
            this.groupBox2.Controls.Add(this.labelType);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // labelAnnualCostsKeYear
            // 
            resources.ApplyResources(this.labelAnnualCostsKeYear, "labelAnnualCostsKeYear");
            this.labelAnnualCostsKeYear.Name = "labelAnnualCostsKeYear";
            // 
            // labelLandCostsKe
            // 
            resources.ApplyResources(this.labelLandCostsKe, "labelLandCostsKe");
            this.labelLandCostsKe.Name = "labelLandCostsKe";
            // 
            // labelInvestmentCostsKe
            // 
            resources.ApplyResources(this.labelInvestmentCostsKe, "labelInvestmentCostsKe");
            this.labelInvestmentCostsKe.Name = "labelInvestmentCostsKe";
            // 
            // labelAnnualCosts
            // 
            resources.ApplyResources(this.labelAnnualCosts, "labelAnnualCosts");
            this.labelAnnualCosts.Name = "labelAnnualCosts";
            // 
            // labelLandCosts
            // 
            resources.ApplyResources(this.labelLandCosts, "labelLandCosts");
            this.labelLandCosts.Name = "labelLandCosts";
            // 
            // textBoxAnnualCosts
            // 
            resources.ApplyResources(this.textBoxAnnualCosts, "textBoxAnnualCosts");
            this.textBoxAnnualCosts.Name = "textBoxAnnualCosts";
            this.textBoxAnnualCosts.ReadOnly = true;
            // 
            // textBoxLandCosts
            // 
            resources.ApplyResources(this.textBoxLandCosts, "textBoxLandCosts");
            this.textBoxLandCosts.Name = "textBoxLandCosts";
            this.textBoxLandCosts.ReadOnly = true;
            // 
            // textBoxInvestmentCosts
            // 
            resources.ApplyResources(this.textBoxInvestmentCosts, "textBoxInvestmentCosts");
            this.textBoxInvestmentCosts.Name = "textBoxInvestmentCosts";
            this.textBoxInvestmentCosts.ReadOnly = true;
            // 
            // labelInvestmentCosts
            // 
            resources.ApplyResources(this.labelInvestmentCosts, "labelInvestmentCosts");
            this.labelInvestmentCosts.Name = "labelInvestmentCosts";
            // 
            // textBoxYear
            // 
            resources.ApplyResources(this.textBoxYear, "textBoxYear");
            this.textBoxYear.Name = "textBoxYear";
            this.textBoxYear.ReadOnly = true;
            // 
            // labelYear
            // 
            resources.ApplyResources(this.labelYear, "labelYear");
            this.labelYear.Name = "labelYear";
            // 
            // CaseView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Name = "CaseView";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label LabelName;
        private System.Windows.Forms.Label LabelPeriods;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.TextBox textBoxType;
        private System.Windows.Forms.TextBox textBoxPeriods;
        private System.Windows.Forms.Label labelType;
        private System.Windows.Forms.TextBox textBoxSubstances;
        private System.Windows.Forms.Label labelSubstances;
        private DalreNix.Plugins.WFDExplorer.Forms.Measures.MeasureTableControl measureTableControl1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox textBoxYear;
        private System.Windows.Forms.Label labelYear;
        private System.Windows.Forms.TextBox textBoxInvestmentCosts;
        private System.Windows.Forms.Label labelInvestmentCosts;
        private System.Windows.Forms.TextBox textBoxAnnualCosts;
        private System.Windows.Forms.TextBox textBoxLandCosts;
        private System.Windows.Forms.Label labelLandCosts;
        private System.Windows.Forms.Label labelAnnualCosts;
        private System.Windows.Forms.Label labelAnnualCostsKeYear;
        private System.Windows.Forms.Label labelLandCostsKe;
        private System.Windows.Forms.Label labelInvestmentCostsKe;
    }
}
