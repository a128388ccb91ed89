namespace DalreNix.Plugins.WFDExplorer.Forms
{
    partial class WFDLinkView
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && Gui != null)
            {
                Gui = null;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WFDLinkView));
            this.sourceLabel = new System.Windows.Forms.Label();
            this.linkBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.idLabel = new System.Windows.Forms.Label();
            this.targetLabel = new System.Windows.Forms.Label();
            this.fromNodeLabel = new System.Windows.Forms.Label();
            this.tableView1 = new ObraZo.Controls.Swf.Table.TableView();
            this.toNodeLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.tagLabel = new System.Windows.Forms.Label();
            this.tagTextBox = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.flowBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.linkBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.flowBindingSource)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // sourceLabel
            // 
            resources.ApplyResources(this.sourceLabel, "sourceLabel");
            this.sourceLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.linkBindingSource, "Source.Name", true));
            this.sourceLabel.Name = "sourceLabel";
            // 
            // linkBindingSource
            // 
            this.linkBindingSource.AllowNew = false;
            this.linkBindingSource.DataSource = typeof(DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches.WFDLink);
            // 
            // idLabel
            // 
            resources.ApplyResources(this.idLabel, "idLabel");
            this.idLabel.Name = "idLabel";
            // 
            // targetLabel
            // 
            resources.ApplyResources(this.targetLabel, "targetLabel");
            this.targetLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.linkBindingSource, "Target.Name", true));
            this.targetLabel.Name = "targetLabel";
            // 
            // fromNodeLabel
            // 
            resources.ApplyResources(this.fromNodeLabel, "fromNodeLabel");
            this.fromNodeLabel.Name = "fromNodeLabel";
            // 
            // tableView1
            // 
            this.tableView1.AllowAddNewRow = true;
            this.tableView1.AllowColumnSorting = true;
            this.tableView1.AllowDeleteRow = true;
            resources.ApplyResources(this.tableView1, "tableView1");
            this.tableView1.AutoGenerateColumns = false;
            this.tableView1.ColumnAutoWidth = false;
            this.tableView1.DisplayCellFilter = null;
            this.tableView1.HeaderHeigth = -1;
            this.tableView1.InputValidator = null;
            this.tableView1.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            this.tableView1.InvalidCellFilter = null;
            this.tableView1.MultipleCellEdit = false;
            this.tableView1.MultiSelect = true;
            ((System.Windows.Forms.Control)this.tableView1).Name = "tableView1";
            this.tableView1.ReadOnly = false;
            this.tableView1.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(244, 244, 244);
            this.tableView1.ReadOnlyCellFilter = null;
            this.tableView1.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            this.tableView1.RowHeight = -1;
            this.tableView1.RowSelect = false;
            this.tableView1.RowValidator = null;
            this.tableView1.EditButtons = true;
            this.tableView1.ShowRowNumbers = false;
            this.tableView1.UseCenteredHeaderText = false;
            // 
            // toNodeLabel
            // 
            resources.ApplyResources(this.toNodeLabel, "toNodeLabel");
            this.toNodeLabel.Name = "toNodeLabel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // nameTextBox
            // 
            this.nameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.linkBindingSource, "Name", true));
            resources.ApplyResources(this.nameTextBox, "nameTextBox");
            this.nameTextBox.Name = "nameTextBox";
            // 
            // tagLabel
            // 
            resources.ApplyResources(this.tagLabel, "tagLabel");
            this.tagLabel.Name = "tagLabel";
            // 
            // tagTextBox
            // 
            this.tagTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.linkBindingSource, "Tag", true));
            resources.ApplyResources(this.tagTextBox, "tagTextBox");
            this.tagTextBox.Name = "tagTextBox";
            this.tagTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxTagKeyPress);
            this.tagTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.TagTextBoxValidating);
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // flowBindingSource
            // 
            this.flowBindingSource.DataSource = typeof(DalreNix.Plugins.WFDExplorer.DataObjects.Network.Branches.Flow);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableView1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.tagTextBox);
            this.panel1.Controls.Add(this.toNodeLabel);
            this.panel1.Controls.Add(this.tagLabel);
            this.panel1.Controls.Add(this.fromNodeLabel);
            this.panel1.Controls.Add(this.nameTextBox);
            this.panel1.Controls.Add(this.targetLabel);
            this.panel1.Controls.Add(this.idLabel);
            this.panel1.Controls.Add(this.sourceLabel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // WFDLinkView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "WFDLinkView";
            ((System.ComponentModel.ISupportInitialize)(this.linkBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.flowBindingSource)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label sourceLabel;
        private System.Windows.Forms.Label idLabel;
        private System.Windows.Forms.Label targetLabel;
        private System.Windows.Forms.Label fromNodeLabel;
        private ObraZo.Controls.Swf.Table.TableView tableView1;
        private System.Windows.Forms.Label toNodeLabel;
        private System.Windows.Forms.BindingSource linkBindingSource;
        private System.Windows.Forms.BindingSource flowBindingSource;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox nameTextBox;
        private System.Windows.Forms.Label tagLabel;
        private System.Windows.Forms.TextBox tagTextBox;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
    }
}
