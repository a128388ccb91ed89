/*
 * Builds a dialog that stacks one status control per plugin in a scrolling, single-column panel,
 * with the application's plugins listed ahead of the gui's plugins.
 */
using System.Linq;
using System.Windows.Forms;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;

namespace DalreNix.Gui.Forms.PluginDialog
{
    /// <summary>
    /// The plugins of the application and of the gui, each with its enable / disable button.
    /// </summary>
    public class PluginDialog : Form
    {
        public PluginDialog(IGui gui)
        {
            Text = "Plugins";
            Width = 380;
            Height = 420;
            StartPosition = FormStartPosition.CenterParent;

            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
            // Cast brings both collections to IPlugin so Concat can join them.
            foreach (var plugin in gui.Application.Plugins.Cast<IPlugin>().Concat(gui.Plugins.Cast<IPlugin>()))
            {
                // The as-cast leaves GuiPlugin null for any plugin that is not a GuiPlugin.
                panel.Controls.Add(new PluginStatusControl(plugin) { GuiPlugin = plugin as GuiPlugin, Width = 330 });
            }
            Controls.Add(panel);
        }
    }
}
