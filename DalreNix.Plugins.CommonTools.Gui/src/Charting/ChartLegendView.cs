using System;
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Controls.Swf.Charting;
using ObraZo.Shell.Gui;

namespace DalreNix.Plugins.CommonTools.Gui.Forms.Charting
{
    /// <summary>
    /// Tool window listing the chart of the active view and its series; the one clicked becomes
    /// the selection, so its properties show in the property grid.
    /// </summary>
    public class ChartLegendView : UserControl, IView
    {
        private readonly ListBox listBox;
        private IChart chart;

        public ChartLegendView(GuiPlugin guiPlugin) : this(() => guiPlugin.Gui)
        {
        }

        /// <summary>
        /// For the plugin gui of the older generation (series).
        /// </summary>
        public ChartLegendView(IPluginGui pluginGui) : this(() => pluginGui.Gui)
        {
        }

        private ChartLegendView(Func<IGui> getGui)
        {
            listBox = new ListBox { Dock = DockStyle.Fill };
            listBox.SelectedIndexChanged += (s, e) =>
                                                {
                                                    if (listBox.SelectedItem != null && getGui() != null)
                                                    {
                                                        getGui().Selection = listBox.SelectedItem;
                                                    }
                                                };
            Controls.Add(listBox);
        }

        /// <summary>
        /// The chart listed (an IChart).
        /// </summary>
        public object Data
        {
            get { return chart; }
            set
            {
                chart = (IChart) value;
                listBox.Items.Clear();
                if (chart == null)
                {
                    return;
                }
                listBox.Items.Add(chart);
                foreach (var series in chart.Series)
                {
                    listBox.Items.Add(series);
                }
            }
        }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        public void EnsureVisible(object item)
        {
        }
    }
}
