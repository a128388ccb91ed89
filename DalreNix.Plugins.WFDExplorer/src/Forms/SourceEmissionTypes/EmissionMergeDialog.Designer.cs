#region

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using ObraZo.Controls.Swf.Table;
using DalreNix.Plugins.WFDExplorer.Properties;
using System.Windows.Forms;

#endregion

namespace DalreNix.Plugins.WFDExplorer.Forms.SourceEmissionTypes
{
    /// <summary>
    /// Emission merge dialog window.
    /// </summary>
    public class EmissionMergeDialog : Form
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="EmissionMergeDialog"/> class.
        /// </summary>
        /// <param name="sourceEmissionTypeDescription">Description of a type of source emission.</param>
        public EmissionMergeDialog(string sourceEmissionTypeDescription)
        {
            InitializeComponent();

            Text = string.Format(Resources.EmissionMergeDialog_EmissionMergeDialog_Dialog_title_text);
            exclamationPictureBox.Image = SystemIcons.Exclamation.ToBitmap();

            dialogMessageTextBox.Text = string.Format(Resources.EmissionMergeDialog_EmissionMergeDialog_Dialog_message,
                                                      sourceEmissionTypeDescription);

            InitializeExampleTableView();
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets a value indicating whether selected option was to use average removal efficiency.
        /// </summary>
        public bool UseAverageRemovalEfficiency
        {
            get
            {
                return averageRemovalEfficiencyRadioButton.Checked;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Initializes the table that displays example of the merge.
        /// </summary>
        private void InitializeExampleTableView()
        {
            exampleTableView.Data = exampleTableViewBindingSource;
            exampleTableView.Columns[0].Caption = Resources.EmissionMergeDialog_InitializeExampleTableView_Sources;
            exampleTableView.Columns[1].Caption = Resources.EmissionMergeDialog_InitializeExampleTableView_Emission_value;
            exampleTableView.Columns[2].Caption = Resources.EmissionMergeDialog_InitializeExampleTableView_Removal_efficiency;
            exampleTableView.Columns[3].Caption = Resources.EmissionMergeDialog_InitializeExampleTableView_Effluent;

            // Set simpler format for removal efficiency (3,5218 % => 3,5 %)
            exampleTableView.Columns[2].DisplayFormat = "G";

            var examples = new List<EmissionMergeExample>
                               {
                                   new EmissionMergeExample
                                   {
                                       SourceName = "Diffuse source 1", Value = 100f, RemovalEfficiency = 20f, Effluent = 80f
                                   }, 
                                   new EmissionMergeExample
                                   {
                                       SourceName = "Diffuse source 2", Value = 300f, RemovalEfficiency = 40f, Effluent = 180f
                                   },
                                   new EmissionMergeExample
                                   {
                                       SourceName = "Result option 1", Value = 400f, RemovalEfficiency = 35f, Effluent = 260f
                                   },
                                   new EmissionMergeExample
                                   {
                                       SourceName = "Result option 2", Value = 260f, RemovalEfficiency = 0f, Effluent = 260f
                                   }
                               };

            exampleTableViewBindingSource.DataSource = examples;
            exampleTableView.BestFitColumns(false);
            exampleTableView.FocusedRowIndex = 2; // Set location of cursor
        }

        private void AcceptButtonClick(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelButtonClick(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void ClearDialogMessageTextBoxSelection(object sender, System.EventArgs e)
        {
            dialogMessageTextBox.SelectionLength = 0;

            // Workaround for an answer:
            // http://stackoverflow.com/a/8052709
            // Otherwise TextBox.SelectionLength is again set to length of the text
            acceptButton.Focus();
        }

        /// <summary>
        /// Changes location of the cursor in the example table.
        /// </summary>
        private void AverageRemovalEfficiencyRadioButtonCheckedChanged(object sender, System.EventArgs e)
        {
            exampleTableView.FocusedRowIndex = averageRemovalEfficiencyRadioButton.Checked ? 2 : 3;
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            cancelButton = new Button();
            acceptButton = new Button();
            exclamationPictureBox = new PictureBox();
            dialogMessageTextBox = new TextBox();
            averageRemovalEfficiencyRadioButton = new RadioButton();
            effluentValueRadioButton = new RadioButton();
            exampleGroupBox = new GroupBox();
            exampleTableView = new TableView();
            exampleTableViewBindingSource = new BindingSource(components);
            ((ISupportInitialize)(exclamationPictureBox)).BeginInit();
            exampleGroupBox.SuspendLayout();
            ((ISupportInitialize)(exampleTableView)).BeginInit();
            ((ISupportInitialize)(exampleTableViewBindingSource)).BeginInit();
            SuspendLayout();
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(219, 282);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 3;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += CancelButtonClick;
            // 
            // acceptButton
            // 
            acceptButton.DialogResult = DialogResult.OK;
            acceptButton.Location = new System.Drawing.Point(138, 282);
            acceptButton.Name = "acceptButton";
            acceptButton.Size = new System.Drawing.Size(75, 23);
            acceptButton.TabIndex = 2;
            acceptButton.Text = "OK";
            acceptButton.UseVisualStyleBackColor = true;
            acceptButton.Click += AcceptButtonClick;
            // 
            // exclamationPictureBox
            // 
            exclamationPictureBox.Location = new System.Drawing.Point(12, 13);
            exclamationPictureBox.Name = "exclamationPictureBox";
            exclamationPictureBox.Size = new System.Drawing.Size(42, 41);
            exclamationPictureBox.TabIndex = 5;
            exclamationPictureBox.TabStop = false;
            // 
            // dialogMessageTextBox
            // 
            dialogMessageTextBox.BorderStyle = BorderStyle.None;
            dialogMessageTextBox.Cursor = Cursors.Default;
            dialogMessageTextBox.ForeColor = SystemColors.WindowText;
            dialogMessageTextBox.Location = new System.Drawing.Point(56, 14);
            dialogMessageTextBox.Multiline = true;
            dialogMessageTextBox.Name = "dialogMessageTextBox";
            dialogMessageTextBox.ReadOnly = true;
            dialogMessageTextBox.Size = new System.Drawing.Size(365, 31);
            dialogMessageTextBox.TabIndex = 6;
            dialogMessageTextBox.MouseDown += ClearDialogMessageTextBoxSelection;
            // 
            // averageRemovalEfficiencyRadioButton
            // 
            averageRemovalEfficiencyRadioButton.AutoSize = true;
            averageRemovalEfficiencyRadioButton.Checked = true;
            averageRemovalEfficiencyRadioButton.Location = new System.Drawing.Point(56, 51);
            averageRemovalEfficiencyRadioButton.Name = "averageRemovalEfficiencyRadioButton";
            averageRemovalEfficiencyRadioButton.Size = new System.Drawing.Size(239, 17);
            averageRemovalEfficiencyRadioButton.TabIndex = 7;
            averageRemovalEfficiencyRadioButton.TabStop = true;
            averageRemovalEfficiencyRadioButton.Text = "using the average removal efficiency (default)";
            averageRemovalEfficiencyRadioButton.UseVisualStyleBackColor = true;
            averageRemovalEfficiencyRadioButton.CheckedChanged += AverageRemovalEfficiencyRadioButtonCheckedChanged;
            // 
            // effluentValueRadioButton
            // 
            effluentValueRadioButton.AutoSize = true;
            effluentValueRadioButton.Location = new System.Drawing.Point(56, 74);
            effluentValueRadioButton.Name = "effluentValueRadioButton";
            effluentValueRadioButton.Size = new System.Drawing.Size(247, 17);
            effluentValueRadioButton.TabIndex = 8;
            effluentValueRadioButton.Text = "using the effluent value (removal efficiency = 0)";
            effluentValueRadioButton.UseVisualStyleBackColor = true;
            // 
            // exampleGroupBox
            // 
            exampleGroupBox.Controls.Add(exampleTableView);
            exampleGroupBox.Location = new System.Drawing.Point(13, 106);
            exampleGroupBox.Name = "exampleGroupBox";
            exampleGroupBox.Size = new System.Drawing.Size(407, 156);
            exampleGroupBox.TabIndex = 9;
            exampleGroupBox.TabStop = false;
            exampleGroupBox.Text = "Example:";
            // 
            // exampleTableView
            // 
            exampleTableView.AllowAddNewRow = false;
            exampleTableView.AllowDeleteRow = false;
            exampleTableView.AutoGenerateColumns = true;
            exampleTableView.ColumnAutoWidth = true;
            exampleTableView.DisplayCellFilter = null;
            exampleTableView.Dock = DockStyle.Fill;
            exampleTableView.Enabled = false;
            exampleTableView.HeaderHeigth = -1;
            exampleTableView.InputValidator = null;
            exampleTableView.InvalidCellBackgroundColor = System.Drawing.Color.Tomato;
            exampleTableView.InvalidCellFilter = null;
            exampleTableView.Location = new System.Drawing.Point(3, 16);
            exampleTableView.MultipleCellEdit = false;
            exampleTableView.Name = "exampleTableView";
            exampleTableView.ReadOnly = true;
            exampleTableView.ReadOnlyCellBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            exampleTableView.ReadOnlyCellFilter = null;
            exampleTableView.ReadOnlyCellForeColor = System.Drawing.Color.Black;
            exampleTableView.RowSelect = false;
            exampleTableView.ShowRowNumbers = false;
            exampleTableView.Size = new System.Drawing.Size(401, 137);
            exampleTableView.TabIndex = 0;
            exampleTableView.UseCenteredHeaderText = false;
            // 
            // exampleTableViewBindingSource
            // 
            exampleTableViewBindingSource.AllowNew = false;
            exampleTableViewBindingSource.DataSource = typeof(EmissionMergeExample);
            // 
            // EmissionMergeDialog
            // 
            AcceptButton = acceptButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(432, 317);
            Controls.Add(exampleGroupBox);
            Controls.Add(effluentValueRadioButton);
            Controls.Add(averageRemovalEfficiencyRadioButton);
            Controls.Add(dialogMessageTextBox);
            Controls.Add(exclamationPictureBox);
            Controls.Add(cancelButton);
            Controls.Add(acceptButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EmissionMergeDialog";
            ShowInTaskbar = false;
            ((ISupportInitialize)(exclamationPictureBox)).EndInit();
            exampleGroupBox.ResumeLayout(false);
            ((ISupportInitialize)(exampleTableView)).EndInit();
            ((ISupportInitialize)(exampleTableViewBindingSource)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Fields

        private IContainer components;
        private Button cancelButton;
        private Button acceptButton;
        private PictureBox exclamationPictureBox;
        private TextBox dialogMessageTextBox;
        private RadioButton averageRemovalEfficiencyRadioButton;
        private RadioButton effluentValueRadioButton;
        private GroupBox exampleGroupBox;
        private TableView exampleTableView;
        private BindingSource exampleTableViewBindingSource;

        #endregion

        /// <summary>
        /// A class that is used to fill the table that displays an example.
        /// It tries to be self-explanatory.
        /// </summary>
        private class EmissionMergeExample
        {
            public string SourceName { get; set; }
            public float Value { get; set; }
            public float RemovalEfficiency { get; set; }
            public float Effluent { get; set; }
        }
    }
}
