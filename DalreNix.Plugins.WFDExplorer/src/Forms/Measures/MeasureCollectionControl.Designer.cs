using System.Drawing;
using System.Windows.Forms;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    public partial class MeasureCollectionControl
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private MeasureTableControl measureTableControlSelection;
        private MeasureTableControl measureTableControlTotal;
        private Label label1;
        private Label label2;
        private Button buttonAddToSelected;
        private Button buttonRemoveFromSelected;
        private SplitContainer splitContainer1;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonAddToSelected = new System.Windows.Forms.Button();
            this.buttonRemoveFromSelected = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.measureTableControlSelection = new DalreNix.Plugins.WFDExplorer.Forms.Measures.MeasureTableControl();
            this.measureTableControlTotal = new DalreNix.Plugins.WFDExplorer.Forms.Measures.MeasureTableControl();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonAddToSelected
            // 
            this.buttonAddToSelected.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonAddToSelected.Image = global::DalreNix.Plugins.WFDExplorer.Properties.Resources.plus;
            this.buttonAddToSelected.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonAddToSelected.Location = new System.Drawing.Point(0, 412);
            this.buttonAddToSelected.Name = "buttonAddToSelected";
            this.buttonAddToSelected.Size = new System.Drawing.Size(400, 23);
            this.buttonAddToSelected.TabIndex = 5;
            this.buttonAddToSelected.Text = "Add to Selected";
            this.buttonAddToSelected.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.buttonAddToSelected.UseVisualStyleBackColor = true;
            this.buttonAddToSelected.Click += new System.EventHandler(this.ButtonAddToSelectedClick);
            // 
            // buttonRemoveFromSelected
            // 
            this.buttonRemoveFromSelected.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonRemoveFromSelected.Image = global::DalreNix.Plugins.WFDExplorer.Properties.Resources.minus;
            this.buttonRemoveFromSelected.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonRemoveFromSelected.Location = new System.Drawing.Point(0, 412);
            this.buttonRemoveFromSelected.Name = "buttonRemoveFromSelected";
            this.buttonRemoveFromSelected.Size = new System.Drawing.Size(430, 23);
            this.buttonRemoveFromSelected.TabIndex = 6;
            this.buttonRemoveFromSelected.Text = "Remove from Selected";
            this.buttonRemoveFromSelected.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.buttonRemoveFromSelected.UseVisualStyleBackColor = true;
            this.buttonRemoveFromSelected.Click += new System.EventHandler(this.ButtonRemoveFromSelectedClick);
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(430, 23);
            this.label2.TabIndex = 4;
            this.label2.Text = "Selected measures";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(400, 23);
            this.label1.TabIndex = 4;
            this.label1.Text = "All measures";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // measureTableControlSelection
            // 
            this.measureTableControlSelection.AddCollectionsOnly = false;
            this.measureTableControlSelection.AllowDelete = true;
            this.measureTableControlSelection.AllowDrop = true;
            this.measureTableControlSelection.AllowNew = false;
            this.measureTableControlSelection.Definitions = null;
            this.measureTableControlSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.measureTableControlSelection.Location = new System.Drawing.Point(0, 23);
            this.measureTableControlSelection.Name = "measureTableControlSelection";
            this.measureTableControlSelection.ReadOnly = true;
            this.measureTableControlSelection.Size = new System.Drawing.Size(430, 389);
            this.measureTableControlSelection.SupportDrag = false;
            this.measureTableControlSelection.SupportDrop = true;
            this.measureTableControlSelection.TabIndex = 1;
            this.measureTableControlSelection.MouseEnter += new System.EventHandler(this.MeasureTableControlSelectionMouseEnter);
            // 
            // measureTableControlTotal
            // 
            this.measureTableControlTotal.AddCollectionsOnly = false;
            this.measureTableControlTotal.AllowDelete = false;
            this.measureTableControlTotal.AllowDrop = true;
            this.measureTableControlTotal.AllowNew = false;
            this.measureTableControlTotal.Definitions = null;
            this.measureTableControlTotal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.measureTableControlTotal.Location = new System.Drawing.Point(0, 23);
            this.measureTableControlTotal.Name = "measureTableControlTotal";
            this.measureTableControlTotal.ReadOnly = true;
            this.measureTableControlTotal.Size = new System.Drawing.Size(400, 389);
            this.measureTableControlTotal.SupportDrag = true;
            this.measureTableControlTotal.SupportDrop = false;
            this.measureTableControlTotal.TabIndex = 0;
            this.measureTableControlTotal.MouseEnter += new System.EventHandler(this.MeasureTableControlTotalMouseEnter);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.measureTableControlTotal);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.buttonAddToSelected);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.measureTableControlSelection);
            this.splitContainer1.Panel2.Controls.Add(this.label2);
            this.splitContainer1.Panel2.Controls.Add(this.buttonRemoveFromSelected);
            this.splitContainer1.Size = new System.Drawing.Size(834, 435);
            this.splitContainer1.SplitterDistance = 400;
            this.splitContainer1.TabIndex = 2;
            // 
            // MeasureCollectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "MeasureCollectionControl";
            this.Size = new System.Drawing.Size(834, 435);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
