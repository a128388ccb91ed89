using System;
using System.Drawing;
using System.Windows.Forms;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkImport
{
    /// <summary>
    /// Dialog that runs an action (an import) as soon as it is shown, with a progress bar the
    /// action reports its progress (percent) to, and closes when the action is done. A failing
    /// action is logged.
    /// </summary>
    public class ProgressIndicator : Form
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ProgressIndicator));

        private readonly ProgressBar progressBar;

        public ProgressIndicator()
        {
            Size = new Size(480, 90);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ShowInTaskbar = false;
            progressBar = new ProgressBar { Dock = DockStyle.Fill, Minimum = 0, Maximum = 100 };
            Controls.Add(progressBar);
        }

        /// <summary>
        /// The action run when the dialog is shown.
        /// </summary>
        public Action ActionToRun { get; set; }

        public void ReportProgress(int percentage)
        {
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, percentage));
            progressBar.Refresh();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Refresh();
            try
            {
                if (ActionToRun != null)
                {
                    ActionToRun();
                }
            }
            catch (Exception exception)
            {
                log.Error(string.Format("{0} failed: {1}", Text, exception.Message), exception);
            }
            finally
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
