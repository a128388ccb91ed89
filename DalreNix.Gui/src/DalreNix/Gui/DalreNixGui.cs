/*
 * Builds the gui on top of the core application. Run starts the application if it is not running
 * yet, creates the main window with its document and tool window lists, and puts the message
 * window and property grid in place before loading the gui plugins. Each enabled plugin first
 * registers its view and property infos, and only then is activated and given its ribbon.
 * Per-plugin dictionaries keep what each plugin registered, so DeactivatePlugin can take exactly
 * that back out and a later activation reuses it. Closing the main window deactivates the gui
 * plugins and exits the application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalreNix.Core;
using DalreNix.Gui.Forms;
using DalreNix.Gui.Forms.CompositeModelDesigner;
using DalreNix.Gui.Forms.MainWindow;
using DalreNix.Gui.Forms.MessageWindow;
using DalreNix.Gui.Forms.ViewManager;
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Forms;
using ObraZo.Utils.Collections;
using log4net;

namespace DalreNix.Gui
{
    /// <summary>
    /// The gui of the application: runs the application, loads the gui plugins, registers their
    /// views and property infos, activates them and shows the main window with the messages, the
    /// properties of the selection and the plugins' ribbons.
    /// </summary>
    public class DalreNixGui : IGui
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DalreNixGui));

        private readonly DalreNixApplication application;
        private readonly List<GuiPlugin> plugins = new List<GuiPlugin>();
        private readonly List<PropertyInfo> propertyInfos = new List<PropertyInfo>();
        /// <summary>
        /// A plugin has a key here only once its infos have loaded; the plugin is asked once and
        /// the lists are reused on every later activation.
        /// </summary>
        private readonly Dictionary<GuiPlugin, List<ViewInfo>> viewInfosOfPlugins = new Dictionary<GuiPlugin, List<ViewInfo>>();
        private readonly Dictionary<GuiPlugin, List<PropertyInfo>> propertyInfosOfPlugins = new Dictionary<GuiPlugin, List<PropertyInfo>>();
        /// <summary>
        /// A plugin maps to null when it has no ribbon or its ribbon failed to load, so it is not
        /// asked again.
        /// </summary>
        private readonly Dictionary<GuiPlugin, IRibbonCommandHandler> ribbonsOfPlugins = new Dictionary<GuiPlugin, IRibbonCommandHandler>();
        private object selection;

        public event EventHandler<SelectedItemChangedEventArgs> SelectionChanged;

        public DalreNixGui(DalreNixApplication application)
        {
            this.application = application;
        }

        public IApplication Application
        {
            get { return application; }
        }

        public IList<GuiPlugin> Plugins
        {
            get { return plugins; }
        }

        public MainWindow MainWindow { get; private set; }

        IMainWindow IGui.MainWindow
        {
            get { return MainWindow; }
        }

        public IViewList DocumentViews { get; private set; }

        public IViewList ToolWindowViews { get; private set; }

        public IViewResolver DocumentViewsResolver { get; private set; }

        public IGuiCommandHandler CommandHandler { get; private set; }

        public IList<PropertyInfo> PropertyInfos
        {
            get { return propertyInfos; }
        }

        public object Selection
        {
            get { return selection; }
            set
            {
                // Reference comparison: setting the same object again raises no SelectionChanged,
                // but a different object that is equal does raise it.
                if (selection == value)
                {
                    return;
                }
                selection = value;
                if (SelectionChanged != null)
                {
                    SelectionChanged(this, new SelectedItemChangedEventArgs(value));
                }
            }
        }

        public void Run()
        {
            // An application that is already running is reused; otherwise it is run here, and it
            // can be run only once.
            if (!application.IsRunning)
            {
                application.Run();
            }

            MainWindow = new MainWindow(this);
            // Closing the window deactivates the gui plugins before the application deactivates
            // its own plugins and closes the project.
            MainWindow.FormClosed += (s, e) =>
                                         {
                                             DeactivatePlugins();
                                             application.Exit();
                                         };
            DocumentViews = new ViewList(MainWindow.GetTabControl, ViewLocation.Document);
            ToolWindowViews = new ViewList(MainWindow.GetTabControl, ViewLocation.Left);
            DocumentViewsResolver = new ViewResolver(DocumentViews);
            CommandHandler = new GuiCommandHandler(this);
            // Plugins hear about added and removed document views; changes of the active view or
            // of the selection make the main window check its ribbons again.
            DocumentViews.CollectionChanged += DocumentViewsCollectionChanged;
            DocumentViews.ActiveViewChanged += (s, e) => MainWindow.ValidateRibbons();
            SelectionChanged += (s, e) => MainWindow.ValidateRibbons();

            var messageWindow = new MessageWindow();
            ToolWindowViews.Add(messageWindow, ViewLocation.Bottom);
            // Setting the window flushes the messages the appender kept earlier, startup logging
            // included.
            MessageWindowLogAppender.MessageWindow = messageWindow;
            var propertyGridView = new PropertyGridView(this, propertyInfos);
            ToolWindowViews.Add(propertyGridView, ViewLocation.Right);

            // Gui plugins are loaded with the application's filter setting and get this gui before
            // anything else happens to them.
            foreach (var plugin in application.LoadPlugins<GuiPlugin>())
            {
                plugin.Gui = this;
                plugins.Add(plugin);
            }

            // Because of &&, a disabled plugin never has its infos asked for; a plugin whose infos
            // fail to load is dropped here and never activated.
            var enabledPlugins = plugins.Where(p => !application.IsPluginDisabled(p) && AddViewAndPropertyInfos(p)).ToList();
            // the model designer of composite models, after the plugins' views of their own composite models
            foreach (var viewInfo in new CompositeAcitvityDesignerViewProvider { Gui = this }.GetViewInfoObjects())
            {
                DocumentViewsResolver.ViewInfos.Add(viewInfo);
            }
            // All enabled plugins register their views before the first one is activated.
            foreach (var plugin in enabledPlugins)
            {
                log.DebugFormat("Activating gui plugin '{0}'...", plugin.Name);
                plugin.Activate();
                AddRibbon(plugin);
            }
            // the start's tool windows in front: the messages, the properties and the project's tree
            ToolWindowViews.ActiveView = messageWindow;
            ToolWindowViews.ActiveView = propertyGridView;
            // The first tool window showing the project is chosen; without one, the property grid
            // stays in front.
            ToolWindowViews.ActiveView = ToolWindowViews.AllViews.FirstOrDefault(v => Equals(v.Data, application.Project)) ?? propertyGridView;

            MainWindow.Show();
            // Raises SelectionChanged, so the ribbons are checked against the open project once
            // the window is shown.
            Selection = application.Project;
            log.InfoFormat("{0} gui plugin(s) active", plugins.Count(p => p.IsActive));
        }

        public void Exit()
        {
            // Close raises FormClosed, whose handler already exits the application; the
            // application.Exit below then returns at once because the application is no longer
            // running.
            if (MainWindow != null && !MainWindow.IsDisposed)
            {
                MainWindow.Close();
            }
            application.Exit();
        }

        public void Dispose()
        {
            // The appender is detached first, so later log messages are kept as pending instead of
            // going to a window that is about to be disposed.
            MessageWindowLogAppender.MessageWindow = null;
            DeactivatePlugins();
            if (MainWindow != null && !MainWindow.IsDisposed)
            {
                MainWindow.Dispose();
            }
        }

        /// <summary>
        /// Activates a gui plugin (Tools > Plugins): its views and property infos are registered and
        /// its ribbon is shown. A plugin whose views can not be loaded here stays inactive.
        /// </summary>
        public void ActivatePlugin(GuiPlugin plugin)
        {
            // A plugin whose infos cannot be loaded is not activated and gets no ribbon.
            if (!AddViewAndPropertyInfos(plugin))
            {
                return;
            }
            plugin.Activate();
            AddRibbon(plugin);
        }

        /// <summary>
        /// Deactivates a gui plugin: its document views close, its views, property infos and ribbon
        /// go with it.
        /// </summary>
        public void DeactivatePlugin(GuiPlugin plugin)
        {
            plugin.Deactivate();
            var viewInfos = viewInfosOfPlugins[plugin];
            // ToList copies the matching views first, because removing them changes DocumentViews
            // while it is being walked.
            foreach (var view in DocumentViews.Where(v => viewInfos.Contains(v.ViewInfo)).ToList())
            {
                DocumentViews.Remove(view);
            }
            foreach (var viewInfo in viewInfos)
            {
                DocumentViewsResolver.ViewInfos.Remove(viewInfo);
            }
            foreach (var propertyInfo in propertyInfosOfPlugins[plugin])
            {
                propertyInfos.Remove(propertyInfo);
            }
            // A null entry means no ribbon was added for this plugin.
            if (ribbonsOfPlugins[plugin] != null)
            {
                MainWindow.RemoveRibbon(ribbonsOfPlugins[plugin]);
            }
        }

        /// <summary>
        /// Registers the view and property infos of the plugin (asked once); false, with a warning,
        /// for a plugin whose views can not be loaded, e.g. one with WPF views under Mono (no WPF
        /// assemblies).
        /// </summary>
        private bool AddViewAndPropertyInfos(GuiPlugin plugin)
        {
            // Only the first successful call asks the plugin; after a failure nothing is stored,
            // so the next call asks again.
            if (!viewInfosOfPlugins.ContainsKey(plugin))
            {
                try
                {
                    var viewInfos = plugin.GetViewInfoObjects().ToList();
                    propertyInfosOfPlugins[plugin] = plugin.GetPropertyInfos().ToList();
                    // Stored last, so a key in viewInfosOfPlugins means both lists are there.
                    viewInfosOfPlugins[plugin] = viewInfos;
                }
                catch (Exception e)
                {
                    // Only missing types or assembly files count as 'cannot be loaded here'; every
                    // other exception goes on to the caller.
                    if (!(e is TypeLoadException) && !(e is System.IO.FileNotFoundException))
                    {
                        throw;
                    }
                    log.WarnFormat("Gui plugin '{0}' is not used here, its views can not be loaded: {1}", plugin.Name, e.Message);
                    return false;
                }
            }
            // Every call adds the stored infos to the resolver and the property list again.
            foreach (var viewInfo in viewInfosOfPlugins[plugin])
            {
                DocumentViewsResolver.ViewInfos.Add(viewInfo);
            }
            propertyInfos.AddRange(propertyInfosOfPlugins[plugin]);
            return true;
        }

        /// <summary>
        /// Shows the ribbon of the plugin, if it has one, in the main window (asked once). A WPF
        /// ribbon can not be loaded under Mono: it is left out with a warning.
        /// </summary>
        private void AddRibbon(GuiPlugin plugin)
        {
            IRibbonCommandHandler ribbon;
            // TryGetValue leaves ribbon null on a miss; it stays null if the getter fails, and
            // that null is stored.
            if (!ribbonsOfPlugins.TryGetValue(plugin, out ribbon))
            {
                try
                {
                    ribbon = plugin.RibbonCommandHandler;
                }
                catch (Exception e)
                {
                    if (!(e is TypeLoadException) && !(e is System.IO.FileNotFoundException))
                    {
                        throw;
                    }
                    log.WarnFormat("The ribbon of gui plugin '{0}' is not shown here, it can not be loaded: {1}", plugin.Name, e.Message);
                }
                ribbonsOfPlugins[plugin] = ribbon;
            }
            if (ribbon != null)
            {
                MainWindow.AddRibbon(ribbon);
            }
        }

        private void DeactivatePlugins()
        {
            foreach (var plugin in plugins.Where(p => p.IsActive))
            {
                plugin.Deactivate();
            }
        }

        private void DocumentViewsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // view is null when the item is not an IView; only Add and Remove reach the plugins,
            // and only active plugins hear them.
            var view = e.Item as IView;
            foreach (var plugin in plugins.Where(p => p.IsActive))
            {
                if (e.Action == NotifyCollectionChangeAction.Add)
                {
                    plugin.OnViewAdded(view);
                }
                else if (e.Action == NotifyCollectionChangeAction.Remove)
                {
                    plugin.OnViewRemoved(view);
                }
            }
        }
    }
}
