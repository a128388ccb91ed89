namespace DalreNix.Plugins.SharpMapGis.ImportExport.Dialog
{
    partial class MultiSelectListBox
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.ListBox Listbox;
        private System.Windows.Forms.CheckBox allSelectedCheckbox;

        private void InitializeComponent()
        {
            this.Listbox = new System.Windows.Forms.ListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.allSelectedCheckbox = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Listbox
            // 
            this.Listbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Listbox.FormattingEnabled = true;
            this.Listbox.Location = new System.Drawing.Point(0, 0);
            this.Listbox.Name = "Listbox";
            this.Listbox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.Listbox.Size = new System.Drawing.Size(150, 126);
            this.Listbox.TabIndex = 0;
            this.Listbox.SelectedIndexChanged += new System.EventHandler(this.ListboxSelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.allSelectedCheckbox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 126);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(150, 24);
            this.panel1.TabIndex = 1;
            // 
            // allSelectedCheckbox
            // 
            this.allSelectedCheckbox.AutoSize = true;
            this.allSelectedCheckbox.Location = new System.Drawing.Point(3, 3);
            this.allSelectedCheckbox.Name = "allSelectedCheckbox";
            this.allSelectedCheckbox.Size = new System.Drawing.Size(70, 17);
            this.allSelectedCheckbox.TabIndex = 0;
            this.allSelectedCheckbox.Text = "Select All";
            this.allSelectedCheckbox.ThreeState = true;
            this.allSelectedCheckbox.UseVisualStyleBackColor = true;
            this.allSelectedCheckbox.CheckStateChanged += new System.EventHandler(this.AllSelectedCheckboxCheckStateChanged);
            // 
            // MultiSelectListBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Listbox);
            this.Controls.Add(this.panel1);
            this.Name = "MultiSelectListBox";
            this.EnabledChanged += new System.EventHandler(this.MultiSelectListBoxEnabledChanged);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
