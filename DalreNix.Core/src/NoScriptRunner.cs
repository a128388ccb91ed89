using System;
using System.Collections.Generic;
using ObraZo.Shell.Core;

namespace DalreNix.Core
{
    /// <summary>
    /// The application's script runner until the scripting plugin takes over: it holds the
    /// settings the plugin copies and runs nothing.
    /// </summary>
    public class NoScriptRunner : IScriptRunner
    {
        public bool SkipDefaultLibraries { get; set; }

        public bool SkipStartUpSpeedUpUsingSeparateThread { get; set; }

        public IEnumerable<KeyValuePair<string, object>> RunScript(string script, IDictionary<string, object> variables = null)
        {
            throw new InvalidOperationException("Scripts can't be run: the scripting plugin is not loaded");
        }

        public void RunScriptConsole()
        {
            throw new InvalidOperationException("Scripts can't be run: the scripting plugin is not loaded");
        }
    }
}
