/*
 * Acts as the application's script runner for Python scripts, registers a Script data item and a
 * script exporter, and summarises the classes and functions in Python code. When an application is
 * assigned, the plugin copies the skip flags from the current script runner, installs itself in
 * its place and reads an optional assembly list from its own config file. It may also warm up the
 * Python engine on a static background thread; the application's AfterRun handler then waits for
 * that thread's flag. Each RunScript call builds a new ScriptHost, seeds variables into its scope,
 * executes the code and returns the scope's contents. Walker visits a parsed Python tree and
 * records public functions and classes with their docstrings and line numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Drawing;
using ObraZo.Shell.Core;
using DalreNix.Plugins.Scripting.Properties;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using log4net;
using Mono.Addins;

namespace DalreNix.Plugins.Scripting
{
    /// <summary>
    /// the scripting plugin for DalreNix
    /// </summary>
    [Extension(typeof(IPlugin))]
    public class ScriptingApplicationPlugin : ApplicationPlugin, IScriptRunner
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ScriptingApplicationPlugin));
        /// <summary>
        /// Shared by all instances; once it is non-null, InitializePython does not start another
        /// warm-up thread.
        /// </summary>
        private static Thread initializePythonThread;

        public override string Name
        {
            get { return "Scripting"; }
        }

        public override string DisplayName
        {
            get { return Resources.ScriptingApplicationPlugin_DisplayName_DalreNix_Scripting_Plugin; }
        }

        public override string Description
        {
            get { return Resources.ScriptingApplicationPlugin_Description; }
            
        }

        public override string Version
        {
            get { return GetType().Assembly.GetName().Version.ToString(); }
        }

        public override string FileFormatVersion
        {
            get { return "1.1.0.0"; }
        }

        public override IApplication Application
        {
            get { return base.Application; }
            set
            {
                base.Application = value;
                // Clearing the application ends here, so none of the runner or config setup runs.
                if (value == null) return;

                if(value.ScriptRunner.SkipStartUpSpeedUpUsingSeparateThread)
                {
                    InitializePython();
                    // Yields the time slice in a loop until the background warm-up sets
                    // IsPythonInitialized.
                    Application.AfterRun += () => { while(!IsPythonInitialized) Thread.Sleep(0); };
                }

                // The flags are read from the old ScriptRunner before this instance replaces it;
                // reversing these steps would copy this plugin's own default flags.
                ScriptHost.Application = Application;
                SkipDefaultLibraries = Application.ScriptRunner.SkipDefaultLibraries;
                SkipStartUpSpeedUpUsingSeparateThread = Application.ScriptRunner.SkipStartUpSpeedUpUsingSeparateThread;
                Application.ScriptRunner = this;

                // OpenExeConfiguration with a path reads that path plus ".config", so settings
                // come from the plugin assembly's own config file rather than the host
                // executable's.
                var path = this.GetType().Assembly.Location; 
                log.DebugFormat(Resources.ScriptingApplicationPlugin_Application_Loading_scripting_plugin_settings_from___0__config, path);
                var configuration = System.Configuration.ConfigurationManager.OpenExeConfiguration(path);
                // The assembly list is set only when the key exists; otherwise ScriptHost keeps
                // its current value.
                if (configuration.AppSettings.Settings["assembliesToLoad"] != null)
                {
                    ScriptHost.AssemblyNamesToLoad = configuration.AppSettings.Settings["assembliesToLoad"].Value; 
                }
            }
        }

        public override IEnumerable<DataItemInfo> GetDataItemInfos()
        {
            yield return new DataItemInfo<Script>
                                {
                                    Name = Resources.ScriptingApplicationPlugin_GetDataItemInfos_Script,
                                    Category = Resources.Category_General,
                                    Image = Resources.script_code,
                                    CreateData = owner => new Script {Name = Resources.ScriptingApplicationPlugin_GetDataItemInfos_Script_1}
                                };
        }

        public override IEnumerable<IFileExporter> GetFileExporters()
        {
            yield return new ScriptExporter(); 
        }

        /// <summary>
        /// Written by the warm-up thread and polled by the AfterRun loop.
        /// </summary>
        private static bool IsPythonInitialized { get; set; }
        private static void InitializePython()
        {
            // Skips the work when warm-up has finished or a thread has already been started.
            if (IsPythonInitialized || initializePythonThread != null) return;

            // this is a rough speedup ... it basically forces python to get started in the background,
            // which speeds up the loading time.
            initializePythonThread = new Thread(InitializePythonThread) { Priority = ThreadPriority.BelowNormal };
            initializePythonThread.Start();
        }

        private static void InitializePythonThread()
        {
            var uri = new Uri(typeof(ScriptHost).Assembly.CodeBase);
            var configFilename = Path.GetFullPath(Uri.UnescapeDataString(uri.AbsolutePath)) + ".config";
            // Runtime settings come from the config file next to the assembly that contains
            // ScriptHost.
            var runtime = new ScriptRuntime(ScriptRuntimeSetup.ReadConfiguration(configFilename));
            var engine = runtime.GetEngine("py");
            var scope = engine.CreateScope();
            // Running an empty statement block makes the engine load and compile its
            // infrastructure. The runtime and result are then discarded, and only the warm-up
            // effect remains.
            var source = engine.CreateScriptSourceFromString("", SourceCodeKind.Statements);
            source.Execute(scope);
            IsPythonInitialized = true;
        }

        public override Image Image
        {
            get { return null; }
        }

        public override IEnumerable<Assembly> GetPersistentAssemblies()
        {
            yield return GetType().Assembly;
        }

        public void RunScriptConsole()
        {
            var host = new ScriptHost(false, SkipDefaultLibraries);
            host.Run(new string[] {});
        }

        public void AddAdditionalSearchPath(string path)
        {
            ScriptHost.AdditionalSearchPaths.Add(path);
        }

        public void RemoveAdditionalSearchPath(string path)
        {
            ScriptHost.AdditionalSearchPaths.Remove(path);
        }

        public bool SkipDefaultLibraries { get; set; }
        public bool SkipStartUpSpeedUpUsingSeparateThread { get; set; }

        /// <summary>
        /// Creates a new IronPython engine on every call; no state is shared with the plugin's
        /// script runs.
        /// </summary>
        public static IList<ScriptMemberInfo> GetScriptSummary(string code)
        {
            var engine = global::IronPython.Hosting.Python.CreateEngine();
            return ScriptHost.TryGetSummary(engine, code);
        }

        public IEnumerable<KeyValuePair<string, object>> RunScript(string script, IDictionary<string, object> variables = null)
        {
            log.Info(Resources.ScriptingApplicationPlugin_RunScript_Running_script);
            var host = new ScriptHost(true, SkipDefaultLibraries);
            // A null dictionary runs the script without seeded variables.
            if (variables != null)
            {
                foreach (var variable in variables)
                {
                    // A later key with the same name overwrites the earlier value in the scope.
                    host.Scope.SetVariable(variable.Key, variable.Value);
                }
            }
            host.Execute(script);
            // Messages collected by the host are logged only after execution has returned.
            host.AddMessagesToLog(log);
            // Returns every item in the scope, so seeded variables come back alongside the names
            // the script defined.
            return host.Scope.GetItems();
        }
    }

    /// <summary>
    /// Describes one function or class found in a script, with the line where its definition
    /// starts.
    /// </summary>
    public class ScriptMemberInfo
    {
        public string Name { get; set; }
        public Func<string> GetDocumentation { get; set; }
        public MemberTypes MemberType { get; set; }
        public int LineNumber { get; set; }
        public bool IsError { get; set; }
    }

    /// <summary>
    /// Each override records one entry and then defers to the base walk, so nested definitions such
    /// as methods inside classes are also visited.
    /// </summary>
    internal class Walker : IronPython.Compiler.Ast.PythonWalker
    {
        public readonly IList<ScriptMemberInfo> FunctionDescriptions = new List<ScriptMemberInfo>();
        public readonly IList<ScriptMemberInfo> ClassDescriptions = new List<ScriptMemberInfo>();

        public override bool Walk(IronPython.Compiler.Ast.ClassDefinition node)
        {
            // Missing docstrings become "". Only CRLF pairs are flattened to spaces, so lone LF
            // characters stay in the text.
            var doc = string.IsNullOrEmpty(node.Body.Documentation) ? "" : node.Body.Documentation.Replace("\r\n", " ");
            ClassDescriptions.Add(new ScriptMemberInfo
            {
                Name = node.Name,
                GetDocumentation = () => doc,
                MemberType = MemberTypes.NestedType,
                LineNumber = node.Start.Line
            });
            return base.Walk(node);

        }

        public override bool Walk(IronPython.Compiler.Ast.FunctionDefinition node)
        {
            // Underscore names such as __init__ or _helper are not listed, but their bodies are
            // still walked.
            if (node.Name.StartsWith("_")) return base.Walk(node);
            if (node.IsLambda) return base.Walk(node);
            // For def add(a, b), this gives "add ( a, b )".
            var funcName = string.Format("{0} ( {1} )", node.Name, 
                string.Join(", ", 
            node.Parameters.Select(p => p.Name))); 

            var doc = string.IsNullOrEmpty(node.Body.Documentation) ? "" : node.Body.Documentation.Replace("\r\n", " ");
            FunctionDescriptions.Add(new ScriptMemberInfo
            {
                Name = funcName,
                GetDocumentation = () => doc,
                MemberType = MemberTypes.Method,
                LineNumber = node.Start.Line
            });
            return base.Walk(node);
        }
    }
}
