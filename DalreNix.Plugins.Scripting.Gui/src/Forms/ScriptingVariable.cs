using DalreNix.Plugins.Scripting.Gui.Properties;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public class ScriptingVariable
    {
        public ScriptingVariable(string name, object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Name of the variable.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Value as text.
        /// </summary>
        public string ValueAsText
        {
            get
            {
                // A null value shows the resource text for "not set" rather than an empty string.
                return Value != null ? Value.ToString() : Resources.ScriptingVariable_ValueAsText__not_set_;
            }
            
        }

        /// <summary>
        /// Script value type.
        /// </summary>
        public string Type
        {
            get
            {
                // A null value has no type, so the same "not set" text is shown as for the value.
                return Value != null ? Value.GetType().ToString() : Resources.ScriptingVariable_ValueAsText__not_set_;
            }
        }

        /// <summary>
        /// Actual script value.
        /// </summary>
        public virtual object Value { get; private set; }


    }
}
