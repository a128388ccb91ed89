using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls.Swf.Table;
namespace DalreNix.Plugins.WFDExplorer.Forms
{
    partial class EcotopeDataControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.BindingSource bindingSourceEcotopeDataDefinitions;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPagePhytobenthos;
        private System.Windows.Forms.TabPage tabPageMacrophytes;
        private System.Windows.Forms.TabPage tabPageBenthicInvertebrates;
        private System.Windows.Forms.TabPage tabPageFish;
        private System.Windows.Forms.TabPage tabPageAbundance;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private EcotopeDataDefinitionDataControl ecotopeDataControlFish;
        private EcotopeDataDefinitionDataControl ecotopeDataControlPhytobenthos;
        private EcotopeDataDefinitionDataControl ecotopeDataControlMacrophytes;
        private EcotopeDataDefinitionDataControl ecotopeDataControlBenthicInvertebrates;
        private EcotopeDataDefinitionDataControl ecotopeDataControlAbundance;
        private EcotopeAreaDefinitionControl ecotopeAreaDefinitionControl;
        private TabPage tabPageArea;
        private TableView ecotopesTableView;
        private SplitContainer splitContainer2;
        private PhytoPlanktonControl phytoPlanktonControl1;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ecotopesTableView = new ObraZo.Controls.Swf.Table.TableView();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageArea = new System.Windows.Forms.TabPage();
            this.ecotopeAreaDefinitionControl = new DalreNix.Plugins.WFDExplorer.Forms.EcotopeAreaDefinitionControl();
            this.tabPageFish = new System.Windows.Forms.TabPage();
            this.ecotopeDataControlFish = new DalreNix.Plugins.WFDExplorer.Forms.EcotopeDataDefinitionDataControl();
            this.tabPageAbundance = new System.Windows.Forms.TabPage();
            this.ecotopeDataControlAbundance = new DalreNix.Plugins.WFDExplorer.Forms.EcotopeDataDefinitionDataControl();
            this.tabPageMacrophytes = new System.Windows.Forms.TabPage();
            this.ecotopeDataControlMacrophytes = new DalreNix.Plugins.WFDExplorer.Forms.EcotopeDataDefinitionDataControl();
            this.tabPagePhytobenthos = new System.Windows.Forms.TabPage();
            this.ecotopeDataControlPhytobenthos = new DalreNix.Plugins.WFDExplorer.Forms.EcotopeDataDefinitionDataControl();
            this.tabPageBenthicInvertebrates = new System.Windows.Forms.TabPage();
            this.ecotopeDataControlBenthicInvertebrates = new DalreNix.Plugins.WFDExplorer.Forms.EcotopeDataDefinitionDataControl();
            this.bindingSourceEcotopeDataDefinitions = new System.Windows.Forms.BindingSource(this.components);
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.phytoPlanktonControl1 = new DalreNix.Plugins.WFDExplorer.Forms.PhytoPlanktonControl();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ecotopesTableView)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPageArea.SuspendLayout();
            this.tabPageFish.SuspendLayout();
            this.tabPageAbundance.SuspendLayout();
            this.tabPageMacrophytes.SuspendLayout();
            this.tabPagePhytobenthos.SuspendLayout();
            this.tabPageBenthicInvertebrates.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceEcotopeDataDefinitions)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.ecotopesTableView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer1.Size = new System.Drawing.Size(690, 451);
            this.splitContainer1.SplitterDistance = 230;
            this.splitContainer1.TabIndex = 2;
            // 
            // ecotopesTableView
            // 
            this.ecotopesTableView.AllowAddNewRow = false;
            this.ecotopesTableView.AllowColumnSorting = true;
            this.ecotopesTableView.AllowDeleteRow = false;
            this.ecotopesTableView.AutoGenerateColumns = false;
            this.ecotopesTableView.AutoScroll = true;
            this.ecotopesTableView.AutoScrollMinSize = new System.Drawing.Size(150, 0);
            this.ecotopesTableView.ColumnAutoWidth = true;
            this.ecotopesTableView.DisplayCellFilter = null;
            this.ecotopesTableView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ecotopesTableView.HeaderHeigth = -1;
            this.ecotopesTableView.InputValidator = null;
            this.ecotopesTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.ecotopesTableView.InvalidCellFilter = null;
            this.ecotopesTableView.Location = new System.Drawing.Point(0, 0);
            this.ecotopesTableView.MultipleCellEdit = false;
            this.ecotopesTableView.MultiSelect = false;
            this.ecotopesTableView.Name = "ecotopesTableView";
            this.ecotopesTableView.ReadOnly = true;
            this.ecotopesTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.ecotopesTableView.ReadOnlyCellFilter = null;
            this.ecotopesTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.ecotopesTableView.RowHeight = -1;
            this.ecotopesTableView.RowSelect = false;
            this.ecotopesTableView.RowValidator = null;
            this.ecotopesTableView.EditButtons = false;
            this.ecotopesTableView.ShowRowNumbers = false;
            this.ecotopesTableView.Size = new System.Drawing.Size(230, 451);
            this.ecotopesTableView.TabIndex = 1;
            this.ecotopesTableView.UseCenteredHeaderText = false;
            this.ecotopesTableView.FocusedRowChanged += new System.EventHandler(this.EcotopesTableViewFocusedRowChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageArea);
            this.tabControl1.Controls.Add(this.tabPageFish);
            this.tabControl1.Controls.Add(this.tabPageAbundance);
            this.tabControl1.Controls.Add(this.tabPageMacrophytes);
            this.tabControl1.Controls.Add(this.tabPagePhytobenthos);
            this.tabControl1.Controls.Add(this.tabPageBenthicInvertebrates);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(456, 451);
            this.tabControl1.TabIndex = 1;
            // 
            // tabPageArea
            // 
            this.tabPageArea.Controls.Add(this.ecotopeAreaDefinitionControl);
            this.tabPageArea.Location = new System.Drawing.Point(4, 22);
            this.tabPageArea.Name = "tabPageArea";
            this.tabPageArea.Size = new System.Drawing.Size(448, 425);
            this.tabPageArea.TabIndex = 5;
            this.tabPageArea.Text = "Areas";
            this.tabPageArea.UseVisualStyleBackColor = true;
            // 
            // ecotopeAreaDefinitionControl
            // 
            this.ecotopeAreaDefinitionControl.AutoSize = true;
            this.ecotopeAreaDefinitionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ecotopeAreaDefinitionControl.EcotopeAreaDefinitions = null;
            this.ecotopeAreaDefinitionControl.Location = new System.Drawing.Point(0, 0);
            this.ecotopeAreaDefinitionControl.Name = "ecotopeAreaDefinitionControl";
            this.ecotopeAreaDefinitionControl.Size = new System.Drawing.Size(448, 425);
            this.ecotopeAreaDefinitionControl.TabIndex = 0;
            // 
            // tabPageFish
            // 
            this.tabPageFish.Controls.Add(this.ecotopeDataControlFish);
            this.tabPageFish.Location = new System.Drawing.Point(4, 22);
            this.tabPageFish.Name = "tabPageFish";
            this.tabPageFish.Size = new System.Drawing.Size(448, 425);
            this.tabPageFish.TabIndex = 3;
            this.tabPageFish.Text = "Fish";
            this.tabPageFish.UseVisualStyleBackColor = true;
            // 
            // ecotopeDataControlFish
            // 
            this.ecotopeDataControlFish.AutoSize = true;
            this.ecotopeDataControlFish.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ecotopeDataControlFish.EcotopeDataDefinitionData = null;
            this.ecotopeDataControlFish.Location = new System.Drawing.Point(0, 0);
            this.ecotopeDataControlFish.Name = "ecotopeDataControlFish";
            this.ecotopeDataControlFish.Size = new System.Drawing.Size(448, 425);
            this.ecotopeDataControlFish.TabIndex = 0;
            // 
            // tabPageAbundance
            // 
            this.tabPageAbundance.Controls.Add(this.ecotopeDataControlAbundance);
            this.tabPageAbundance.Location = new System.Drawing.Point(4, 22);
            this.tabPageAbundance.Name = "tabPageAbundance";
            this.tabPageAbundance.Size = new System.Drawing.Size(448, 425);
            this.tabPageAbundance.TabIndex = 4;
            this.tabPageAbundance.Text = "Abundance";
            this.tabPageAbundance.UseVisualStyleBackColor = true;
            // 
            // ecotopeDataControlAbundance
            // 
            this.ecotopeDataControlAbundance.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ecotopeDataControlAbundance.EcotopeDataDefinitionData = null;
            this.ecotopeDataControlAbundance.Location = new System.Drawing.Point(0, 0);
            this.ecotopeDataControlAbundance.Name = "ecotopeDataControlAbundance";
            this.ecotopeDataControlAbundance.Size = new System.Drawing.Size(448, 425);
            this.ecotopeDataControlAbundance.TabIndex = 0;
            // 
            // tabPageMacrophytes
            // 
            this.tabPageMacrophytes.Controls.Add(this.ecotopeDataControlMacrophytes);
            this.tabPageMacrophytes.Location = new System.Drawing.Point(4, 22);
            this.tabPageMacrophytes.Name = "tabPageMacrophytes";
            this.tabPageMacrophytes.Size = new System.Drawing.Size(448, 425);
            this.tabPageMacrophytes.TabIndex = 1;
            this.tabPageMacrophytes.Text = "Macrophytes";
            this.tabPageMacrophytes.UseVisualStyleBackColor = true;
            // 
            // ecotopeDataControlMacrophytes
            // 
            this.ecotopeDataControlMacrophytes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ecotopeDataControlMacrophytes.EcotopeDataDefinitionData = null;
            this.ecotopeDataControlMacrophytes.Location = new System.Drawing.Point(0, 0);
            this.ecotopeDataControlMacrophytes.Name = "ecotopeDataControlMacrophytes";
            this.ecotopeDataControlMacrophytes.Size = new System.Drawing.Size(448, 425);
            this.ecotopeDataControlMacrophytes.TabIndex = 0;
            // 
            // tabPagePhytobenthos
            // 
            this.tabPagePhytobenthos.Controls.Add(this.ecotopeDataControlPhytobenthos);
            this.tabPagePhytobenthos.Location = new System.Drawing.Point(4, 22);
            this.tabPagePhytobenthos.Name = "tabPagePhytobenthos";
            this.tabPagePhytobenthos.Size = new System.Drawing.Size(448, 425);
            this.tabPagePhytobenthos.TabIndex = 0;
            this.tabPagePhytobenthos.Text = "Phytobenthos";
            this.tabPagePhytobenthos.UseVisualStyleBackColor = true;
            // 
            // ecotopeDataControlPhytobenthos
            // 
            this.ecotopeDataControlPhytobenthos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ecotopeDataControlPhytobenthos.EcotopeDataDefinitionData = null;
            this.ecotopeDataControlPhytobenthos.Location = new System.Drawing.Point(0, 0);
            this.ecotopeDataControlPhytobenthos.Name = "ecotopeDataControlPhytobenthos";
            this.ecotopeDataControlPhytobenthos.Size = new System.Drawing.Size(448, 425);
            this.ecotopeDataControlPhytobenthos.TabIndex = 0;
            // 
            // tabPageBenthicInvertebrates
            // 
            this.tabPageBenthicInvertebrates.Controls.Add(this.ecotopeDataControlBenthicInvertebrates);
            this.tabPageBenthicInvertebrates.Location = new System.Drawing.Point(4, 22);
            this.tabPageBenthicInvertebrates.Name = "tabPageBenthicInvertebrates";
            this.tabPageBenthicInvertebrates.Size = new System.Drawing.Size(448, 425);
            this.tabPageBenthicInvertebrates.TabIndex = 2;
            this.tabPageBenthicInvertebrates.Text = "Benthic Invertebrates";
            this.tabPageBenthicInvertebrates.UseVisualStyleBackColor = true;
            // 
            // ecotopeDataControlBenthicInvertebrates
            // 
            this.ecotopeDataControlBenthicInvertebrates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ecotopeDataControlBenthicInvertebrates.EcotopeDataDefinitionData = null;
            this.ecotopeDataControlBenthicInvertebrates.Location = new System.Drawing.Point(0, 0);
            this.ecotopeDataControlBenthicInvertebrates.Name = "ecotopeDataControlBenthicInvertebrates";
            this.ecotopeDataControlBenthicInvertebrates.Size = new System.Drawing.Size(448, 425);
            this.ecotopeDataControlBenthicInvertebrates.TabIndex = 0;
            // 
            // bindingSourceEcotopeDataDefinitions
            // 
            this.bindingSourceEcotopeDataDefinitions.AllowNew = false;
            this.bindingSourceEcotopeDataDefinitions.DataSource = typeof(DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes.EcotopeDataDefinition);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.phytoPlanktonControl1);
            this.splitContainer2.Panel2Collapsed = true;
            this.splitContainer2.Size = new System.Drawing.Size(690, 451);
            this.splitContainer2.SplitterDistance = 225;
            this.splitContainer2.TabIndex = 3;
            // 
            // phytoPlanktonControl1
            // 
            this.phytoPlanktonControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.phytoPlanktonControl1.EcotopeData = null;
            this.phytoPlanktonControl1.Location = new System.Drawing.Point(0, 0);
            this.phytoPlanktonControl1.MinimumSize = new System.Drawing.Size(180, 131);
            this.phytoPlanktonControl1.Name = "phytoPlanktonControl1";
            this.phytoPlanktonControl1.Size = new System.Drawing.Size(180, 131);
            this.phytoPlanktonControl1.TabIndex = 0;
            // 
            // EcotopeDataControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer2);
            this.Name = "EcotopeDataControl";
            this.Size = new System.Drawing.Size(690, 451);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ecotopesTableView)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPageArea.ResumeLayout(false);
            this.tabPageArea.PerformLayout();
            this.tabPageFish.ResumeLayout(false);
            this.tabPageFish.PerformLayout();
            this.tabPageAbundance.ResumeLayout(false);
            this.tabPageMacrophytes.ResumeLayout(false);
            this.tabPagePhytobenthos.ResumeLayout(false);
            this.tabPageBenthicInvertebrates.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceEcotopeDataDefinitions)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
