using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ObraZo.Controls.Swf
{
    /// <summary>
    /// A dialog leading the user through pages: a welcome page, the added pages, and a last page;
    /// Finish closes it with OK. A page that is an IWizardPage decides whether Next and Finish may
    /// be done.
    /// </summary>
    public class WizardDialog : Form, IView
    {
        private readonly List<Control> pages = new List<Control>();
        private readonly List<string> pageTitles = new List<string>();
        private readonly List<string> pageDescriptions = new List<string>();
        private readonly Label titleLabel;
        private readonly Label descriptionLabel;
        private readonly Panel pagePanel;
        private readonly Label messageLabel;
        private readonly Button previousButton;
        private readonly Button nextButton;
        private readonly Button finishButton;
        private int pageIndex = -1;

        public WizardDialog()
        {
            Size = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;

            titleLabel = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(Font, FontStyle.Bold) };
            descriptionLabel = new Label { Dock = DockStyle.Top, Height = 24 };
            pagePanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8) };
            messageLabel = new Label { Dock = DockStyle.Fill };

            var buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            finishButton = new Button { Text = "Finish" };
            nextButton = new Button { Text = "Next >" };
            previousButton = new Button { Text = "< Previous" };
            buttonPanel.Controls.AddRange(new Control[] { cancelButton, finishButton, nextButton, previousButton });
            CancelButton = cancelButton;
            previousButton.Click += (s, e) => MovePrevious();
            nextButton.Click += (s, e) => MoveNext();
            finishButton.Click += (s, e) => Finish();

            Controls.Add(pagePanel);
            Controls.Add(descriptionLabel);
            Controls.Add(titleLabel);
            Controls.Add(buttonPanel);
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public string WelcomeMessage { get; set; }

        public string FinishedPageMessage { get; set; }

        /// <summary>
        /// The importer or exporter the wizard sets up.
        /// </summary>
        public virtual object Data { get; set; }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        /// <summary>
        /// The index of the shown page: -1 for the welcome page, the number of pages for the last.
        /// </summary>
        public int CurrentPageIndex
        {
            get { return pageIndex; }
        }

        public void EnsureVisible(object item)
        {
        }

        public void AddPage(Control page, string title, string description)
        {
            pages.Add(page);
            pageTitles.Add(title);
            pageDescriptions.Add(description);
            page.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// The page to show after the page moving forward, counting the welcome page as 0 (the
        /// added pages from 1, the last page after them); -1 for the next page in order.
        /// </summary>
        protected virtual int FindNextPageIndexMovingForward(int previousPageIndex)
        {
            return -1;
        }

        /// <summary>
        /// The page to show before the page moving backward (counted as when moving forward); -1
        /// for the previous page in order.
        /// </summary>
        protected virtual int FindNextPageIndexMovingBackward(int previousPageIndex)
        {
            return -1;
        }

        /// <summary>
        /// Called when a page (index as CurrentPageIndex) is about to be shown.
        /// </summary>
        protected virtual void OnPageShowing(int index)
        {
        }

        /// <summary>
        /// Called when the user finished the wizard, before it closes with OK.
        /// </summary>
        protected virtual void OnDialogFinished()
        {
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            ShowPage();
        }

        private IWizardPage CurrentWizardPage
        {
            get { return pageIndex >= 0 && pageIndex < pages.Count ? pages[pageIndex] as IWizardPage : null; }
        }

        private void MoveNext()
        {
            if (pageIndex >= pages.Count || (CurrentWizardPage != null && !CurrentWizardPage.CanDoNext()))
            {
                return;
            }
            var next = FindNextPageIndexMovingForward(pageIndex + 1);
            pageIndex = System.Math.Min(next < 0 ? pageIndex + 1 : next - 1, pages.Count);
            ShowPage();
        }

        private void MovePrevious()
        {
            if (pageIndex < 0 || (CurrentWizardPage != null && !CurrentWizardPage.CanDoPrevious()))
            {
                return;
            }
            var previous = FindNextPageIndexMovingBackward(pageIndex + 1);
            pageIndex = System.Math.Max(previous < 0 ? pageIndex - 1 : previous - 1, -1);
            ShowPage();
        }

        private void Finish()
        {
            if (CurrentWizardPage != null && !CurrentWizardPage.CanFinish())
            {
                return;
            }
            OnDialogFinished();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ShowPage()
        {
            OnPageShowing(pageIndex);
            pagePanel.Controls.Clear();
            if (pageIndex < 0 || pageIndex >= pages.Count)
            {
                titleLabel.Text = Title;
                descriptionLabel.Text = "";
                messageLabel.Text = pageIndex < 0 ? WelcomeMessage : FinishedPageMessage;
                pagePanel.Controls.Add(messageLabel);
            }
            else
            {
                titleLabel.Text = pageTitles[pageIndex];
                descriptionLabel.Text = pageDescriptions[pageIndex];
                pagePanel.Controls.Add(pages[pageIndex]);
            }
            UpdateNavigationButtons();
        }

        /// <summary>
        /// Enables the buttons for the page shown (e.g. after a page changed what it allows).
        /// </summary>
        protected void UpdateNavigationButtons()
        {
            previousButton.Enabled = pageIndex >= 0;
            nextButton.Enabled = pageIndex < pages.Count;
            finishButton.Enabled = pageIndex == pages.Count || (pageIndex == pages.Count - 1 && CurrentWizardPage != null);
        }
    }
}
