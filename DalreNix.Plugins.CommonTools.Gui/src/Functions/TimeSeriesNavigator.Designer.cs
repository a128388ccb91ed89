using System.Drawing;

namespace DalreNix.Plugins.CommonTools.Gui.Forms.Functions {
    partial class TimeSeriesNavigator {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.timeNavigationChart = new ObraZo.Controls.Swf.TimeNavigation.TimeNavigationChart();
            this.panelControls = new DalreNix.Plugins.CommonTools.Gui.Forms.Functions.TimeNavigationControls();
            this.SuspendLayout();
            // 
            // timeNavigationChart
            // 
            this.timeNavigationChart.BackColor = System.Drawing.SystemColors.Window;
            this.timeNavigationChart.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.timeNavigationChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.timeNavigationChart.Location = new System.Drawing.Point(146, 0);
            this.timeNavigationChart.Margin = new System.Windows.Forms.Padding(4);
            this.timeNavigationChart.Name = "timeNavigationChart";
            this.timeNavigationChart.SelectionMode = ObraZo.Utils.TimeSelectionMode.Range;
            this.timeNavigationChart.Size = new System.Drawing.Size(665, 161);
            this.timeNavigationChart.TabIndex = 2;
            this.timeNavigationChart.ViewMode = ObraZo.Controls.Swf.TimeNavigation.ViewMode.Navigator;
            // 
            // panelControls
            // 
            this.panelControls.AutoSize = true;
            this.panelControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelControls.BackColor = System.Drawing.Color.White;
            this.panelControls.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelControls.Location = new System.Drawing.Point(0, 0);
            this.panelControls.Margin = new System.Windows.Forms.Padding(2);
            this.panelControls.MinimumSize = new System.Drawing.Size(146, 0);
            this.panelControls.Name = "panelControls";
            this.panelControls.Navigator = null;
            this.panelControls.Size = new System.Drawing.Size(146, 161);
            this.panelControls.TabIndex = 3;
            // 
            // TimeSeriesNavigator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.timeNavigationChart);
            this.Controls.Add(this.panelControls);
            this.Name = "TimeSeriesNavigator";
            this.Size = new System.Drawing.Size(811, 161);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ObraZo.Controls.Swf.TimeNavigation.TimeNavigationChart timeNavigationChart;
        private TimeNavigationControls panelControls;
    }
}
