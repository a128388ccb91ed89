using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Forms;

namespace DalreNix.Gui.Forms.MainWindow
{
    /// <summary>
    /// Main window: the menu, the ribbons of the gui plugins, the tool windows on the left, right
    /// and bottom, and the document views in the middle.
    /// </summary>
    public class MainWindow : Form, IMainWindow
    {
        private readonly IGui gui;
        private readonly SplitContainer leftAndRest;
        private readonly SplitContainer documentsAndRight;
        private readonly SplitContainer middleAndBottom;
        private readonly Dictionary<IRibbonCommandHandler, Control> ribbonHosts = new Dictionary<IRibbonCommandHandler, Control>();

        public MainWindow(IGui gui)
        {
            this.gui = gui;

            Text = "DalreNix";
            Size = new Size(1200, 800);
            StartPosition = FormStartPosition.CenterScreen;

            DocumentTabs = new TabControl { Dock = DockStyle.Fill };
            LeftTabs = new TabControl { Dock = DockStyle.Fill };
            RightTabs = new TabControl { Dock = DockStyle.Fill };
            BottomTabs = new TabControl { Dock = DockStyle.Fill };

            documentsAndRight = new SplitContainer { Dock = DockStyle.Fill };
            documentsAndRight.Panel1.Controls.Add(DocumentTabs);
            documentsAndRight.Panel2.Controls.Add(RightTabs);

            middleAndBottom = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            middleAndBottom.Panel1.Controls.Add(documentsAndRight);
            middleAndBottom.Panel2.Controls.Add(BottomTabs);

            leftAndRest = new SplitContainer { Dock = DockStyle.Fill };
            leftAndRest.Panel1.Controls.Add(LeftTabs);
            leftAndRest.Panel2.Controls.Add(middleAndBottom);

            Controls.Add(leftAndRest);
            Controls.Add(new ActivityStatusStrip(gui.Application.ActivityRunner));
            MainMenuStrip = CreateMenu();
            Controls.Add(MainMenuStrip);
        }

        public TabControl DocumentTabs { get; private set; }

        /// <summary>
        /// The tool windows get their sizes once the window has its own.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            leftAndRest.SplitterDistance = 260;
            middleAndBottom.SplitterDistance = Math.Max(100, middleAndBottom.Height - 180);
            documentsAndRight.SplitterDistance = Math.Max(100, documentsAndRight.Width - 300);
        }

        public TabControl LeftTabs { get; private set; }

        public TabControl RightTabs { get; private set; }

        public TabControl BottomTabs { get; private set; }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public void SetWaitCursorOn()
        {
            UseWaitCursor = true;
            Cursor = Cursors.WaitCursor;
        }

        public void SetWaitCursorOff()
        {
            UseWaitCursor = false;
            Cursor = Cursors.Default;
        }

        public TabControl GetTabControl(ViewLocation location)
        {
            switch (location)
            {
                case ViewLocation.Left:
                    return LeftTabs;
                case ViewLocation.Right:
                    return RightTabs;
                case ViewLocation.Bottom:
                    return BottomTabs;
                default:
                    return DocumentTabs;
            }
        }

        /// <summary>
        /// Shows the ribbon control of a gui plugin below the menu, in an element host (it is a WPF
        /// element, as WPF views are). Kept out of the callers (no inlining): WPF is only loaded for
        /// a ribbon.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRibbon(IRibbonCommandHandler ribbon)
        {
            var ribbonControl = (System.Windows.FrameworkElement) ribbon.GetRibbonControl();
            // the ribbon control stands in the plugin's own control (its XAML root); an element has
            // one parent, so it leaves that one to be hosted
            var parent = ribbonControl.Parent as System.Windows.Controls.ContentControl;
            if (parent != null)
            {
                parent.Content = null;
            }
            var host = new System.Windows.Forms.Integration.ElementHost { Child = ribbonControl, Dock = DockStyle.Top, AutoSize = true };
            Controls.Add(host);
            // docked after the menu above it, before the views filling the rest
            Controls.SetChildIndex(host, 1);
            ribbonHosts[ribbon] = host;
            ValidateRibbon(ribbon);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveRibbon(IRibbonCommandHandler ribbon)
        {
            var host = (System.Windows.Forms.Integration.ElementHost) ribbonHosts[ribbon];
            ribbonHosts.Remove(ribbon);
            Controls.Remove(host);
            host.Child = null;
            host.Dispose();
        }

        /// <summary>
        /// Sets the ribbons' buttons from the state of their commands and shows the contextual tabs
        /// their plugins ask for (when the active view or the selection changed).
        /// </summary>
        public void ValidateRibbons()
        {
            foreach (var ribbon in ribbonHosts.Keys)
            {
                ValidateRibbon(ribbon);
            }
        }

        /// <summary>
        /// A contextual tab group is shown while its plugin asks for one of its tabs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ValidateRibbon(IRibbonCommandHandler ribbon)
        {
            ribbon.ValidateItems();
            var ribbonControl = ribbon.GetRibbonControl() as Fluent.Ribbon;
            if (ribbonControl == null)
            {
                return;
            }
            foreach (var group in ribbonControl.ContextualGroups)
            {
                var visible = ribbonControl.Tabs.Any(t => t.Group == group && ribbon.IsContextualTabVisible(group.Name, t.Name));
                group.Visibility = visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        private MenuStrip CreateMenu()
        {
            var fileMenu = new ToolStripMenuItem("&File");
            fileMenu.DropDownItems.Add("&New project", null, (s, e) => gui.CommandHandler.CreateNewProject());
            fileMenu.DropDownItems.Add("&Open project...", null, (s, e) => gui.CommandHandler.OpenProject());
            fileMenu.DropDownItems.Add("&Save project", null, (s, e) => gui.CommandHandler.SaveProject());
            fileMenu.DropDownItems.Add("Save project &as...", null, (s, e) => gui.CommandHandler.SaveProjectAs());
            fileMenu.DropDownItems.Add(new ToolStripSeparator());
            fileMenu.DropDownItems.Add("&Import...", null, (s, e) => new GuiImportExportHandler(gui).ImportToSelection());
            fileMenu.DropDownItems.Add("&Export...", null, (s, e) => new GuiImportExportHandler(gui).ExportSelection());
            fileMenu.DropDownItems.Add(new ToolStripSeparator());
            fileMenu.DropDownItems.Add("E&xit", null, (s, e) => gui.Exit());

            var toolsMenu = new ToolStripMenuItem("&Tools");
            toolsMenu.DropDownItems.Add("&Plugins...", null, (s, e) => ShowPluginDialog());

            var menu = new MenuStrip { Dock = DockStyle.Top };
            menu.Items.Add(fileMenu);
            menu.Items.Add(toolsMenu);
            return menu;
        }

        private void ShowPluginDialog()
        {
            using (var dialog = new PluginDialog.PluginDialog(gui))
            {
                dialog.ShowDialog(this);
            }
        }
    }
}
