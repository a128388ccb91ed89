/*
 * Runs Python script text in the shared scope of a ScriptHost, either synchronously on the
 * caller's thread or, in debug mode, on a separate thread with a trace hook that pauses at
 * breakpoints and steps. While paused, the worker thread blocks on dbgContinue; ContinueRunning,
 * StepOver and StepInto set the step flags and release it, and StopRunning aborts the thread. In
 * debug mode, breakpoint hits and completion reach the UI through CallingControl's dispatcher, so
 * those callbacks fire only when CallingControl is set.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Controls;

using DalreNix.Plugins.Scripting.Gui.Properties;

using IronPython.Hosting;
using IronPython.Runtime;
using IronPython.Runtime.Exceptions;

using Microsoft.Scripting.Hosting;

using log4net;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    /// <summary>
    /// Class to run script code asynchronously
    /// </summary>
    public class AsyncScriptRunner
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AsyncScriptRunner));

        /// <summary>
        /// Auto-reset, so each Set releases exactly one pause of the worker thread.
        /// </summary>
        private readonly AutoResetEvent dbgContinue = new AutoResetEvent(false);
        private readonly ScriptHost scriptHost;

        private Thread debugThread;
        private bool stepInto;
        private bool stepOver;
        private int runCount;
        private string runName;
        /// <summary>
        /// Call depth below the line where a step-over began; the step-over stops again only once
        /// this is back at zero.
        /// </summary>
        private int stepoverLevel;

        public AsyncScriptRunner(ScriptHost scriptHost)
        {
            this.scriptHost = scriptHost;
        }

        public bool Debug { get; set; }
        public System.Collections.Generic.IEnumerable<int> BreakLines { get; set; }
        public int StartLineOfExecute { get; set; }
        public Action<PythonDictionary, int> OnBreakPointHit { get; set; }
        public Action OnFinishedRunning { get; set; }
        public UserControl CallingControl { get; set; }

        public bool IsRunning
        {
            get
            {
                return (debugThread != null) && (debugThread.IsAlive);
            }
        }

        /// <summary>
        /// Compile and execute the code
        /// </summary>
        /// <param name="code"></param>
        public void CompileAndExecute(string code)
        {
            // Each run gets a fresh name, e.g. the resource text plus 0, then plus 1. It is the
            // source path, which the trace callback compares with co_filename to ignore frames
            // from other code.
            runName = Resources.AsyncScriptRunner_CompileAndExecute_Runner + (runCount++);

            stepInto = false;
            stepOver = false;

            scriptHost.UpdateModules(true);

            ScriptSource source = scriptHost.Engine.CreateScriptSourceFromString(code, runName);
            
            if(!Debug)
            {
                // not debugging 
                try
                {
                    source.Compile().Execute(scriptHost.Scope);
                }
                catch (Exception e)
                {
                    Log.Error(scriptHost.CreateMessageForLastError(e, StartLineOfExecute, runName));
                } 
                finally
                {
                    if (OnFinishedRunning != null) OnFinishedRunning();
                    scriptHost.UpdateModules(false);
                }
            } 
            else
            {
                // run in debug mode on new thread
                debugThread = new Thread(() =>
                {
                    // The trace hook is registered from inside the worker thread before compiling,
                    // and it is removed in finally whether the script ends, fails or is aborted.
                    Python.SetTrace(scriptHost.Engine, OnTracebackReceived);
                    try
                    {
                        source.Compile().Execute(scriptHost.Scope);
                    }
                    catch (ThreadAbortException)
                    {
                        // ShutDown aborts this thread; the abort lands here and is logged as a
                        // cancel rather than an error.
                        Log.WarnFormat(Resources.AsyncScriptRunner_CompileAndExecute_Script_execution_has_been_canceled_);
                    }
                    catch (Exception e)
                    {
                        Log.Error(scriptHost.CreateMessageForLastError(e, StartLineOfExecute, runName));
                    }
                    finally 
                    {
                        Python.SetTrace(scriptHost.Engine, null);
                        if (OnFinishedRunning != null && CallingControl != null)
                        {
                            // Invoke is synchronous, so the finish callback runs on the UI thread
                            // before the worker goes on to UpdateModules(false).
                            CallingControl.Dispatcher.Invoke(OnFinishedRunning);
                        }
                    }

                    scriptHost.UpdateModules(false);
                });
                // The apartment state has to be set before Start.
                debugThread.SetApartmentState(ApartmentState.STA);
                debugThread.Start();
            }
        }

        public void ShutDown()
        {
            // abort running thread
            if (debugThread != null && debugThread.IsAlive)
            {
                debugThread.Abort();
            }
            stepOver = false;
            stepInto = false;
        }

        public void ContinueRunning()
        {
            dbgContinue.Set();
        }

        public void StepOver()
        {
            stepOver = true;
            stepoverLevel = 0;
            dbgContinue.Set();
        }

        public void StepInto()
        {
            stepInto = true;
            dbgContinue.Set();
        }

        /// <summary>
        /// End running (abort)
        /// </summary>
        public void StopRunning()
        {
            ShutDown();
            // Clears any Set not yet consumed by a pause, so it cannot release the first stop of a
            // later debug run at once.
            dbgContinue.Reset();
        }

        /// <summary>
        /// Call back from python engine.
        /// This method handles stop conditions.
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="result"></param>
        /// <param name="payload"></param>
        /// <returns></returns>
        private TracebackDelegate OnTracebackReceived(TraceBackFrame frame, string result, object payload)
        {
            // Exception events never stop, and tracing of the current frame continues.
            if(result == "exception")
            {
                return OnTracebackReceived;
            }

            // Returning null for a frame from other code stops tracing inside that frame, so code
            // called from other sources is not stepped through.
            if (frame.f_code.co_filename != runName) return null;
            // While stepping over, each call into a deeper frame of the run's code only raises the
            // level and never stops.
            if(stepOver && result == "call")
            {
                // increment step-over level
                stepoverLevel += 1;
                // recurse
                return OnTracebackReceived;
            }
            if (stepOver && result == "return")
            {
                // decrement step-over level
                stepoverLevel -= 1;
                if(stepoverLevel < 0)
                {
                    stepoverLevel = 0;
                }
            }

            // calculate line number
            int lineNumber = ((string) frame.f_code.co_filename == runName)
                ? StartLineOfExecute + (int) frame.f_lineno
                : (int) frame.f_lineno;
            
            // check conditions to stop or continue
            bool isAtBreakpoint = BreakLines != null && BreakLines.Contains(lineNumber);
            if ((!isAtBreakpoint && !stepInto && (!stepOver || stepoverLevel != 0)) 
                || result == "return")
            {
                return OnTracebackReceived;
            }

            // reset active step commands
            stepInto = false;
            stepOver = false;
            stepoverLevel = 0;
            
            // The UI gets the frame's locals and the offset line number, and Invoke blocks this
            // thread until the handler returns.
            if (OnBreakPointHit != null && CallingControl != null)
            {
                // handle break point hit
                CallingControl.Dispatcher.Invoke(OnBreakPointHit, (PythonDictionary) frame.f_locals, lineNumber);
            }
            // Blocks the script until ContinueRunning, StepOver or StepInto sets the event; the
            // flags they set decide where the next stop happens.
            dbgContinue.WaitOne();

            // recurse
            return OnTracebackReceived;
        }
    }
}
