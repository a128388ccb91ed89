/*
 * Shows an EcologyModelReport as HTML inside an embedded WebBrowser control. Setting Data moves
 * the PropertyChanged subscription from the old report to the new one and rebuilds the page.
 * RefreshReportFile runs on that change event and on load. It replaces the browser with a fresh
 * one, deletes any earlier report.html in the current directory, has ReportGenerator write a new
 * file, then navigates to that file. Dispose removes the subscription so the report no longer
 * calls into a disposed view.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ObraZo.Controls;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.Services;
using log4net;
using ObraZo.Utils;
using ObraZo.Utils.Aop;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public class EcologyModelReportView : UserControl, IView
    {
        /// <summary>
        /// This is a relative name, so Path.GetFullPath resolves it against the process's current
        /// directory and every instance of this view writes the same file.
        /// </summary>
        private const string ReportFileName = "report.html";
        private EcologyModelReport report;
        private IContainer components;

        private WebBrowser webBrowser = new WebBrowser();
        public EcologyModelReportView()
        {
            InitializeComponent();
        }

        public string Title
        {
            get { return report != null? report.Title : ""; }
        }

        public object Data
        {
            get
            {
                return report;
            }
            set
            {
                // Unhooking the old report stops a report that is no longer shown from triggering
                // refreshes.
                if (report != null)
                {
                    report.PropertyChanged -= ReportViewPropertyChanged;
                }
                // A null value is accepted, but any other type throws InvalidCastException.
                report = (EcologyModelReport) value;
                // With a null report the refresh does nothing, so the browser keeps showing the
                // previous report's page.
                RefreshReportFile();
                if (report != null)
                {
                    report.PropertyChanged += ReportViewPropertyChanged; 
                }
            }
        }

        private void ReportViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshReportFile();
        }

        [InvokeRequired]
        private void RefreshReportFile()
        {
            if (report != null)
            {
                if (this.Controls.Contains(webBrowser))
                    this.Controls.Remove(webBrowser);
                // The old control is removed and disposed before the new one is set up and added,
                // so only one browser is ever in Controls.
                webBrowser.Dispose(); webBrowser = new WebBrowser(); SetWebBrowserProperties(webBrowser);
                this.Controls.Add(webBrowser);


                var path = Path.GetFullPath(ReportFileName);

                if (File.Exists(path))
                {
                    try
                    {
                        // A failed delete is swallowed, and the generator then tries to overwrite
                        // the file itself.
                        File.Delete(path);
                    }
                    catch(Exception )
                    {
                    }
                }

                ReportGenerator.GenerateHTMLFile(report, path);
                // If no file exists after generation, the view shows a blank page instead.
                webBrowser.Navigate(File.Exists(path)? path : "about:blank");
            }

        }
        
        private static void SetWebBrowserProperties(WebBrowser webBrowser)
        {
            // Links inside the report can't take the browser away from it after the initial page
            // loads.
            webBrowser.AllowNavigation = false;
            webBrowser.AllowWebBrowserDrop = false;
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.ScriptErrorsSuppressed = true;
            webBrowser.TabIndex = 0;
        }

        public Image Image
        {
            get
            {
                return Properties.Resources.report;
            }
            set
            {
                // The assigned image is ignored, and the getter always returns the report
                // resource.
                ;
            }
        }

        public void EnsureVisible(object item) {}

        public ViewInfo ViewInfo { get; set; }
        protected override void OnLoad(EventArgs e)
        {
            // Regenerates the file when the control loads, even if the Data setter already did so.
            RefreshReportFile();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && report != null)
            {
                report.PropertyChanged -= ReportViewPropertyChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EcologyModelReportView));
            this.SuspendLayout();
            // 
            // EcologyModelReportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EcologyModelReportView";
            this.Size = new System.Drawing.Size(879, 484);
            this.ResumeLayout(false);

        }

        #region IView Members

        bool IView.Visible
        {
            get { return Visible; }
        }


        #endregion
    }
}
