namespace DalreNix.Plugins.WFDExplorer.Forms
{
    partial class SchematicNetworkEditor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            mapView.Dispose();
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(595, 533);
            this.panel1.TabIndex = 0;
            // 
            // SchematicNetworkEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "SchematicNetworkEditor";
            this.Size = new System.Drawing.Size(595, 533);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
    }
}
