/*
 * Generic command that reads and writes a value of type T on the active scripting view through
 * GetFunction and SetFunction; the value to write is the first execute argument, cast to T.
 */
using System;

using ObraZo.Controls;
using ObraZo.Shell.Gui;

using DalreNix.Plugins.Scripting.Gui.Forms;

namespace DalreNix.Plugins.Scripting.Gui.Commands
{
    public class ScriptViewGetSetPropertyCommand<T> : Command, IGuiCommand
    {
        protected override void OnExecute(params object[] arguments)
        {
            SetFunction.Invoke(GetScriptView(), (T) arguments[0]);
        }

        public override bool Enabled
        {
            get { return GetScriptView() != null && SetFunction != null; }
        }

        public T GetValue()
        {
            ScriptingView view = GetScriptView();
            if ((GetFunction != null) && (view != null))
            {
                return GetFunction(view);
            }
            // Without a getter or an active scripting view, a newly created default T is returned;
            // for a reference type T this needs a public parameterless constructor.
            return Activator.CreateInstance<T>();
        }

        public Func<ScriptingView, T> GetFunction { get; set; }

        public Action<ScriptingView, T> SetFunction { get; set; }

        public IGui Gui { get; set; }


        private ScriptingView GetScriptView()
        {
            return Gui == null ? null : Gui.DocumentViews.ActiveView as ScriptingView;
        }
    }
}
