namespace DalreNix.Plugins.WFDExplorer.Forms
{
	partial class EcotopeAreaDefinitionControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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
			this.ecotopeAreaDefinitionsTableView = new ObraZo.Controls.Swf.Table.TableView();
			this.ecotopeAreaDefinitionsBindingSource = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.ecotopeAreaDefinitionsTableView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ecotopeAreaDefinitionsBindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// ecotopeAreaDefinitionsTableView
			// 
			this.ecotopeAreaDefinitionsTableView.AllowAddNewRow = false;
			this.ecotopeAreaDefinitionsTableView.AllowColumnSorting = true;
			this.ecotopeAreaDefinitionsTableView.AllowDeleteRow = false;
			this.ecotopeAreaDefinitionsTableView.AutoGenerateColumns = false;
			this.ecotopeAreaDefinitionsTableView.AutoScroll = true;
			this.ecotopeAreaDefinitionsTableView.AutoScrollMinSize = new System.Drawing.Size(200, 0);
			this.ecotopeAreaDefinitionsTableView.ColumnAutoWidth = false;
			this.ecotopeAreaDefinitionsTableView.DisplayCellFilter = null;
			this.ecotopeAreaDefinitionsTableView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ecotopeAreaDefinitionsTableView.HeaderHeigth = -1;
			this.ecotopeAreaDefinitionsTableView.InputValidator = null;
			this.ecotopeAreaDefinitionsTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
			this.ecotopeAreaDefinitionsTableView.InvalidCellFilter = null;
			this.ecotopeAreaDefinitionsTableView.Location = new System.Drawing.Point(0, 0);
			this.ecotopeAreaDefinitionsTableView.MultipleCellEdit = true;
			this.ecotopeAreaDefinitionsTableView.MultiSelect = true;
			this.ecotopeAreaDefinitionsTableView.Name = "ecotopeAreaDefinitionsTableView";
			this.ecotopeAreaDefinitionsTableView.ReadOnly = true;
			this.ecotopeAreaDefinitionsTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
			this.ecotopeAreaDefinitionsTableView.ReadOnlyCellFilter = null;
			this.ecotopeAreaDefinitionsTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
			this.ecotopeAreaDefinitionsTableView.RowHeight = -1;
			this.ecotopeAreaDefinitionsTableView.RowSelect = false;
			this.ecotopeAreaDefinitionsTableView.RowValidator = null;
			this.ecotopeAreaDefinitionsTableView.EditButtons = false;
			this.ecotopeAreaDefinitionsTableView.ShowRowNumbers = false;
			this.ecotopeAreaDefinitionsTableView.Size = new System.Drawing.Size(540, 364);
			this.ecotopeAreaDefinitionsTableView.TabIndex = 1;
			this.ecotopeAreaDefinitionsTableView.UseCenteredHeaderText = false;
			// 
			// ecotopeAreaDefinitionsBindingSource
			// 
			this.ecotopeAreaDefinitionsBindingSource.DataSource = typeof(EcotopeAreaDefinitionWrapper);
			// 
			// EcotopeAreaDefinitionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ecotopeAreaDefinitionsTableView);
			this.Name = "EcotopeAreaDefinitionControl";
			this.Size = new System.Drawing.Size(540, 364);
			((System.ComponentModel.ISupportInitialize)(this.ecotopeAreaDefinitionsTableView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ecotopeAreaDefinitionsBindingSource)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private ObraZo.Controls.Swf.Table.TableView ecotopeAreaDefinitionsTableView;
		private System.Windows.Forms.BindingSource ecotopeAreaDefinitionsBindingSource;

	}
}
