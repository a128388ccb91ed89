using System.Drawing;
using System.Windows.Forms;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Forms.Measures
{
    public partial class MeasureCollectionListView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private MeasureCollectionControl measureCollectionControl1;
        private MeasureTableControl measureTableControl1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem mergeToolStripMenuItem;
        private GroupBox groupBoxMeasureSelection;
        private GroupBox groupBoxMeasureCollections;
        private SplitContainer splitContainer1;
        private ToolStripMenuItem createCopyToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;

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
            this.components = new System.ComponentModel.Container();
            this.groupBoxMeasureSelection = new System.Windows.Forms.GroupBox();
            this.measureCollectionControl1 = new DalreNix.Plugins.WFDExplorer.Forms.Measures.MeasureCollectionControl();
            this.groupBoxMeasureCollections = new System.Windows.Forms.GroupBox();
            this.measureTableControl1 = new DalreNix.Plugins.WFDExplorer.Forms.Measures.MeasureTableControl();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.createCopyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mergeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBoxMeasureSelection.SuspendLayout();
            this.groupBoxMeasureCollections.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxMeasureSelection
            // 
            this.groupBoxMeasureSelection.Controls.Add(this.measureCollectionControl1);
            this.groupBoxMeasureSelection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMeasureSelection.Location = new System.Drawing.Point(0, 0);
            this.groupBoxMeasureSelection.Name = "groupBoxMeasureSelection";
            this.groupBoxMeasureSelection.Size = new System.Drawing.Size(815, 341);
            this.groupBoxMeasureSelection.TabIndex = 4;
            this.groupBoxMeasureSelection.TabStop = false;
            this.groupBoxMeasureSelection.Text = "Measure selection";
            // 
            // measureCollectionControl1
            // 
            this.measureCollectionControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.measureCollectionControl1.Location = new System.Drawing.Point(3, 16);
            this.measureCollectionControl1.Name = "measureCollectionControl1";
            this.measureCollectionControl1.Size = new System.Drawing.Size(809, 322);
            this.measureCollectionControl1.TabIndex = 1;
            // 
            // groupBoxMeasureCollections
            // 
            this.groupBoxMeasureCollections.Controls.Add(this.measureTableControl1);
            this.groupBoxMeasureCollections.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMeasureCollections.Location = new System.Drawing.Point(0, 0);
            this.groupBoxMeasureCollections.Name = "groupBoxMeasureCollections";
            this.groupBoxMeasureCollections.Size = new System.Drawing.Size(815, 241);
            this.groupBoxMeasureCollections.TabIndex = 4;
            this.groupBoxMeasureCollections.TabStop = false;
            this.groupBoxMeasureCollections.Text = "Measure collections";
            // 
            // measureTableControl1
            // 
            this.measureTableControl1.AddCollectionsOnly = true;
            this.measureTableControl1.AllowDelete = true;
            this.measureTableControl1.AllowDrop = true;
            this.measureTableControl1.AllowNew = true;
            this.measureTableControl1.Definitions = null;
            this.measureTableControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.measureTableControl1.Location = new System.Drawing.Point(3, 16);
            this.measureTableControl1.Name = "measureTableControl1";
            this.measureTableControl1.ReadOnly = false;
            this.measureTableControl1.Size = new System.Drawing.Size(809, 222);
            this.measureTableControl1.SupportDrag = false;
            this.measureTableControl1.SupportDrop = false;
            this.measureTableControl1.TabIndex = 2;
            this.measureTableControl1.FocusedRowChanged += new System.EventHandler(this.MeasureTableControl1FocusedRowChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.createCopyToolStripMenuItem,
            this.mergeToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(237, 76);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(233, 6);
            // 
            // createCopyToolStripMenuItem
            // 
            this.createCopyToolStripMenuItem.Image = global::DalreNix.Plugins.WFDExplorer.Properties.Resources.wrench__arrow;
            this.createCopyToolStripMenuItem.Name = "createCopyToolStripMenuItem";
            this.createCopyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.C)));
            this.createCopyToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.createCopyToolStripMenuItem.Text = "Duplicate measure collection";
            this.createCopyToolStripMenuItem.Click += new System.EventHandler(this.CreateCopyToolStripMenuItemClick);
            // 
            // mergeToolStripMenuItem
            // 
            this.mergeToolStripMenuItem.Image = global::DalreNix.Plugins.WFDExplorer.Properties.Resources.arrow_join;
            this.mergeToolStripMenuItem.Name = "mergeToolStripMenuItem";
            this.mergeToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.M)));
            this.mergeToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.mergeToolStripMenuItem.Text = "Merge collections";
            this.mergeToolStripMenuItem.Click += new System.EventHandler(this.MergeToolStripMenuItemClick);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(5, 5);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxMeasureCollections);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBoxMeasureSelection);
            this.splitContainer1.Size = new System.Drawing.Size(815, 586);
            this.splitContainer1.SplitterDistance = 241;
            this.splitContainer1.TabIndex = 4;
            // 
            // MeasureCollectionListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "MeasureCollectionListView";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(825, 596);
            this.groupBoxMeasureSelection.ResumeLayout(false);
            this.groupBoxMeasureCollections.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
