/*
 * Shows a confirmation dialog for deleting one source emission type and lets the user choose
 * another type to replace it. The constructor fills the title, message, value label and tooltip
 * from the deleted type's UniqueDescription. It then binds the combo box to the remaining types,
 * and the chosen replacement is exposed through SelectedSourceEmissionType. Both buttons set
 * DialogResult and close the form, and the form's AcceptButton and CancelButton map Enter and
 * Escape to them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.Properties;
using DalreNix.Plugins.WFDExplorer.Services;

namespace DalreNix.Plugins.WFDExplorer.Forms.SourceEmissionTypes
{
    /// <summary>
    /// <see cref="SourceEmissionTypeDeleteDialog"/> defines a dialog for deleting <see cref="SourceEmissionType"/> objects.
    /// </summary>
    public class SourceEmissionTypeDeleteDialog : Form
    {
        /// <summary>
        /// Holds the tooltip, which is created with this container, so Dispose releases it along
        /// with the container.
        /// </summary>
        private IContainer components;
        private Button acceptButton;
        private Button cancelButton;
        private TextBox dialogMessageTextBox;
        private ComboBox sourceEmissionTypesComboBox;
        private PictureBox exclamationPictureBox;
        private Label replaceByLabel;
        private Label emissionTypeLabel;
        private Label emissionTypeValueLabel;
        private ToolTip emissionTypeValueLabelToolTip;

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceEmissionTypeDeleteDialog"/> class.
        /// </summary>
        public SourceEmissionTypeDeleteDialog(SourceEmissionType sourceEmissionTypeToDelete,
                                              IEnumerable<SourceEmissionType> sourceEmissionTypes)
        {
            // Must run first, because every control field is null until InitializeComponent
            // creates it.
            InitializeComponent();

            // The deleted type's UniqueDescription is passed as the single format argument for
            // both the title and the message resource strings.
            Text = string.Format(Resources.SourceEmissionTypeDeleteDialog_Dialog_title_text, sourceEmissionTypeToDelete.UniqueDescription);

            exclamationPictureBox.Image = SystemIcons.Exclamation.ToBitmap();
            dialogMessageTextBox.Text = string.Format(Resources.SourceEmissionTypeDeleteDialog_Dialog_message, sourceEmissionTypeToDelete.UniqueDescription);


            emissionTypeValueLabel.Text = sourceEmissionTypeToDelete.UniqueDescription;
            // The value label has a fixed 150-pixel width without AutoSize, so a long description
            // can be clipped; the tooltip shows the full text.
            emissionTypeValueLabelToolTip.SetToolTip (emissionTypeValueLabel, sourceEmissionTypeToDelete.UniqueDescription);

            // The type being deleted is left out so it cannot be chosen as its own replacement.
            // ToList fixes the choices at construction, so later changes to the source list are
            // not shown.
            sourceEmissionTypesComboBox.DataSource = sourceEmissionTypes.Where(@set => @set != sourceEmissionTypeToDelete).ToList();
            // The string must match a property name on the bound items; the compiler does not
            // check it.
            sourceEmissionTypesComboBox.DisplayMember = "UniqueDescription";
        }

        /// <summary>
        /// Null when nothing is selected. The list view sets it to show an earlier choice again
        /// when the dialog is reopened.
        /// </summary>
        public SourceEmissionType SelectedSourceEmissionType
        {
            // With an empty replacement list nothing can be selected, so this returns null.
            get { return sourceEmissionTypesComboBox.SelectedItem as SourceEmissionType; }
            set { sourceEmissionTypesComboBox.SelectedItem = value; }
        }
        
        private void AcceptButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The read-only message box is styled as a label. Clearing the selection and moving focus
        /// to OK on mouse down keeps its text from appearing selected.
        /// </summary>
        private void ClearDialogMessageTextBoxSelection(object sender, EventArgs e)
        {
            dialogMessageTextBox.SelectionLength = 0;
            acceptButton.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            // Guards against components being null, as it is when InitializeComponent has not run.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates, positions and wires all controls, including the OK and Cancel handlers and the
        /// mouse-down handler on the message box.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            acceptButton = new Button();
            cancelButton = new Button();
            dialogMessageTextBox = new TextBox();
            sourceEmissionTypesComboBox = new ComboBox();
            exclamationPictureBox = new PictureBox();
            replaceByLabel = new Label();
            emissionTypeLabel = new Label();
            emissionTypeValueLabel = new Label();
            emissionTypeValueLabelToolTip = new ToolTip(components);
            ((ISupportInitialize)exclamationPictureBox).BeginInit();
            SuspendLayout();
            // 
            // acceptButton
            // 
            acceptButton.DialogResult = DialogResult.OK;
            acceptButton.Location = new Point(138, 137);
            acceptButton.Name = "acceptButton";
            acceptButton.Size = new Size(75, 23);
            acceptButton.TabIndex = 0;
            acceptButton.Text = "OK";
            acceptButton.UseVisualStyleBackColor = true;
            acceptButton.Click += new EventHandler(AcceptButtonClick);
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(219, 137);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 1;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new EventHandler(CancelButtonClick);
            // 
            // dialogMessageTextBox
            // 
            dialogMessageTextBox.BorderStyle = BorderStyle.None;
            dialogMessageTextBox.Cursor = Cursors.Default;
            dialogMessageTextBox.ForeColor = SystemColors.WindowText;
            dialogMessageTextBox.Location = new Point(56, 14);
            dialogMessageTextBox.Multiline = true;
            dialogMessageTextBox.Name = "dialogMessageTextBox";
            dialogMessageTextBox.ReadOnly = true;
            dialogMessageTextBox.Size = new Size(365, 45);
            dialogMessageTextBox.TabIndex = 2;
            dialogMessageTextBox.MouseDown += new MouseEventHandler(ClearDialogMessageTextBoxSelection);
            // 
            // sourceEmissionTypesComboBox
            // 
            sourceEmissionTypesComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            sourceEmissionTypesComboBox.FormattingEnabled = true;
            sourceEmissionTypesComboBox.Location = new Point(223, 90);
            sourceEmissionTypesComboBox.Name = "sourceEmissionTypesComboBox";
            sourceEmissionTypesComboBox.Size = new Size(194, 21);
            sourceEmissionTypesComboBox.TabIndex = 3;
            // 
            // exclamationPictureBox
            // 
            exclamationPictureBox.Location = new Point(12, 13);
            exclamationPictureBox.Name = "exclamationPictureBox";
            exclamationPictureBox.Size = new Size(42, 41);
            exclamationPictureBox.TabIndex = 4;
            exclamationPictureBox.TabStop = false;
            // 
            // replaceByLabel
            // 
            replaceByLabel.AutoSize = true;
            replaceByLabel.Location = new Point(223, 71);
            replaceByLabel.Name = "replaceByLabel";
            replaceByLabel.Size = new Size(64, 13);
            replaceByLabel.TabIndex = 5;
            replaceByLabel.Text = "Replace by:";
            // 
            // emissionTypeLabel
            // 
            emissionTypeLabel.AutoSize = true;
            emissionTypeLabel.Location = new Point(63, 71);
            emissionTypeLabel.Name = "emissionTypeLabel";
            emissionTypeLabel.Size = new Size(74, 13);
            emissionTypeLabel.TabIndex = 6;
            emissionTypeLabel.Text = "Emission type:";
            // 
            // emissionTypeValueLabel
            // 
            emissionTypeValueLabel.Location = new Point(63, 94);
            emissionTypeValueLabel.Name = "emissionTypeValueLabel";
            emissionTypeValueLabel.Size = new Size(150, 13);
            emissionTypeValueLabel.TabIndex = 7;
            // 
            // SourceEmissionTypeDeleteDialog
            // 
            AcceptButton = acceptButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new Size(432, 172);
            Controls.Add(emissionTypeValueLabel);
            Controls.Add(emissionTypeLabel);
            Controls.Add(replaceByLabel);
            Controls.Add(exclamationPictureBox);
            Controls.Add(sourceEmissionTypesComboBox);
            Controls.Add(dialogMessageTextBox);
            Controls.Add(cancelButton);
            Controls.Add(acceptButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SourceEmissionTypeDeleteDialog";
            ShowInTaskbar = false;
            ((ISupportInitialize)exclamationPictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
