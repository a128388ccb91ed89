namespace DalreNix.Gui.Forms.CompositeModelDesigner
{
    partial class CompositeModelDesigner
    {
        private System.ComponentModel.IContainer components = null;

        private Netron.NetronLight.Win.DiagramControl diagram;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.diagram = new Netron.NetronLight.Win.DiagramControl();
            ((System.ComponentModel.ISupportInitialize)(this.diagram)).BeginInit();
            this.SuspendLayout();
            // 
            // diagram
            // 
            this.diagram.AllowDrop = true;
            this.diagram.BackColor = System.Drawing.Color.OldLace;
            this.diagram.BackgroundType = Netron.NetronLight.CanvasBackgroundTypes.FlatColor;
            this.diagram.Dock = System.Windows.Forms.DockStyle.Fill;
            this.diagram.EnableAddConnection = true;
            this.diagram.Location = new System.Drawing.Point(0, 0);
            this.diagram.Name = "diagram";
            this.diagram.Size = new System.Drawing.Size(418, 327);
            this.diagram.TabIndex = 0;
            this.diagram.Text = "diagramControl1";
            // 
            // CompositeModelDesigner
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.diagram);
            this.Name = "TaskDesigner";
            this.Size = new System.Drawing.Size(418, 327);
            ((System.ComponentModel.ISupportInitialize)(this.diagram)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
