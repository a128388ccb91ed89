using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DalreNix.Gui.Forms.PluginDialog
{
    partial class PluginStatusControl
    {
        private IContainer components;
        private Button buttonEnable;
        private PictureBox imageBox;
        private Label pluginName;
        private Label pluginVersion;
        private Label pluginDescription;

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof (PluginStatusControl));
            this.buttonEnable = new Button();
            this.imageBox = new PictureBox();
            this.pluginName = new Label();
            this.pluginVersion = new Label();
            this.pluginDescription = new Label();
            ((ISupportInitialize) (this.imageBox)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonEnable
            // 
            resources.ApplyResources(this.buttonEnable, "buttonEnable");
            this.buttonEnable.BackColor = SystemColors.Control;
            this.buttonEnable.Name = "buttonEnable";
            this.buttonEnable.UseVisualStyleBackColor = false;
            this.buttonEnable.Click += this.buttonEnable_Click;
            // 
            // imageBox
            // 
            resources.ApplyResources(this.imageBox, "imageBox");
            this.imageBox.Name = "imageBox";
            this.imageBox.TabStop = false;
            // 
            // pluginName
            // 
            resources.ApplyResources(this.pluginName, "pluginName");
            this.pluginName.Name = "pluginName";
            // 
            // pluginVersion
            // 
            resources.ApplyResources(this.pluginVersion, "pluginVersion");
            this.pluginVersion.Name = "pluginVersion";
            // 
            // pluginDescription
            // 
            resources.ApplyResources(this.pluginDescription, "pluginDescription");
            this.pluginDescription.Name = "pluginDescription";
            // 
            // PluginStatusControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this.pluginDescription);
            this.Controls.Add(this.pluginVersion);
            this.Controls.Add(this.pluginName);
            this.Controls.Add(this.imageBox);
            this.Controls.Add(this.buttonEnable);
            this.DoubleBuffered = true;
            this.MaximumSize = new Size(0, 66);
            this.MinimumSize = new Size(244, 66);
            this.Name = "PluginStatusControl";
            ((ISupportInitialize) (this.imageBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
