using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.Scripting.Gui.Forms;
using DalreNix.Plugins.Scripting.Gui.Properties;
using log4net;
using Mono.Addins;

namespace DalreNix.Plugins.Scripting.Gui
{
    /// <summary>
    /// Gui of the scripting plugin: scripts are edited, run and debugged in the script editor
    /// (with code completion), whose documentation key opens the documentation pages found in the
    /// doc folder beside the plugin; scripts reach the gui as the variable Gui.
    /// </summary>
    [Extension(typeof(IPlugin))]
    public class ScriptingGuiPlugin : GuiPlugin
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ScriptingGuiPlugin));

        public override string Name
        {
            get { return "ScriptingGuiPlugin"; }
        }

        public override string DisplayName
        {
            get { return Resources.ScriptingGuiPlugin_DisplayName_DalreNix_Scripting_Plugin__UI_; }
        }

        public override string Description
        {
            get { return Resources.General_Description; }
        }

        public override string FileFormatVersion
        {
            get { return "1.1.0.0"; }
        }

        public override Image Image
        {
            get { return Resources.python_logo; }
        }

        /// <summary>
        /// The gui is also handed to the script host, whose scripts see it as Gui.
        /// </summary>
        public override IGui Gui
        {
            get { return base.Gui; }
            set
            {
                base.Gui = value;
                ScriptHost.Gui = value;
            }
        }

        public override IEnumerable<ViewInfo> GetViewInfoObjects()
        {
            yield return new ViewInfo<Script, ScriptingView>
                             {
                                 Description = Resources.ScriptingGuiPlugin_GetViewInfoObjects_Script_Editor__with_code_completion_,
                                 Image = Resources.script_code,
                                 AfterCreate = (view, script) =>
                                                   {
                                                       view.AllowDebugging = true;
                                                       view.ShowProperties = o => Gui.Selection = o;
                                                       view.OpenDocumentation = OpenDocumentation;
                                                   }
                             };
        }

        public override IEnumerable<PropertyInfo> GetPropertyInfos()
        {
            yield return new PropertyInfo { ObjectType = typeof(ScriptMemberInfo), PropertyType = typeof(ScriptMemberInfoProperties) };
        }

        /// <summary>
        /// Opens the documentation page (a file name) from the doc folder beside the plugin as a
        /// web link view.
        /// </summary>
        private void OpenDocumentation(string fileName)
        {
            var folder = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "doc");
            var path = Path.Combine(folder, fileName);
            if (!File.Exists(path))
            {
                log.WarnFormat(Resources.ScriptingGuiPlugin_GetViewInfoObjects_Could_not_find_documentation_file__0_, path);
                return;
            }
            Gui.DocumentViewsResolver.OpenViewForData(new Url(Resources.ScriptingGuiPlugin_GetViewInfoObjects_DalreNix_Documentation, path));
        }
    }
}
