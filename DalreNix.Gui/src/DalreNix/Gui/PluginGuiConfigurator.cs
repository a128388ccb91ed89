/*
 * Builds a plugin's menus and toolbars from its configuration. AddPluginGuiCommands first records
 * the command and control declarations by id, then walks the menu and toolbar item trees. For each
 * tree it calls AddMenuGroup, which recurses through submenus and turns command and control
 * references into shell items. Commands and controls are created by reflection from the plugin GUI
 * assembly. Texts, tooltips and images are looked up in plugin resources first, then application
 * resources, before the configured defaults are used. The tool bar manager and the IGui are held
 * in static fields that every instance and OnExecuteCommand read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using DalreNix.Core;
using DalreNix.Gui.Commands;
using DalreNix.Gui.Forms;
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Utils.Reflection;
using log4net;
using DalreNix.Gui.Properties;

namespace DalreNix.Gui
{
    /// <summary>
    /// Configurator - asembles GUI
    /// </summary>
    public class PluginGuiConfigurator
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (PluginGuiConfigurator));
        /// <summary>
        /// Static and overwritten by each constructor, so all instances use the manager given to
        /// the most recently constructed configurator.
        /// </summary>
        private static IToolBarManager toolBarManager;
        private IPlugin plugin;
        private IPluginGui pluginGui;        
        /// <summary>
        /// Static so the static OnExecuteCommand can reach the main window; it is set from
        /// pluginGui.Gui in the constructor.
        /// </summary>
        private static IGui gui;

        /// <summary>
        /// Lookup tables keyed by configured id. They are filled by AddPluginGuiCommands and read
        /// by AddMenuGroup when an item refers to a command or control.
        /// </summary>
        private readonly Dictionary<string, pluginCommand> usedCommands = new Dictionary<string, pluginCommand>();
        private readonly Dictionary<string, pluginControl> usedControls = new Dictionary<string, pluginControl>();

        public PluginGuiConfigurator(IPlugin plugin, IPluginGui pluginGui, IToolBarManager toolBarManager)
        {
            Plugin = plugin;
            PluginGui = pluginGui;
            PluginGuiConfigurator.toolBarManager = toolBarManager;
            gui = pluginGui.Gui;
        }

        public IPlugin Plugin
        {
            get { return plugin; }
            set { plugin = value; }
        }

        public IPluginGui PluginGui
        {
            get { return pluginGui; }
            set { pluginGui = value; }
        }

        /// <summary>
        /// Must run before any menu item can resolve its command or control, because the lookup
        /// tables are filled at its start. Any exception, including one from a duplicate id, is
        /// logged and stops the remaining menus and toolbars from being built.
        /// </summary>
        public void AddPluginGuiCommands(plugin pluginConfiguration, IToolBar mainMenu, IPlugin plugin)
        {
            try
            {
                //insert all available commands as a lookup list (including sub commands)
                if (pluginConfiguration.commands != null)
                {
                    foreach (pluginCommand pluginCommand in pluginConfiguration.commands)
                    {
                        // Dictionary.Add throws on a repeated id. That exception jumps to the
                        // catch below, so nothing later in this configuration is added.
                        usedCommands.Add(pluginCommand.id, pluginCommand);
                    }
                }
                if (pluginConfiguration.controls != null)
                {
                    foreach (pluginControl pluginControl in pluginConfiguration.controls)
                    {
                        usedControls.Add(pluginControl.id, pluginControl);
                    }
                }

                // Commands and controls stay registered even when the configuration declares no
                // UI.
                if (pluginConfiguration.ui == null)
                {
                    return;
                }
             
                if(pluginConfiguration.ui.menus!=null)
                {
                    foreach (pluginUIMenu uiMenus in pluginConfiguration.ui.menus)
                    {
                        if (uiMenus.item == null)
                        {
                            continue;
                        }

                        foreach (itemType itemGroup in uiMenus.item)
                        {
                            // Reset for each top-level item, so a separator entry only affects
                            // items nested under the same group.
                            bool beginGroup = false;

                            // Returns null when the group reuses an existing menu, when its item
                            // is a control, or when it is only a separator. In those cases no view
                            // restriction is applied.
                            IMenuItem menu = AddMenuGroup(ref beginGroup, pluginGui, itemGroup, mainMenu);

                            //set activeforviews attribute (IMenuItem/IToolbar has the same interface)
                            if (uiMenus.activeforviewtypes != null && menu != null)
                            {
                                ResolveActiveForViews(plugin, uiMenus.activeforviewtypes, menu.ActiveForViews);
                            }
                        }
                    }
                }

                // add toolbars from plugin config
                if (pluginConfiguration.ui.toolbars != null)
                {
                    foreach (pluginUIToolbar uiToolbars in pluginConfiguration.ui.toolbars)
                    {                        
                        string text = GetText(uiToolbars.name, uiToolbars.text);
                        // The resource "<name>_text" wins over the plain "<name>" resource,
                        // because the first result becomes the default of the second lookup. For
                        // name "Edit" with no resources, the configured text is kept.
                        text = GetText(uiToolbars.name + "_text", text);

                        var toolbar = new ToolBar(toolBarManager) {Name = uiToolbars.name, Text = text};
                        IToolBar mainToolBar = toolbar;
                        // The manager registers the toolbar name, so it must be non-empty.
                        toolBarManager.Add(mainToolBar);
                        
                        if (uiToolbars.activeforviewtypes != null)
                        {
                            ResolveActiveForViews(plugin, uiToolbars.activeforviewtypes, mainToolBar.ActiveForViews);
                        }

                        // Shared across all items of one toolbar, so a separator item sets the
                        // group start of the next item added.
                        bool beginGroup = false;
                        if (uiToolbars.item != null)
                        {
                            foreach (itemType itemGroup in uiToolbars.item)
                            {
                                AddMenuGroup(ref beginGroup, pluginGui, itemGroup, mainToolBar);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, so a broken configuration leaves the GUI partly built
                // rather than failing startup.
                log.Error(e);
            }
        }

        /// <summary>
        /// Resolves each configured class name to a Type and adds it to the given collection. Names
        /// that cannot be resolved are logged and skipped, so the item is simply not restricted to
        /// that view.
        /// </summary>
        private static void ResolveActiveForViews(IPlugin plugin, IEnumerable<viewType> activeforviewsDescriptions, ICollection<Type> ActiveForViewsTypes)
        {
            foreach (viewType viewType in activeforviewsDescriptions)
            {
                Type type = AssemblyUtils.GetTypeByName(viewType.@class);
                if (type == null)
                {
                    log.WarnFormat("View type '{0}' from config '{1}' not found.", viewType, plugin);
                }
                else
                {
                    ActiveForViewsTypes.Add(type);
                }
            }
        }

        /// <summary>
        /// Add menu group to bar
        /// </summary>
        /// <returns>menu</returns>
        private IMenuItem AddMenuGroup(ref bool beginGroup, IPluginGui pGui, itemType itemGroup, IMenuItemCollection<IMenuItem> subMenu)
        {
            // Creates one shell item for itemGroup inside subMenu, or recurses for groups. Only
            // newly created submenus and command items are returned. The ref beginGroup carries a
            // pending separator from one sibling to the next.
            IMenuItem newMenuItem = null;
            
            if (itemGroup.Items != null)
            {
                // Find specified menu item including submenus
                int menuIndex = subMenu.IndexOf(itemGroup.name);
                // If a menu with this name already exists, its children are merged into it instead
                // of creating a second menu.
                if (-1 != menuIndex)
                {
                    IMenuItem menu = subMenu[itemGroup.name];
                    foreach (itemType subGroup in itemGroup.Items)
                    {
                        AddMenuGroup(ref beginGroup, pGui, subGroup, menu);
                    }
                }
                else
                {
                    //not found? create new menu item here (submenu)
                    newMenuItem = new Forms.MenuItem(toolBarManager, itemGroup.name, beginGroup, new PopupCommand(itemGroup.name), null, null);
                    newMenuItem.Text = GetText(itemGroup.name, itemGroup.text);
                    //if itemGroup has no text try to find in resource for menu name + _text...
                    newMenuItem.Text = GetText(itemGroup.name + "_text", newMenuItem.Text);
                    // New submenus are always placed using the 'after' attribute; 'before' is only
                    // honoured for command items below.
                    subMenu.InsertAfter(itemGroup.after, newMenuItem);
                    beginGroup = false;

                    foreach (itemType subItem in itemGroup.Items)
                    {
                        AddMenuGroup(ref beginGroup, pGui, subItem, newMenuItem);
                    }
                }
            } else if (itemGroup.command != null)
            {
                // The lookup uses the full command string as written in the item, including any
                // parenthesised part.
                if (!usedCommands.ContainsKey(itemGroup.command))
                {
                    log.ErrorFormat("Unable to add item '{0}', command '{1}' does not exist.", itemGroup.name, itemGroup.command);
                    return null;
                }
                var pluginCommand = usedCommands[itemGroup.command];

                //if command group has no text try to find the text in resources...
                pluginCommand.category = GetText(itemGroup.command + "_category", pluginCommand.category);

                //if Command is an inline command construct it and set the target to guiPlugin.
                string[] commandParameters = itemGroup.command.Split(new[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
                // The part before '(' names a type in the "<assembly name>.Commands" namespace of
                // the plugin GUI assembly. For example, "Open(x)" splits to ["Open","x"], and only
                // "Open" is used.
                Type commandType = pGui.GetType().Assembly.GetType(pGui.GetType().Assembly.GetName().Name + ".Commands." + commandParameters[0]);

                if ((commandType == null) && (commandType == null))
                {
                    log.ErrorFormat("Command '{0}' not found in '{1}.Commands'", commandParameters[0], pGui);
                    return null;
                }
                // Requires a public parameterless constructor; the parenthesised part is not
                // passed to it.
                var command = (ICommand) Activator.CreateInstance(commandType);
                if (command is IPluginGuiCommand)
                {
                    IPluginGuiCommand pluginGuiCommand = (IPluginGuiCommand) command;
                    // Gives plugin GUI commands access to the plugin GUI held by this
                    // configurator.
                    pluginGuiCommand.PluginGui = pluginGui;
                }

                LoadImage(pluginCommand, command);

                // Clicks go through OnExecuteCommand so toolbar state is refreshed around each
                // execution.
                newMenuItem = new Forms.MenuItem(toolBarManager, itemGroup.name, beginGroup, command, (s, e) => OnExecuteCommand(command), pluginCommand);

                // Item text takes precedence over command text. If neither is set, the menu item
                // keeps the text its constructor gave it.
                if (itemGroup.text != null)
                {
                    newMenuItem.Text = GetText(itemGroup.name, itemGroup.text);
                    //if itemGroup has no text try to find in resource for menu name + _text...
                    newMenuItem.Text = GetText(itemGroup.name + "_text", newMenuItem.Text);
                }
                else if (pluginCommand.text != null)
                {
                    newMenuItem.Text = GetText(pluginCommand.id, pluginCommand.text);
                    //if pluginCommand has no text try to find in resource for menu name + _text...
                    newMenuItem.Text = GetText(pluginCommand.id + "_text", newMenuItem.Text);
                }

                //if command has no tooltip try to find in resource for name + _tooltip...
                if (pluginCommand.tooltip != null)
                {
                    newMenuItem.Tooltip = GetText(pluginCommand.id + "_tooltip", pluginCommand.tooltip);
                }

                // When both 'before' and 'after' are set, 'before' wins.
                if (itemGroup.before != null)
                {
                    subMenu.InsertBefore(itemGroup.before, newMenuItem);
                }
                else
                {
                    subMenu.InsertAfter(itemGroup.after, newMenuItem);
                }

                beginGroup = false;
            } else if (itemGroup.control != null)
            {
                if (!usedControls.ContainsKey(itemGroup.control))
                {
                    log.ErrorFormat("Unable to add item '{0}', control '{1}' does not exist.", itemGroup.name, itemGroup.control);
                    return null;
                }
                pluginControl pluginControl = usedControls[itemGroup.control];
                string[] ControlParameters = itemGroup.control.Split(new[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
                // Resolved the same way as commands, but in the "<assembly name>.Controls"
                // namespace.
                Type controlType = pGui.GetType().Assembly.GetType(pGui.GetType().Assembly.GetName().Name + ".Controls." + ControlParameters[0]);
                if (controlType == null)
                {
                    log.ErrorFormat("Control '{0}' not found in '{1}.Controls'", ControlParameters[0], pGui);
                    return null;
                }
                IControl control = (IControl) Activator.CreateInstance(controlType);
                
                // The IGui is injected only if the control type exposes a public settable Gui
                // property.
                PropertyInfo guiPropertyInfo = controlType.GetProperty("Gui");
                if (guiPropertyInfo != null)
                {
                    MethodInfo guiPropertySetter = guiPropertyInfo.GetSetMethod();
                    if (guiPropertySetter != null)
                    {
                        guiPropertySetter.Invoke(control, new object[] {gui});
                    }
                }

                LoadImage(pluginControl, control);

                // Requires every configured control to implement IComboBoxControl; the combo item
                // wraps it for the toolbar.
                IComboBoxControl comboBoxControl = (IComboBoxControl) control;
                MenuComboItem newMenuComboItem = new MenuComboItem(toolBarManager, itemGroup.name, beginGroup, comboBoxControl, pluginControl);

                if (itemGroup.text != null)
                {
                    newMenuComboItem.Text = GetText(itemGroup.name, itemGroup.text);
                }

                // newMenuItem stays null for controls, so the caller gets null back for a control
                // item.
                subMenu.InsertAfter(itemGroup.after, newMenuComboItem);

                beginGroup = false;
            }
            else
            {
                // This creates the separator line
                beginGroup = true;
            }
            // A separator item returns null and only sets beginGroup for the next sibling.
            return newMenuItem;
        }

        private void LoadImage(pluginCommand pluginCommand, ICommand tordanexShellCommand)
        {
            tordanexShellCommand.Image = LoadImage(pluginCommand.image);
        }

        private void LoadImage(pluginControl pluginControl, IControl tordanexShellControl)
        {
            ((IView) tordanexShellControl).Image = LoadImage(pluginControl.image);
        }

        /// <summary>
        /// Returns null when no image is configured. A name whose extension is one of the listed
        /// types, matched case-sensitively, is loaded as a file next to the plugin GUI assembly.
        /// Any other name is treated as a resource key. Load failures yield the error image.
        /// </summary>
        private Image LoadImage(string imageName)
        {
            if (imageName != null)
            {
                // Requires the dot after the first character, so a name like ".png" is treated as
                // a resource key.
                if (imageName.LastIndexOf(".") > 0)
                {
                    string[] knownImageTypes = { "gif", "png", "jpg", "bmp", "tif", "tiff" };
                    string extension = imageName.Substring(imageName.LastIndexOf(".") + 1);

                    foreach (string knownType in knownImageTypes)
                    {
                        if (knownType == extension)
                        {
                            string filename = "";
                            try
                            {
                                filename = Path.GetDirectoryName(pluginGui.GetType().Assembly.Location);
                                // For "icons/open.png", the file is read from an icons folder
                                // beside the plugin GUI assembly.
                                filename = Path.Combine(filename, imageName);
                                return Image.FromFile(filename);
                            }
                            catch (IOException ex)
                            {
                                log.Warn("Error loading image file: '" + filename + "' (" + pluginGui + ")", ex);                                    
                                return Resources.error;
                            }
                        }
                    }
                }
                // Any "localresource:" marker is removed before the plugin resource lookup. The
                // global lookup below starts again from the original name.
                string localResourceName = imageName.Replace("localresource:", "");
                Image localResource = plugin.Resources.GetObject(localResourceName) as Image;
                if(localResource == null)
                {
                    string globalResourceName = imageName.Replace("globalresource:", "");
                    Image globalResource = plugin.Application.Resources.GetObject(globalResourceName) as Image;
                    if(globalResource == null)
                    {
                        log.WarnFormat("Error loading image file: '{0}' ({1})", imageName, pluginGui);
                        return Resources.error;
                    }
                    return globalResource;
                }
                return localResource;
            }
            return null;
        }

        /// <summary>
        /// Returns the first non-empty string among the plugin resource, then the application
        /// resource, for name; otherwise defaultText, which may be null.
        /// </summary>
        private string GetText(string name, string defaultText)
        {
            if (!string.IsNullOrEmpty(plugin.Resources.GetString(name)))
            {
                return plugin.Resources.GetString(name);
            }
            if (!string.IsNullOrEmpty(plugin.Application.Resources.GetString(name)))
            {
                return plugin.Application.Resources.GetString(name);
            }
            return defaultText;
        }

        /// <summary>
        /// Toolbars are validated before and after execution, so enabled and checked states match
        /// the state both before and after the command runs.
        /// </summary>
        private static void OnExecuteCommand(ICommand command)
        {
            gui.MainWindow.ValidateToolbars();
            command.Execute();
            gui.MainWindow.ValidateToolbars();
        }
    }
}
