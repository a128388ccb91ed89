using System.Collections.Generic;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// Runs scripts for the application; the scripting plugin takes over the application's runner
    /// and copies its settings.
    /// </summary>
    public interface IScriptRunner
    {
        /// <summary>
        /// Don't add the standard library folders (Lib, DLLs) next to the plugin to the search paths.
        /// </summary>
        bool SkipDefaultLibraries { get; set; }

        /// <summary>
        /// Start the script engine at startup (in a background thread) and let Run wait for it.
        /// </summary>
        bool SkipStartUpSpeedUpUsingSeparateThread { get; set; }

        /// <summary>
        /// Runs the script with the given variables set and returns the variables left after it ran.
        /// </summary>
        IEnumerable<KeyValuePair<string, object>> RunScript(string script, IDictionary<string, object> variables = null);

        /// <summary>
        /// Runs an interactive script console on the standard input and output.
        /// </summary>
        void RunScriptConsole();
    }
}
