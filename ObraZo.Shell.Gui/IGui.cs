using System;
using System.Collections.Generic;
using ObraZo.Shell.Core;

namespace ObraZo.Shell.Gui
{
    /// <summary>
    /// The user interface of the application: main window, views, selection and gui plugins.
    /// </summary>
    public interface IGui : IDisposable
    {
        IApplication Application { get; }

        IList<GuiPlugin> Plugins { get; }

        IMainWindow MainWindow { get; }

        /// <summary>
        /// Views of the project's data, in the middle of the main window.
        /// </summary>
        IViewList DocumentViews { get; }

        /// <summary>
        /// Views docked around the document views (project tree, properties, messages, ...).
        /// </summary>
        IViewList ToolWindowViews { get; }

        IViewResolver DocumentViewsResolver { get; }

        IGuiCommandHandler CommandHandler { get; }

        /// <summary>
        /// The object selected by the user (in the project tree or a view).
        /// </summary>
        object Selection { get; set; }

        event EventHandler<SelectedItemChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Runs the application, loads and activates the gui plugins and shows the main window.
        /// </summary>
        void Run();

        void Exit();
    }
}
