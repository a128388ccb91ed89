using System.ComponentModel;
using System.Windows.Forms;

namespace DalreNix.Plugins.CommonTools.Gui.Forms
{
    partial class SelectProjectFileWizardPage : System.Windows.Forms.UserControl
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectProjectFileWizardPage));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonKeepLink = new System.Windows.Forms.RadioButton();
            this.radioButtonCopyLinkedIntoProject = new System.Windows.Forms.RadioButton();
            this.radioButtonCopy = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonSelectFile = new System.Windows.Forms.Button();
            this.textBoxPath = new System.Windows.Forms.TextBox();
            this.clearModelOutputCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.radioButtonKeepLink);
            this.groupBox1.Controls.Add(this.radioButtonCopyLinkedIntoProject);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // radioButtonKeepLink
            // 
            resources.ApplyResources(this.radioButtonKeepLink, "radioButtonKeepLink");
            this.radioButtonKeepLink.Name = "radioButtonKeepLink";
            this.radioButtonKeepLink.TabStop = true;
            this.radioButtonKeepLink.UseVisualStyleBackColor = true;
            this.radioButtonKeepLink.CheckedChanged += new System.EventHandler(this.RadioButtonKeepLinkCheckedChanged);
            // 
            // radioButtonCopyLinkedIntoProject
            // 
            resources.ApplyResources(this.radioButtonCopyLinkedIntoProject, "radioButtonCopyLinkedIntoProject");
            this.radioButtonCopyLinkedIntoProject.Name = "radioButtonCopyLinkedIntoProject";
            this.radioButtonCopyLinkedIntoProject.TabStop = true;
            this.radioButtonCopyLinkedIntoProject.UseVisualStyleBackColor = true;
            this.radioButtonCopyLinkedIntoProject.CheckedChanged += new System.EventHandler(this.RadioButtonCopyLinkedIntoProjectCheckedChanged);
            // 
            // radioButtonCopy
            // 
            resources.ApplyResources(this.radioButtonCopy, "radioButtonCopy");
            this.radioButtonCopy.Name = "radioButtonCopy";
            this.radioButtonCopy.TabStop = true;
            this.radioButtonCopy.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonSelectFile
            // 
            resources.ApplyResources(this.buttonSelectFile, "buttonSelectFile");
            this.buttonSelectFile.Name = "buttonSelectFile";
            this.buttonSelectFile.UseVisualStyleBackColor = true;
            this.buttonSelectFile.Click += new System.EventHandler(this.ButtonSelectFileClick);
            // 
            // textBoxPath
            // 
            resources.ApplyResources(this.textBoxPath, "textBoxPath");
            this.textBoxPath.Name = "textBoxPath";
            this.textBoxPath.ReadOnly = true;
            // 
            // clearModelOutputCheckBox
            // 
            resources.ApplyResources(this.clearModelOutputCheckBox, "clearModelOutputCheckBox");
            this.clearModelOutputCheckBox.Name = "clearModelOutputCheckBox";
            this.clearModelOutputCheckBox.UseVisualStyleBackColor = true;
            // 
            // SelectProjectFileWizardPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.clearModelOutputCheckBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.radioButtonCopy);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonSelectFile);
            this.Controls.Add(this.textBoxPath);
            this.Name = "SelectProjectFileWizardPage";
            this.Load += new System.EventHandler(this.WizardsStep1SelectProjectFile_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonKeepLink;
        private System.Windows.Forms.RadioButton radioButtonCopyLinkedIntoProject;
        private System.Windows.Forms.RadioButton radioButtonCopy;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonSelectFile;
        private System.Windows.Forms.TextBox textBoxPath;
        private CheckBox clearModelOutputCheckBox;
    }
}
