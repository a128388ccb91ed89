/*
 * Represents a watch expression whose value comes from running its Name through a script host and
 * is then cached until Refresh clears it. When running it yields null, any error text the host
 * reports becomes the value.
 */
using DalreNix.Plugins.Scripting;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public class WatchScriptingVariable : ScriptingVariable
    {
        public WatchScriptingVariable(string name, ScriptHost host): base(name, null)
        {
            ScriptHost = host;
        }

        public override string Name { get; set; }
        
        private object value;
        public override object Value
        {
            get
            {
                // Only a non-null result is cached, so a null outcome with no error text is run
                // again on every read.
                if (value != null) return value;
                if (ScriptHost == null || string.IsNullOrEmpty(Name))
                    return null;
                value = ScriptHost.TryToExecuteStatement(Name);
                if (value == null)
                {
                    var errorString = ScriptHost.ReadError();
                    if(!string.IsNullOrEmpty(errorString))
                    {
                        value = errorString;
                    }                     
                }

                return value;
            }
        }

        /// <summary>
        /// Clearing the cache makes the next Value read run the expression again, while changing
        /// Name alone keeps the old cached value.
        /// </summary>
        public void Refresh()
        {
            value = null;
            UpToDate = true;
        }

        public bool UpToDate { get; set; }

        public ScriptHost ScriptHost { get; set; }
    }
}
