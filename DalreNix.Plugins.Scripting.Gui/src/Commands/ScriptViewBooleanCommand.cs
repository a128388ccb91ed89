/*
 * Exposes one boolean setting of the active scripting view as a checkable GUI command. The caller
 * supplies Gui and the GetBoolean and SetBoolean delegates, and the command reads or writes
 * through them only while the active document view is a ScriptingView.
 */
using System;
using ObraZo.Controls;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.Scripting.Gui.Forms;

namespace DalreNix.Plugins.Scripting.Gui.Commands
{
    public class ScriptViewBooleanCommand:Command, IGuiCommand
    {
        /// <summary>
        /// Running the command does nothing; the value changes only through the Checked setter.
        /// </summary>
        protected override void OnExecute(params object[] arguments)
        {
        }
        public override bool Enabled
        {
            get
            {
                return GetScriptView() != null;
            }
        }

        public Func<ScriptingView, bool> GetBoolean { get; set; }
        public Action<ScriptingView, bool> SetBoolean { get; set; }

        public IGui Gui { get; set; }
        public bool Checked
        {
            get
            {
                var scriptView = GetScriptView();
                return (scriptView != null) && (GetBoolean != null) && GetBoolean(scriptView);
            }
            set
            {
                var scriptView = GetScriptView();
                // With no scripting view or no setter, the assignment is silently dropped.
                if ((scriptView == null) || (SetBoolean == null)) return;
                SetBoolean(scriptView, value);
            }
        }

        private ScriptingView GetScriptView()
        {
            // Returns null when Gui is unset or the active view is another kind of view, which
            // also disables the command.
            return Gui == null ? null : Gui.DocumentViews.ActiveView as ScriptingView;
        }
    }
}
