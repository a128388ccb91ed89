/*
 * Wraps an IronPython runtime so the application can run Python code, call into Python objects,
 * and use the same engine as an interactive console through the ConsoleHost overrides.
 * CreateRunTime builds the runtime, engine and a single shared scope: it injects the static Gui
 * and Application values as builtins, loads matching assemblies, and, when enabled, sends script
 * output to two in-memory streams. The execute and invoke methods all run against that scope, so
 * names defined by one call stay visible to later calls until ClearAllCachedVariables rebuilds
 * everything. Errors either propagate or are stored in ErrorFromLastExecution, which ReadError and
 * AddMessagesToLog later report. UpdateModules compares file timestamps between calls to reload
 * imported modules that have changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using ObraZo.Shell.Core;
using ObraZo.Utils.Reflection;
using DalreNix.Plugins.Scripting.Properties;
using IronPython;
using IronPython.Hosting;
using IronPython.Runtime;
using IronPython.Runtime.Types;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using Microsoft.Scripting.Hosting.Providers;
using Microsoft.Scripting.Hosting.Shell;
using Microsoft.Scripting.Runtime;
using log4net;
using ErrorSink = Microsoft.Scripting.ErrorSink;
using SourceCodeKind = Microsoft.Scripting.SourceCodeKind;
using PythonCompiler = IronPython.Compiler;

namespace DalreNix.Plugins.Scripting
{
    /// <summary>
    /// Host class for iron python scripts
    /// </summary>
    public class ScriptHost : ConsoleHost
    {
        #region Fields
        private static readonly ILog log = LogManager.GetLogger(typeof(ScriptHost));
        /// <summary>
        /// Regex pattern tested with an unanchored Match against each loaded assembly's full name,
        /// so any assembly whose name contains either alternative is loaded into the runtime.
        /// </summary>
        public static string AssemblyNamesToLoad = "ObraZo.Shell|DalreNix.Plugins";
        /// <summary>
        /// When true, script stdout and stderr go to outputStream and errorStream instead of the
        /// console, so ReadOutput and ReadError can collect them.
        /// </summary>
        private readonly bool overrideIo;
        private readonly bool skipDefaultLibraries;

        private ScriptRuntime runtime;
        private ScriptEngine engine;
        private ScriptScope scope;
        /// <summary>
        /// Builtin module of the current runtime; it stays unset until a runtime is created while
        /// Application is non-null.
        /// </summary>
        private ScriptScope builtInScope;
        /// <summary>
        /// Remembers which application already has the ProjectOpened handler, so rebuilding the
        /// runtime does not attach a second one.
        /// </summary>
        private IApplication subscribedApplication;

        private readonly MemoryStream outputStream;
        private readonly MemoryStream errorStream;
        /// <summary>
        /// Static and shared by every host; it is read only while a runtime is being created with
        /// default libraries, so paths added later take effect only on the next
        /// ClearAllCachedVariables.
        /// </summary>
        private static readonly ICollection<string> additionalSearchPaths = new Collection<string>();
        #endregion

        /// <summary>
        /// Defaults to redirected output and no extra library search paths or DLL references.
        /// </summary>
        public ScriptHost() : this(true, true)
        { }

        public ScriptHost(bool overrideIO, bool skipDefaultLibraries)
        {
            overrideIo = overrideIO;
            this.skipDefaultLibraries = skipDefaultLibraries;
            outputStream = new MemoryStream();
            errorStream = new MemoryStream();
            // Runs last because CreateRunTime may hand the two streams to the runtime, so they
            // must already exist.
            CreateRunTime();
        }

        /// <summary>
        /// Static and read only while a runtime is being created; setting it afterwards has no
        /// effect until the runtime is rebuilt.
        /// </summary>
        public static dynamic Gui { get; set; }

        public static IApplication Application { get; set; }

        /// <summary>
        /// Empty after a successful Execute or TryToExecuteStatement; set to the error text when
        /// one of them, or an InvokeMember overload, fails.
        /// </summary>
        public string ErrorFromLastExecution { get; set; }

        /// <summary>
        /// Maps a module's file path to the last write time seen by UpdateModules.
        /// </summary>
        private readonly Dictionary<string, DateTime> moduleAccessTimeLookUp = new Dictionary<string, DateTime>();

        public static ICollection<string> AdditionalSearchPaths
        {
            get
            {
                return ScriptHost.additionalSearchPaths;
            }
        }

        public ScriptEngine Engine
        {
            get
            {
                return engine;
            }
        }

        public ScriptScope Scope
        {
            get
            {
                return scope;
            }
        }

        protected override Type Provider
        {
            get
            {
                return typeof(PythonContext);
            }
        }

        /// <summary>
        /// Runs the snippet as statements in the shared scope and never throws; a failure is
        /// formatted with the Python traceback formatter and stored instead.
        /// </summary>
        public void Execute(string snippet)
        {
            ScriptSource source = engine.CreateScriptSourceFromString(snippet, SourceCodeKind.Statements);
            try
            {
                source.Execute(scope);
                ErrorFromLastExecution = string.Empty;
            }
            catch (Exception exception)
            {
                // get more specific error
                ErrorFromLastExecution = engine.GetService<ExceptionOperations>().FormatException(exception);
            }
        }

        /// <summary>
        /// Unlike Execute, exceptions reach the caller; the compiled code runs in the shared scope,
        /// so its definitions persist.
        /// </summary>
        public dynamic CompileAndExecute(string code, SourceCodeKind sourceCodeKind = SourceCodeKind.AutoDetect)
        {
            return engine.CreateScriptSourceFromString(code, sourceCodeKind)
                .Compile()
                .Execute(scope);
        }

        /// <summary>
        /// className must already be bound in the scope, for example by an earlier Execute that
        /// defined the class.
        /// </summary>
        public dynamic CreateInstance(string className, params dynamic[] arguments)
        {
            // First: get the variable (has to be a type)
            // Second: create an instance of the variable 
            // Third: return what we created
            dynamic obj = scope.GetVariable(className);
            // Calling a Python class object constructs an instance, passing the arguments on to
            // its initializer.
            return engine.Operations.Invoke(obj, arguments);
        }

        public T InvokeMember<T>(object instance, string methodName, params object[] arguments)
        {
            T value = default(T);
            try
            {
                // The cast sits inside the try, so a result of the wrong type is reported the same
                // way as a script error.
                value = (T)engine.Operations.InvokeMember(instance, methodName, arguments);
            }
            catch (Exception exception)
            {
                // get more specific error
                ErrorFromLastExecution = engine.GetService<ExceptionOperations>().FormatException(exception);
                // Rethrows as InvalidOperationException whose message is the formatted Python
                // error text, which is also kept in ErrorFromLastExecution.
                throw new InvalidOperationException(ErrorFromLastExecution);
            }
            return value;
        }

        public void InvokeMember(object instance, string methodName, params object[] arguments)
        {
            try
            {
                engine.Operations.InvokeMember(instance, methodName, arguments);
            }
            catch (Exception exception)
            {
                // get more specific error
                ErrorFromLastExecution = engine.GetService<ExceptionOperations>().FormatException(exception);
                throw new InvalidOperationException(ErrorFromLastExecution);
            }
        }

        /// <summary>
        /// Runs code first so that the function it defines lands in the shared scope, then looks
        /// the function up by name; nothing is caught here.
        /// </summary>
        public T InvokeFunction<T>(string code, string methodName, params object[] arguments)
        {
            engine.Execute(code, scope);
            dynamic function = scope.GetVariable(methodName);
            return (T)engine.Operations.Invoke(function, arguments);
        }

        /// <summary>
        /// Get class and function descriptions
        /// </summary>
        public static IList<ScriptMemberInfo> TryGetSummary(ScriptEngine scriptEngine, string statement)
        {

            // Parses the statement only, without running it; any parse or walker failure gives an
            // empty list rather than an exception.
            try
            {
                SourceUnit sourceUnit = HostingHelpers.GetSourceUnit(scriptEngine.CreateScriptSourceFromString(statement, "TryGetSummary"));
                CompilerContext compilerContext = new CompilerContext(sourceUnit, ((LanguageContext)sourceUnit.LanguageContext).GetCompilerOptions(), ErrorSink.Default);
                PythonCompiler::Parser parser = PythonCompiler::Parser.CreateParser(compilerContext, (PythonOptions)sourceUnit.LanguageContext.Options);
                PythonCompiler::Ast.PythonAst ast = parser.ParseFile(false);
                Walker walker = new Walker();
                ast.Walk(walker);
                // Classes come first, each group sorted by name; for example, classes B and A plus
                // function c give A, B, c.
                return walker.ClassDescriptions
                    .OrderBy(m => m.Name)
                    .Concat(
                            walker.FunctionDescriptions
                                .OrderBy(m => m.Name)
                            )
                    .ToList();
            }
            catch (Exception)
            {
                return new List<ScriptMemberInfo>();
            }
        }

        public string ReadOutput()
        {
            return ReadFromStream(outputStream)
                    .TrimEnd('\n');
        }

        /// <summary>
        /// Drains the error stream; only when it held nothing does the stored
        /// ErrorFromLastExecution text stand in for it.
        /// </summary>
        public string ReadError()
        {
            var errorFromErrorStream = ReadFromStream(errorStream)
                        .TrimEnd('\n');

            if (string.IsNullOrEmpty(errorFromErrorStream))
            {
                if (!string.IsNullOrEmpty(ErrorFromLastExecution))
                {
                    return ErrorFromLastExecution;
                }
            }
            return errorFromErrorStream;
        }

        /// <summary>
        /// Builds a one-line message from a syntax error's line, column and path, or from the first
        /// stack frame of a runtime error.
        /// </summary>
        public string CreateMessageForLastError(Exception exception, int offset, string currentModuleName = "")
        {
            int column = -1;
            int line;
            string file;

            SyntaxErrorException syntaxErrorException = exception as SyntaxErrorException;
            if (syntaxErrorException != null)
            {
                line = syntaxErrorException.Line;
                column = syntaxErrorException.Column;
                file = syntaxErrorException.SourcePath;
            }
            else
            {
                //for IPE runtime errors
                IEnumerable<DynamicStackFrame> stackFrames = Engine.GetService<ExceptionOperations>().GetStackFrames(exception);

                // A runtime error without Python frames has no location, so only its message is
                // returned.
                if (stackFrames.Count() == 0)
                {
                    return exception.Message;
                }

                DynamicStackFrame firstStackFrame = stackFrames.First();
                line = firstStackFrame.GetFileLineNumber();
                file = firstStackFrame.GetFileName();
            }

            // Only syntax errors set a column; for column 5 this gives ", index 5 ", and runtime
            // errors add no index.
            var locationString = column == -1 ? "" : String.Format(", index {0} ", column);
            var lineOffset = line + (file == currentModuleName ? offset : 0);

            // Names the file only when the error comes from a different file that exists on disk.
            var fromFileString = !String.IsNullOrEmpty(file) && file != currentModuleName && File.Exists(file)
                                     ? "in " + Path.GetFileName(file) + " "
                                     : "";

            return String.Format(Resources.ScriptHost_CreateMessageForLastError_Error__0_at_line__1__2_____3_,
                                    fromFileString, lineOffset, locationString, exception.Message);
        }

        /// <summary>
        /// Replaces the runtime, engine and scope, dropping every variable and imported module; the
        /// timestamps go too, since they belonged to the old modules.
        /// </summary>
        public void ClearAllCachedVariables()
        {
            CreateRunTime();
            moduleAccessTimeLookUp.Clear();
        }

        /// <summary>
        /// On the first sighting of a module file, its timestamp is only recorded; a later call
        /// that sees a different timestamp reloads the module if reloadOutdated is set.
        /// </summary>
        public void UpdateModules(bool reloadOutdated)
        {
            PythonDictionary modules = Python.GetSysModule(engine).GetVariable<PythonDictionary>("modules");
            // Python 3 has no builtin reload: modules are reloaded through the importer
            var context = new ModuleContext(new PythonDictionary(), (PythonContext)HostingHelpers.GetLanguageContext(engine)).GlobalContext;

            // Only entries in sys.modules that are actual module objects are checked.
            foreach (var module in modules.Select(kvp => kvp.Value).OfType<PythonModule>())
            {
                object path;
                module.Get__dict__().TryGetValue("__file__", out path);
                var fileName = (string)path;

                // Modules without a __file__ entry, or whose file no longer exists, are skipped.
                if (path == null || !File.Exists(fileName))
                {
                    continue;
                }

                DateTime dateTime = File.GetLastWriteTime(fileName);

                if (!moduleAccessTimeLookUp.ContainsKey(fileName))
                {
                    moduleAccessTimeLookUp.Add(fileName, dateTime); // Editing a file now will reload this module
                }
                else if (moduleAccessTimeLookUp[fileName] != dateTime)
                {
                    if (reloadOutdated)
                    {
                        try
                        {
                            Importer.ReloadModule(context, module);
                        }
                        catch (Exception exception)
                        {
                            log.Error(CreateMessageForLastError(exception, 0));
                        }
                    }

                    // The timestamp is updated even when reloading is off or fails, so that change
                    // is not acted on again by a later call.
                    moduleAccessTimeLookUp[fileName] = dateTime;
                }
            }
        }

        /// <summary>
        /// Both reads drain their streams, so each message is logged at most once.
        /// </summary>
        public void AddMessagesToLog(ILog logger)
        {
            var outputFromOutputStream = ReadOutput();

            if (!string.IsNullOrEmpty(outputFromOutputStream))
            {
                // Splitting on both '\n' and '\r' and removing empty entries keeps Windows line
                // endings from producing blank log lines.
                foreach (var line in outputFromOutputStream.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    logger.Info(line);
                }
            }

            var errorFromErrorStream = ReadError();

            if (!string.IsNullOrEmpty(errorFromErrorStream))
            {
                foreach (var line in errorFromErrorStream.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    logger.Error(line);
                }
            }
        }

        /// <summary>
        /// Calls CompileAndExecute and return its value. If error is 
        /// raised this returns null and ErrorFromLastExecution will describe it.
        /// </summary>
        public virtual object TryToExecuteStatement(string statement)
        {
            try
            {
                // The Expression kind accepts only a single expression; statements such as
                // assignments fail to compile and end up in the catch.
                var result = CompileAndExecute(statement, SourceCodeKind.Expression);
                ErrorFromLastExecution = string.Empty;
                return result;
            }
            catch (Exception exception)
            {
                // get more specific error
                ErrorFromLastExecution = exception.Message;
                return null;
            }
        }

        /// <summary>
        /// Points the console base class at this host's engine and runtime before the console loop
        /// starts, so the interactive shell shares them.
        /// </summary>
        protected override void ExecuteInternal()
        {
            base.Engine = engine;
            base.Runtime = runtime;

            PythonContext peLanguageContext = HostingHelpers.GetLanguageContext(Engine) as PythonContext;
            // Stores the engine in the Python context's module state under the ScriptEngine type
            // key.
            peLanguageContext.SetModuleState(typeof(ScriptEngine), Engine);

            base.ExecuteInternal();
        }

        protected override IConsole CreateConsole(ScriptEngine engine, CommandLine commandLine, ConsoleOptions options)
        {
            // Enables tab completion before the base class builds the console.
            options.TabCompletion = true;

            return base.CreateConsole(engine, commandLine, options);
        }

        protected override CommandLine CreateCommandLine()
        {
            var pcl = new PythonCommandLine();

            return pcl;
        }

        protected override OptionsParser CreateOptionsParser()
        {
            return new PythonOptionsParser();
        }

        protected override ScriptRuntimeSetup CreateRuntimeSetup()
        {
            // Starts from the configured runtime setup, then clears the Python search paths so
            // that only AddStandardSearchPaths controls them.
            var setup = ScriptRuntimeSetup.ReadConfiguration();
            foreach (var languageSetup in setup.LanguageSetups)
            {
                // make sure we don't add .\Lib, .\DLLs and .\Lib\site-packages (we do that manually)
                if (languageSetup.FileExtensions.Contains(".py"))
                {
                    languageSetup.Options["SearchPaths"] = new string[] { };
                }
            }

            return setup;
        }

        /// <summary>
        /// Shuts down any previous runtime first, so a rebuild leaves one live runtime per host.
        /// </summary>
        private void CreateRunTime()
        {
            if (runtime != null)
            {
                runtime.Shutdown();
            }

            // Frames is switched on so Python frame information is available to scripts.
            runtime = Python.CreateRuntime(new Dictionary<string, object> { { "Frames", true } });
            engine = Python.GetEngine(runtime);

            scope = engine.CreateScope();

            // Library folders and DLL references next to this assembly are added only when default
            // libraries are not skipped.
            if (!skipDefaultLibraries)
            {
                var dir = Path.GetFullPath(Path.GetDirectoryName(GetType().Assembly.Location));
                AddStandardSearchPaths(dir);
                AddDllReferences(dir);
            }

            // Builtins are set before assemblies load and IO is redirected; scripts only run
            // later, so all of these are in place first.
            AddStandardVariables();

            var assemblyRegex = new Regex(AssemblyNamesToLoad);

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assemblyRegex.Match(assembly.FullName).Success)
                {
                    log.DebugFormat(Resources.ScriptHost_CreateRunTime_Loading_assembly__0_, assembly.FullName);
                    runtime.LoadAssembly(assembly);
                }
            }

            // Each stream is paired with its own StreamWriter, which the runtime uses for script
            // output.
            if (overrideIo)
            {
                //simple console code
                runtime.IO.SetOutput(outputStream, new StreamWriter(outputStream));
                runtime.IO.SetErrorOutput(errorStream, new StreamWriter(errorStream));
            }
        }

        /// <summary>
        /// System.Drawing is referenced even when the list file is missing; every other reference
        /// comes from DLLs/AddAsClrRef.txt, one file name per line.
        /// </summary>
        private void AddDllReferences(string dir)
        {
            var addReferenceDelegate = Python.GetClrModule(engine).GetVariable("AddReference");
            // make sure system.drawing is always there
            engine.Operations.Invoke(addReferenceDelegate, @"System.Drawing");

            string path = Path.Combine(dir, Path.Combine("DLLs", "AddAsClrRef.txt"));
            if (!File.Exists(path))
            {
                return;
            }

            string[] lines = File.ReadAllLines(path);
            foreach (var line in lines)
            {
                // Log and eat whatever exception gets thrown to be sure booting the shell
                // doesn't break due to a failure to load one of the DLLs in the AddAsClrRef.txt file.
                try
                {
                    var dllPath = Path.Combine(dir, Path.Combine("DLLs", line));
                    // A DLL whose bitness differs from the process is skipped with a warning
                    // instead of being referenced.
                    var dllIs64Bit = AssemblyUtils.Is64BitDll(dllPath);

                    if ((RunningIn64Bit() && !dllIs64Bit) || (!RunningIn64Bit() && dllIs64Bit))
                    {
                        log.WarnFormat(Resources.ScriptHost_AddDllReferences_Could_not_load__0____because_it_is_not_a__1__bit_dll, line, RunningIn64Bit() ? "64" : "32");
                        continue;
                    }

                    engine.Operations.Invoke(addReferenceDelegate, line);
                }
                catch (Exception)
                {
                    log.ErrorFormat(Resources.ScriptHost_AddDllReferences_Could_not_load__0_, line);
                }
            }
        }

        /// <summary>
        /// A pointer size of 8 bytes means a 64-bit process.
        /// </summary>
        private static bool RunningIn64Bit()
        {
            return IntPtr.Size == 8;
        }

        private void AddStandardVariables()
        {
            ScriptScope builtInScriptScope = Python.GetBuiltinModule(engine);

            // Gui and Application become builtins, so every module sees them without importing
            // them.
            if (Gui != null)
            {
                builtInScriptScope.SetVariable("Gui", Gui);
            }

            if (Application == null)
            {
                return;
            }

            builtInScriptScope.SetVariable("Application", Application);
            // Kept so the ProjectOpened handler writes into the builtins of the newest runtime.
            builtInScope = builtInScriptScope;

            // CurrentProject and RootFolder are set only when a project is already open; otherwise
            // the ProjectOpened handler sets them later.
            if (Application.Project != null)
            {
                builtInScriptScope.SetVariable("CurrentProject", Application.Project);
                builtInScriptScope.SetVariable("RootFolder", Application.Project.RootFolder);
            }

            // The handler is attached once per application and always updates the builtin scope
            // of the most recently created runtime.
            if (subscribedApplication != Application)
            {
                subscribedApplication = Application;
                Application.ProjectOpened += project =>
                    {
                        builtInScope.SetVariable("CurrentProject", Application.Project);
                        builtInScope.SetVariable("RootFolder", Application.Project.RootFolder);
                    };
            }
        }

        /// <summary>
        /// Adds Lib, Lib/site-packages and DLLs under dir, then the shared AdditionalSearchPaths,
        /// and writes the combined list back to the engine.
        /// </summary>
        private void AddStandardSearchPaths(string dir)
        {
            ICollection<string> paths = engine.GetSearchPaths();
            paths.Add(Path.Combine(dir, @"Lib"));
            paths.Add(Path.Combine(dir, Path.Combine("Lib", "site-packages")));
            paths.Add(Path.Combine(dir, @"DLLs"));
            foreach (var additionalSearchPath in AdditionalSearchPaths)
            {
                paths.Add(additionalSearchPath);
            }
            engine.SetSearchPaths(paths);
        }

        /// <summary>
        /// Reads everything written so far as UTF-8, then truncates the stream to zero length so
        /// the next read returns only new output.
        /// </summary>
        private static string ReadFromStream(MemoryStream ms)
        {
            var length = (int)ms.Length;
            var bytes = new byte[length];

            // Rewinds first because the writer leaves the position at the end of the stream.
            ms.Seek(0, SeekOrigin.Begin);
            ms.Read(bytes, 0, (int)ms.Length);

            ms.SetLength(0);

            return Encoding.GetEncoding("utf-8").GetString(bytes, 0, bytes.Length);
        }
    }
}
