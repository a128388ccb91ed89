/*
 * Wraps a delegate as a shell command that acts on the active scripting view. Both execution and
 * enablement look up the document view currently active in Gui, and they do nothing or report
 * disabled when that view is not a ScriptingView.
 */
using System;

using ObraZo.Controls;
using ObraZo.Shell.Gui;

using DalreNix.Plugins.Scripting.Gui.Forms;

namespace DalreNix.Plugins.Scripting.Gui.Commands
{
    public class ScriptViewActionCommand : Command, IGuiCommand
    {
        public Action<ScriptingView> ScriptViewAction { get; set; }

        public Func<ScriptingView, bool> EnabledCheck { get; set; }

        protected override void OnExecute(params object[] arguments)
        {
            var view = GetScriptView();
            if (view == null)
                return;
            
            ScriptViewAction(view);
        }

        public override bool Enabled
        {
            get
            {
                var view = GetScriptView();
                if (view == null)
                    return false;
                
                // A missing EnabledCheck counts as passing, so only the active view and a set
                // ScriptViewAction decide enablement.
                var doCheck = ((EnabledCheck == null) || EnabledCheck(view));

                return doCheck && (ScriptViewAction != null);
            }
        }

        public IGui Gui { get; set; }

        private ScriptingView GetScriptView()
        {
            return Gui == null ? null : Gui.DocumentViews.ActiveView as ScriptingView;
        }
    }
}
