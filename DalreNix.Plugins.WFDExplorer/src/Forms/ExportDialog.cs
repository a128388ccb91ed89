/*
 * Dialog that picks which network files to export, the folder to write them to, and whether
 * existing files are replaced. The check list is built from FlagTexts with every item checked, and
 * ExportFlags converts between check states and flags by item index. OK runs ValidateChoice, which
 * needs at least one file and creates the folder, and the dialog closes only when that passes.
 * Configure then passes the flags, folder and replace choice to a WFDNetworkFileExporter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using DalreNix.Plugins.WFDExplorer.Exporters;
using DalreNix.Plugins.WFDExplorer.Properties;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    /// <summary>
    /// Dialog of the network export: which network files to write (one check box per file), the
    /// folder to write them to (made when missing) and whether existing files are replaced. OK
    /// hands the choice to the network file exporter.
    /// </summary>
    public class ExportDialog : Form, IView, IConfigureDialog
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ExportDialog));

        /// <summary>
        /// The array order is the list order: item i of the check list is FlagTexts[i]. Both
        /// ExportFlags accessors depend on this, so the list must hold exactly these items in this
        /// order.
        /// </summary>
        private static readonly KeyValuePair<WFDExportFlag, string>[] FlagTexts =
            {
                new KeyValuePair<WFDExportFlag, string>(WFDExportFlag.Swus, "Surface water units"),
                new KeyValuePair<WFDExportFlag, string>(WFDExportFlag.Basins, "Drainage basins"),
                new KeyValuePair<WFDExportFlag, string>(WFDExportFlag.DimensionalDataDefinitions, "Dimensions (volumes and surfaces)"),
                new KeyValuePair<WFDExportFlag, string>(WFDExportFlag.Links, "Links"),
                new KeyValuePair<WFDExportFlag, string>(WFDExportFlag.InternalFlows, "Flows"),
                new KeyValuePair<WFDExportFlag, string>(WFDExportFlag.PointSources, "Point sources"),
                new KeyValuePair<WFDExportFlag, string>(WFDExportFlag.PointSourceEmissions, "Point source emissions"),
                new KeyValuePair<WFDExportFlag, string>(WFDExportFlag.DiffuseSourceEmissions, "Diffuse source emissions"),
                new KeyValuePair<WFDExportFlag, string>(WFDExportFlag.EcologicalVariables, "Ecological variables"),
                new KeyValuePair<WFDExportFlag, string>(WFDExportFlag.EcotopeAreas, "Ecotope areas"),
                new KeyValuePair<WFDExportFlag, string>(WFDExportFlag.EcotopeData, "Ecotope data"),
                new KeyValuePair<WFDExportFlag, string>(WFDExportFlag.Phytoplankton, "Phytoplankton")
            };

        private readonly CheckedListBox checkedListBoxFiles;
        private readonly TextBox textBoxFolder;
        private readonly CheckBox checkBoxReplace;

        public ExportDialog()
        {
            Text = "Export network";
            Size = new Size(460, 440);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            checkedListBoxFiles = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            foreach (var flagText in FlagTexts)
            {
                // Every file starts checked.
                checkedListBoxFiles.Items.Add(flagText.Value, true);
            }

            var folderPanel = new Panel { Dock = DockStyle.Bottom, Height = 56 };
            var labelFolder = new Label { Text = "Folder:", Left = 4, Top = 8, Width = 50 };
            textBoxFolder = new TextBox { Left = 56, Top = 4, Width = 300, Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top };
            var buttonBrowse = new Button { Text = "...", Left = 362, Top = 3, Width = 40, Anchor = AnchorStyles.Right | AnchorStyles.Top };
            buttonBrowse.Click += ButtonBrowseClick;
            // Replacing existing files is on by default.
            checkBoxReplace = new CheckBox { Text = "Replace existing files", Left = 56, Top = 30, Width = 300, Checked = true };
            folderPanel.Controls.AddRange(new Control[] { labelFolder, textBoxFolder, buttonBrowse, checkBoxReplace });

            var buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // The OK button has no DialogResult, so it closes the dialog only through
            // ButtonOkClick after validation. Cancel closes through its own DialogResult.
            var buttonOk = new Button { Text = "OK" };
            buttonOk.Click += ButtonOkClick;
            buttonPanel.Controls.AddRange(new Control[] { buttonCancel, buttonOk });
            // Enter runs the same validating OK handler, and Escape cancels.
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;

            // Docking is applied from the last added control first. The button panel therefore
            // takes the very bottom, the folder panel sits above it, and the list fills the rest.
            Controls.Add(checkedListBoxFiles);
            Controls.Add(folderPanel);
            Controls.Add(buttonPanel);
        }

        /// <summary>
        /// The network file exporter the dialog sets up.
        /// </summary>
        public object Data { get; set; }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        /// <summary>
        /// The files to write.
        /// </summary>
        public WFDExportFlag ExportFlags
        {
            get
            {
                // The checked flags are combined with OR. For example, checking Links and Flows
                // gives Links | InternalFlows, and checking nothing gives Nothing.
                var flags = WFDExportFlag.Nothing;
                for (var i = 0; i < FlagTexts.Length; i++)
                {
                    if (checkedListBoxFiles.GetItemChecked(i))
                    {
                        flags |= FlagTexts[i].Key;
                    }
                }
                return flags;
            }
            set
            {
                for (var i = 0; i < FlagTexts.Length; i++)
                {
                    // An item is checked when its flag bit is set in value; bits with no item in
                    // FlagTexts are ignored.
                    checkedListBoxFiles.SetItemChecked(i, (value & FlagTexts[i].Key) != 0);
                }
            }
        }

        public string Folder
        {
            get { return textBoxFolder.Text; }
            set { textBoxFolder.Text = value; }
        }

        public bool ReplaceExistingFiles
        {
            get { return checkBoxReplace.Checked; }
            set { checkBoxReplace.Checked = value; }
        }

        public void EnsureVisible(object item)
        {
        }

        public void Configure(object item)
        {
            // Items that are not a WFDNetworkFileExporter are ignored.
            var exporter = item as WFDNetworkFileExporter;
            if (exporter != null)
            {
                exporter.Configure(ExportFlags, Folder, ReplaceExistingFiles);
            }
        }

        /// <summary>
        /// Something must be chosen and the folder must exist or be made; else the dialog stays.
        /// </summary>
        public bool ValidateChoice()
        {
            if (ExportFlags == WFDExportFlag.Nothing)
            {
                log.Error(Resources.ExportDialog_ButtonOkClick_Nothing_selected_to_export);
                return false;
            }
            try
            {
                // An empty folder is thrown into the catch below, so it is logged with the same
                // message as a failed creation.
                if (string.IsNullOrEmpty(Folder))
                {
                    throw new ArgumentException("No folder given");
                }
                // CreateDirectory does nothing for an existing folder and also creates missing
                // parent folders. An invalid path or denied access throws, and the exception is
                // logged.
                Directory.CreateDirectory(Folder);
            }
            catch (Exception exception)
            {
                log.ErrorFormat(Resources.ExportDialog_ButtonOkClick_ErrorAtDirectoryCreationWithErrorMessage, exception.Message);
                return false;
            }
            return true;
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            // On failure the dialog stays open, and the reason is only in the log.
            if (!ValidateChoice())
            {
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ButtonBrowseClick(object sender, EventArgs e)
        {
            // The browser starts at the current folder; cancelling it leaves Folder unchanged.
            using (var dialog = new FolderBrowserDialog { SelectedPath = Folder })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Folder = dialog.SelectedPath;
                }
            }
        }
    }
}
