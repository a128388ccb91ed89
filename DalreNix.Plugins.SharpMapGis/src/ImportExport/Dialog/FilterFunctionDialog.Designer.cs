namespace DalreNix.Plugins.SharpMapGis.ImportExport.Dialog
{
    partial class FilterFunctionDialog
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label argumentOneLbl;
        private System.Windows.Forms.Label argumentTwoLbl;
        private System.Windows.Forms.Label componentsLbl;
        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.SplitContainer argumentSplitContainer;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel componentsPanel;
        private MultiSelectListBox argumentOneList;
        private MultiSelectListBox argumentTwoList;
        private MultiSelectListBox componentsList;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Timer validationTimer;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.argumentOneLbl = new System.Windows.Forms.Label();
            this.argumentTwoLbl = new System.Windows.Forms.Label();
            this.componentsLbl = new System.Windows.Forms.Label();
            this.okBtn = new System.Windows.Forms.Button();
            this.argumentSplitContainer = new System.Windows.Forms.SplitContainer();
            this.argumentOneList = new MultiSelectListBox();
            this.argumentTwoList = new MultiSelectListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.componentsPanel = new System.Windows.Forms.Panel();
            this.componentsList = new MultiSelectListBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.validationTimer = new System.Windows.Forms.Timer(this.components);
            this.argumentSplitContainer.Panel1.SuspendLayout();
            this.argumentSplitContainer.Panel2.SuspendLayout();
            this.argumentSplitContainer.SuspendLayout();
            this.panel1.SuspendLayout();
            this.componentsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // argumentOneLbl
            // 
            this.argumentOneLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.argumentOneLbl.Location = new System.Drawing.Point(0, 0);
            this.argumentOneLbl.Name = "argumentOneLbl";
            this.argumentOneLbl.Padding = new System.Windows.Forms.Padding(5);
            this.argumentOneLbl.Size = new System.Drawing.Size(222, 45);
            this.argumentOneLbl.TabIndex = 3;
            this.argumentOneLbl.Text = "Select {0} values to {Action}:";
            // 
            // argumentTwoLbl
            // 
            this.argumentTwoLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.argumentTwoLbl.Location = new System.Drawing.Point(0, 0);
            this.argumentTwoLbl.Name = "argumentTwoLbl";
            this.argumentTwoLbl.Padding = new System.Windows.Forms.Padding(5);
            this.argumentTwoLbl.Size = new System.Drawing.Size(220, 45);
            this.argumentTwoLbl.TabIndex = 3;
            this.argumentTwoLbl.Text = "Select {0} values to {Action}:";
            // 
            // componentsLbl
            // 
            this.componentsLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.componentsLbl.Location = new System.Drawing.Point(0, 0);
            this.componentsLbl.Name = "componentsLbl";
            this.componentsLbl.Padding = new System.Windows.Forms.Padding(5);
            this.componentsLbl.Size = new System.Drawing.Size(216, 45);
            this.componentsLbl.TabIndex = 3;
            this.componentsLbl.Text = "The following components will be included:";
            // 
            // okBtn
            // 
            this.okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okBtn.Location = new System.Drawing.Point(584, 380);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(89, 23);
            this.okBtn.TabIndex = 4;
            this.okBtn.Text = "{Action}";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.OkButtonClick);
            // 
            // argumentSplitContainer
            // 
            this.argumentSplitContainer.BackColor = System.Drawing.SystemColors.Control;
            this.argumentSplitContainer.Dock = System.Windows.Forms.DockStyle.Left;
            this.argumentSplitContainer.Location = new System.Drawing.Point(6, 6);
            this.argumentSplitContainer.Name = "argumentSplitContainer";
            // 
            // argumentSplitContainer.Panel1
            // 
            this.argumentSplitContainer.Panel1.Controls.Add(this.argumentOneList);
            this.argumentSplitContainer.Panel1.Controls.Add(this.argumentOneLbl);
            // 
            // argumentSplitContainer.Panel2
            // 
            this.argumentSplitContainer.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.argumentSplitContainer.Panel2.Controls.Add(this.argumentTwoList);
            this.argumentSplitContainer.Panel2.Controls.Add(this.argumentTwoLbl);
            this.argumentSplitContainer.Size = new System.Drawing.Size(446, 362);
            this.argumentSplitContainer.SplitterDistance = 222;
            this.argumentSplitContainer.TabIndex = 5;
            // 
            // argumentOneList
            // 
            this.argumentOneList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.argumentOneList.Location = new System.Drawing.Point(0, 45);
            this.argumentOneList.Name = "argumentOneList";
            this.argumentOneList.Size = new System.Drawing.Size(222, 317);
            this.argumentOneList.TabIndex = 4;
            // 
            // argumentTwoList
            // 
            this.argumentTwoList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.argumentTwoList.Location = new System.Drawing.Point(0, 45);
            this.argumentTwoList.Name = "argumentTwoList";
            this.argumentTwoList.Size = new System.Drawing.Size(220, 317);
            this.argumentTwoList.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.componentsPanel);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.argumentSplitContainer);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(6);
            this.panel1.Size = new System.Drawing.Size(680, 374);
            this.panel1.TabIndex = 4;
            // 
            // componentsPanel
            // 
            this.componentsPanel.Controls.Add(this.componentsList);
            this.componentsPanel.Controls.Add(this.componentsLbl);
            this.componentsPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.componentsPanel.Location = new System.Drawing.Point(457, 6);
            this.componentsPanel.Name = "componentsPanel";
            this.componentsPanel.Size = new System.Drawing.Size(216, 362);
            this.componentsPanel.TabIndex = 6;
            // 
            // componentsList
            // 
            this.componentsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.componentsList.Enabled = false;
            this.componentsList.Location = new System.Drawing.Point(0, 45);
            this.componentsList.Name = "componentsList";
            this.componentsList.Size = new System.Drawing.Size(216, 317);
            this.componentsList.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(452, 6);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(5, 362);
            this.panel2.TabIndex = 7;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // validationTimer
            // 
            this.validationTimer.Interval = 500;
            this.validationTimer.Tick += new System.EventHandler(this.Timer1Tick);
            // 
            // FilterFunctionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(680, 415);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.okBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FilterFunctionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Filter Coverage ..";
            this.argumentSplitContainer.Panel1.ResumeLayout(false);
            this.argumentSplitContainer.Panel2.ResumeLayout(false);
            this.argumentSplitContainer.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.componentsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
