/*
 * Hosts a Python script editor together with its run, debug and editing commands. The constructor
 * creates one ScriptHost and shares it with the variables panel, the script control and an
 * AsyncScriptRunner, so all three work on the same scope. The runner reports back through two
 * callbacks: one for a breakpoint hit and one for the end of a run. These set the current break
 * line, the local variable list, the read-only state and the cursor. Every routed command is
 * dispatched by two handlers that compare e.Command against the static RoutedUICommand fields.
 * Editor options are loaded from Settings.Default at construction and can be written back with
 * SaveSettingsAsDefault.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ObraZo.Controls;
using ObraZo.Controls.Swf;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.Scripting.Gui.Properties;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using IronPython.Runtime;
using log4net;
using Image = System.Drawing.Image;
using MessageBox = System.Windows.MessageBox;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public partial class ScriptingView : UserControl, IScriptingView
    {
        /// <summary>
        /// Receives the run, save and region messages, plus the messages the script host collects,
        /// which SetMessagesToLog copies here.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(ScriptingView));
        /// <summary>
        /// Locals captured at the last breakpoint hit. While null, the LocalVariables getter falls
        /// back to a snapshot of the host scope.
        /// </summary>
        private ICollection<KeyValuePair<object, object>> localVariables;

        #region Commands

        /// <summary>
        /// Ctrl+Enter. The executed handler calls RunCode(), which runs the selection if there is
        /// one and otherwise the whole text.
        /// </summary>
        public static readonly RoutedUICommand RunSelectionCommand = new RoutedUICommand("Run selection", "RunSelection", typeof(ScriptingView))
                                                                     {
                                                                         InputGestures = { new KeyGesture(Key.Return, ModifierKeys.Control) }
                                                                     };

        /// <summary>
        /// Ctrl+Shift+Enter. It is enabled only while the caret is inside a folding region.
        /// </summary>
        public static readonly RoutedUICommand RunRegionCommand = new RoutedUICommand("Run region", "RunRegion", typeof(ScriptingView))
                                                                     {
                                                                         InputGestures = { new KeyGesture(Key.Return, ModifierKeys.Control | ModifierKeys.Shift) }
                                                                     };

        /// <summary>
        /// The continue, step-over, step-into and stop commands are enabled only when debugging is
        /// allowed and the runner reports IsRunning.
        /// </summary>
        public static readonly RoutedUICommand ContinueRunningCommand = new RoutedUICommand("Continue running", "ContinueRunning", typeof(ScriptingView))
                                                                        {
                                                                            InputGestures = { new KeyGesture(Key.F5) }
                                                                        };

        public static readonly RoutedUICommand StepOverCommand = new RoutedUICommand("Step over", "StepOver", typeof(ScriptingView))
                                                                 {
                                                                     InputGestures = { new KeyGesture(Key.F10) }
                                                                 };

        public static readonly RoutedUICommand StepIntoCommand = new RoutedUICommand("Step into", "StepInto", typeof(ScriptingView))
                                                                 {
                                                                     InputGestures = { new KeyGesture(Key.F11) }
                                                                 };

        public static readonly RoutedUICommand StopRunningCommand = new RoutedUICommand("Stop running", "StopRunning", typeof(ScriptingView))
                                                                    {
                                                                        InputGestures = { new KeyGesture(Key.F5, ModifierKeys.Shift) }
                                                                    };

        /// <summary>
        /// F9 toggles a breakpoint on the caret line. It is enabled whenever allowDebugging is
        /// true, even when no script is running.
        /// </summary>
        public static readonly RoutedUICommand PlaceBreakPointCommand = new RoutedUICommand("Place break point", "PlaceBreakPoint", typeof(ScriptingView))
                                                                        {
                                                                            InputGestures = { new KeyGesture(Key.F9) }
                                                                        };

        /// <summary>
        /// Cut, copy, paste and delete are carried out by this view through Clipboard and
        /// ScriptControl.RemoveSelection.
        /// </summary>
        public static readonly RoutedUICommand CutCommand = new RoutedUICommand("Cut", "Cut", typeof(ScriptingView))
                                                            {
                                                                InputGestures = { new KeyGesture(Key.X, ModifierKeys.Control) }
                                                            };

        public static readonly RoutedUICommand PasteCommand = new RoutedUICommand("Paste", "Paste", typeof(ScriptingView))
                                                              {
                                                                  InputGestures = { new KeyGesture(Key.V, ModifierKeys.Control) }
                                                              };

        /// <summary>
        /// It has no key gesture, so only controls bound to it can raise it.
        /// </summary>
        public static readonly RoutedUICommand DeleteCommand = new RoutedUICommand("Delete", "Delete", typeof(ScriptingView));

        public static readonly RoutedUICommand CopyCommand = new RoutedUICommand("Copy", "Copy", typeof(ScriptingView))
                                                             {
                                                                 InputGestures = { new KeyGesture(Key.C, ModifierKeys.Control) }
                                                             };

        /// <summary>
        /// Enabled only while ScriptControl.IsTextModified is true, so it turns off again after a
        /// successful SaveScript.
        /// </summary>
        public static readonly RoutedUICommand SaveCommand = new RoutedUICommand("Save", "Save", typeof(ScriptingView))
                                                             {
                                                                 InputGestures = { new KeyGesture(Key.S, ModifierKeys.Control) }
                                                             };

        /// <summary>
        /// Ctrl+R asks ScriptControl to create a region.
        /// </summary>
        public static readonly RoutedUICommand CreateRegionCommand = new RoutedUICommand("Create region", "CreateRegion", typeof(ScriptingView))
                                                                     {
                                                                         InputGestures = { new KeyGesture(Key.R, ModifierKeys.Control) }
                                                                     };

        /// <summary>
        /// No key gesture. It is enabled only when the caret is in a region that is not folded; the
        /// expand command below is its opposite and needs a folded region.
        /// </summary>
        public static readonly RoutedUICommand CollapseCurrentRegionCommand = new RoutedUICommand("Collapse current region", "CollapseCurrentRegion",
                                                                                                  typeof(ScriptingView));

        public static readonly RoutedUICommand ExpandCurrentRegionCommand = new RoutedUICommand("Expand current region", "ExpandCurrentRegion",
                                                                                                typeof(ScriptingView));

        /// <summary>
        /// Both all-regions commands are enabled only while ScriptControl.RegionsPresent is true.
        /// Execution passes true to CollapseAllRegions to fold and false to unfold.
        /// </summary>
        public static readonly RoutedUICommand CollepseAllRegionsCommand = new RoutedUICommand("Collepse all regions", "CollepseAllRegions",
                                                                                               typeof(ScriptingView))
                                                                           {
                                                                               InputGestures = { new KeyGesture(Key.OemMinus, ModifierKeys.Control) }
                                                                           };

        public static readonly RoutedUICommand ExpandAllRegionsCommand = new RoutedUICommand("Expand all regions", "ExpandAllRegions",
                                                                                             typeof(ScriptingView))
                                                                         {
                                                                             InputGestures = { new KeyGesture(Key.OemPlus, ModifierKeys.Control) }
                                                                         };

        /// <summary>
        /// Enabled only when the selected text is non-empty. Execution calls
        /// ScriptControl.CommentSelection.
        /// </summary>
        public static readonly RoutedUICommand CommentSectionCommand = new RoutedUICommand("(Un)comment selection", "CommentSection", typeof(ScriptingView))
                                                                       {
                                                                           InputGestures = { new KeyGesture(Key.Oem7, ModifierKeys.Control) }
                                                                       };

        /// <summary>
        /// Ctrl+W. It is enabled only with a non-empty selection, whose text becomes the watch
        /// expression.
        /// </summary>
        public static readonly RoutedUICommand AddSelectionAsWatchCommand = new RoutedUICommand("Add selection as watch", "AddSelectionAsWatch", typeof(ScriptingView))
                                                                            {
                                                                                InputGestures = {new KeyGesture(Key.W, ModifierKeys.Control)}
                                                                            };

        public static readonly RoutedUICommand PrintCommand = new RoutedUICommand("Print", "Print", typeof(ScriptingView))
                                                              {
                                                                  InputGestures = { new KeyGesture(Key.P, ModifierKeys.Control) }
                                                              };

        /// <summary>
        /// F1 passes a page name to the OpenDocumentation callback: a generated file name for the
        /// type at the caret, or "index.html" when there is none.
        /// </summary>
        public static readonly RoutedUICommand OpenDocumentationCommand = new RoutedUICommand("Open documentation", "OpenDocumentation", typeof(ScriptingView),
                                                                                              new InputGestureCollection(new[]
                                                                                                                         {
                                                                                                                             new KeyGesture(Key.F1)
                                                                                                                         }));

        /// <summary>
        /// Ctrl+Comma and Ctrl+Period (next command) change the editor font by one point and then
        /// refresh the ribbon.
        /// </summary>
        public static readonly RoutedUICommand DecreaseFontSizeCommand = new RoutedUICommand("Decrease font size", "DecreaseFontSize",
                                                                                             typeof(ScriptingView),
                                                                                             new InputGestureCollection(new[]
                                                                                                                        {
                                                                                                                            new KeyGesture(Key.OemComma, ModifierKeys.Control)
                                                                                                                        }));

        public static readonly RoutedUICommand IncreaseFontSizeCommand = new RoutedUICommand("Increase font size", "IncreaseFontSize",
                                                                                             typeof(ScriptingView),
                                                                                             new InputGestureCollection(new[]
                                                                                                                        {
                                                                                                                            new KeyGesture(Key.OemPeriod, ModifierKeys.Control)
                                                                                                                        }));

        /// <summary>
        /// Calls ShowCodeCompletionWindow(true), while ShowCompletionMenuCommand calls it with
        /// false.
        /// </summary>
        public static readonly RoutedUICommand ShowCompMenuLocalVarCommand = new RoutedUICommand("Show completion menu for local variables", "ShowCompMenuLocalVar", typeof(ScriptingView),
                                                                                             new InputGestureCollection(new[]
                                                                                                                        {
                                                                                                                            new KeyGesture(Key.OemPeriod, ModifierKeys.Control)
                                                                                                                        }));


        public static readonly RoutedUICommand ShowCompletionMenuCommand = new RoutedUICommand("Show completion menu", "ShowCompletionMenu",
                                                                                               typeof(ScriptingView),
                                                                                               new InputGestureCollection(new[]
                                                                                                                          {
                                                                                                                              new KeyGesture(Key.Space, ModifierKeys.Control)
                                                                                                                          }));

        /// <summary>
        /// Ctrl+F fills the find box with the current selection and shows the find panel.
        /// </summary>
        public static readonly RoutedUICommand FindAndReplaceCommand =new RoutedUICommand("Find and replace", "FindAndReplace", typeof(ScriptingView),
                                                                            new InputGestureCollection(new[]
                                                                                                       {
                                                                                                           new KeyGesture(Key.F, ModifierKeys.Control)
                                                                                                       }));

        /// <summary>
        /// Ctrl+H highlights the selection, or the statement part at the caret when nothing is
        /// selected.
        /// </summary>
        public static readonly RoutedUICommand HighlightCommand =new RoutedUICommand("Highlight", "Highlight", typeof(ScriptingView),
                                                                            new InputGestureCollection(new[]
                                                                                                       {
                                                                                                           new KeyGesture(Key.H, ModifierKeys.Control)
                                                                                                       }));

        /// <summary>
        /// Escape clears the highlight by passing an empty string and hides the find panel if it is
        /// visible.
        /// </summary>
        public static readonly RoutedUICommand CancelHighlightCommand =new RoutedUICommand("Cancel highlight", "CancelHighlight", typeof(ScriptingView),
                                                                            new InputGestureCollection(new[]
                                                                                                       {
                                                                                                           new KeyGesture(Key.Escape)
                                                                                                       }));
        #endregion

        /// <summary>
        /// Taken from ScriptingVariablesControlHost.Child in the constructor. It shows locals and
        /// watch variables and shares the host scope.
        /// </summary>
        private readonly ScriptingVariablesControl scriptingVariablesControl1;

        /// <summary>
        /// Runs code against the shared scriptHost. Its IsRunning flag blocks new runs and enables
        /// the debug commands.
        /// </summary>
        private readonly AsyncScriptRunner scriptRunner;

        /// <summary>
        /// The script object exposed as Data. SaveScript writes the editor text back into its Code.
        /// </summary>
        private Script script;

        /// <summary>
        /// One host serves the runner, ScriptControl and the variables panel, so they see the same
        /// variables. Dispose sets it to null.
        /// </summary>
        private ScriptHost scriptHost;

        /// <summary>
        /// Read-only state saved when a run starts, because RunCode forces ReadOnly to true. The
        /// finish callback restores it.
        /// </summary>
        private bool currentReadOnly;

        private bool allowDebugging;

        private bool showLocalVariables;

        /// <summary>
        /// Set by ScrollToLine so that ScriptingViewOnLoaded repeats the scroll once the view has
        /// loaded.
        /// </summary>
        private bool scrollToLineIsCalled;

        public ScriptingView()
        {
            // Must run first, because the following lines read named XAML elements such as
            // ScriptingVariablesControlHost and ScriptControl.
            InitializeComponent();

            // Console
            scriptHost = new ScriptHost(true, false);
            
            // A direct cast, so a host child of any other type throws InvalidCastException during
            // construction.
            scriptingVariablesControl1 = (ScriptingVariablesControl) ScriptingVariablesControlHost.Child;
            scriptingVariablesControl1.ScriptHost = scriptHost;

            // Script runner
            scriptRunner = new AsyncScriptRunner(scriptHost) {OnBreakPointHit = BreakPointHit, OnFinishedRunning = () =>
                                                                                                        {
                                                                                                            // End of run: copy host messages to the log, clear
                                                                                                            // the break marker (-1 means no line), drop captured
                                                                                                            // locals, restore the read-only state saved by
                                                                                                            // RunCode and reset the wait cursor.
                                                                                                            SetMessagesToLog();
                                                                                                            ScriptControl.CurrentBreakLine = -1;
                                                                                                            // Assigning null also calls RefreshDebugControl, so
                                                                                                            // the panel switches back to the live scope
                                                                                                            // snapshot.
                                                                                                            LocalVariables = null;
                                                                                                            ReadOnly = currentReadOnly;
                                                                                                            Cursor = Cursors.Arrow;
                                                                                                        }};
            scriptRunner.CallingControl = this;

            // Both configure steps need the runner and host created above.
            // RestoreToDefaultSettings goes last because setting ShowLocalVariables calls
            // RefreshDebugControl, which reads scriptHost and scriptingVariablesControl1.
            ConfigureScriptControl();
            ConfigureFindAndReplaceControl();

            RestoreToDefaultSettings();
        }

        /// <summary>
        /// Forwards straight to the editor's IsReadOnly. RunCode sets it to true and the finish
        /// callback puts the saved value back.
        /// </summary>
        public bool ReadOnly
        {
            get { return ScriptControl.TextEditor.IsReadOnly; }
            set { ScriptControl.TextEditor.IsReadOnly = value; }
        }

        #region IScriptingView Members

        /// <summary>
        /// File behind the script. SaveScript writes to disk only when this names a file that
        /// already exists.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// The setter stops any run, offers to save unsaved edits to the previous script, then
        /// loads the new script's code. Assigning null clears the script but leaves the editor text
        /// unchanged.
        /// </summary>
        public object Data {
            get { return script; }
            set {
                scriptRunner.ShutDown();

                // The prompt appears only when a previous script exists and the editor has unsaved
                // edits. Answering No keeps nothing.
                if (script != null && ScriptControl.IsTextModified)
                {
                    var message = String.Format(Properties.Resources.ScriptView_Data_Do_you_want_to_save_the_changes_made_to_script___0____, script.Name);
                    MessageBoxResult result = MessageBox.Show(message, "", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                    if(result == MessageBoxResult.Yes)
                    {
                        SaveScript();
                    }
                }

                script = (Script)value; 
                if(script == null) return;

                ScriptControl.DocumentText = script.Code;
            }
        }

        /// <summary>
        /// Allow to debug the code, with break points
        /// </summary>
        public bool AllowDebugging {
            get { return allowDebugging; }
            set
            {
                // The field and ScriptControl.AllowDebugging are kept in step. The field is what
                // RunCode and CommandBindingOnCanExecute read.
                allowDebugging = value;
                ScriptControl.AllowDebugging = value;
            }
        }

        /// <summary>
        /// Show the local variables panel, while running
        /// </summary>
        public bool ShowLocalVariables {
            get { return showLocalVariables; }
            set {
                showLocalVariables = value;
                // The splitter and the variables host are shown or collapsed together.
                Visibility panelVisible = showLocalVariables ? Visibility.Visible : Visibility.Collapsed;

                Splitter.Visibility = panelVisible;
                ScriptingVariablesControlHost.Visibility = panelVisible;

                // Row 1 height is reset to Auto on each toggle, discarding any fixed height it
                // held.
                Grid.RowDefinitions[1].Height = GridLength.Auto;
                // Pushes either the current locals or null to the panel to match the new setting.
                RefreshDebugControl();
            }
        }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        public bool SaveBeforeRun { get; set; }

        /// <summary>
        /// Receives a page name from OpenMemberDocumentation. Dispose sets it to null.
        /// </summary>
        public Action<string> OpenDocumentation { get; set; }
        
        /// <summary>
        /// Applied to both the editor and the variables panel. The getter reads only the editor's
        /// value.
        /// </summary>
        public bool ShowPythonVariables
        {
            get { return ScriptControl.ShowPythonVariables; }
            set
            {
                ScriptControl.ShowPythonVariables = value;
                scriptingVariablesControl1.ShowPythonVariables = value;
            }
        }

        public Action<object> ShowProperties
        {
            get { return scriptingVariablesControl1.ShowProperties; }
            set { scriptingVariablesControl1.ShowProperties = value; }
        }

        /// <summary>
        /// When no breakpoint locals are held, each get builds a new dictionary from the host scope
        /// items, so every read is a fresh snapshot. The setter refreshes the panel.
        /// </summary>
        private ICollection<KeyValuePair<object, object>> LocalVariables
        {
            get { return localVariables ?? (scriptHost.Scope.GetItems().ToDictionary(i => (object) i.Key, i => i.Value)); }
            set
            {
                localVariables = value;
                RefreshDebugControl();
            }
        }
        /// <summary>
        /// Title format "{0} {1}{2}". For script "calc", a modified, writable editor gives "calc *"
        /// and an unmodified one gives "calc " with a trailing space. Assignments are ignored; the
        /// title is always derived.
        /// </summary>
        public string Text
        {
            get { return String.Format("{0} {1}{2}", script.Name, ScriptControl.IsTextModified ? "*" : "", ReadOnly ? Properties.Resources.ScriptView_Text__read_only_ : ""); }
            set { }
        }

        /// <summary>
        /// Optional callback, called through DoRefreshRibbon after a font size change.
        /// </summary>
        public Action RefreshRibbon { get; set; }

        /// <summary>
        /// Add text to the text editor. Where to add could be specified with the index parameter.
        /// </summary>
        /// <param name="text">The text to add</param>
        /// <param name="index">The index where to add the text</param>
        public void AddText(string text, int index = -1)
        {
            ScriptControl.AddText(text, index);
        }

        /// <summary>
        /// No effect for this view.
        /// </summary>
        public void EnsureVisible(object item){}

        public bool Visible
        {
            get { return this.Visibility == Visibility.Visible; }
        }

        /// <summary>
        /// Clear all variables that were created by the console.
        /// </summary>
        public void ClearAllCachedVariables()
        {
            // Any running script is shut down before the host's cached variables are cleared. The
            // panel is then refreshed to show the emptied scope.
            if (scriptRunner.IsRunning)
            {
                scriptRunner.ShutDown();
            }
                    
            scriptHost.ClearAllCachedVariables();
            RefreshDebugControl();
        }

        
        public void RunCode()
        {
            // Offset 0 makes a whole-script run start at line index 0.
            int startOffset = 0;
            string code;
            if(ScriptControl.SelectedText.Length > 0)
            {
                Log.Info(Properties.Resources.ScriptView_RunCode_Running_selection);
                code = ScriptControl.SelectedText;
                startOffset = ScriptControl.TextEditor.SelectionStart;
            }
            else
            {
                Log.Info(Properties.Resources.ScriptView_RunCode_Running_script);
                code = ScriptControl.TextEditor.Text;
            }
            RunCode(code, startOffset);
        }

        public void OpenMemberDocumentation()
        {
            // Without a callback the command does nothing.
            if (OpenDocumentation == null) return;

            var type = ScriptControl.GetTypeAtCaret();
            // GetDoxyGenFileName builds the page name from the caret type's full name.
            OpenDocumentation(type == null ? "index.html" : GetDoxyGenFileName(type));
        }
        #endregion

        /// <summary>
        /// True only for a non-empty Path that names an existing file. SaveScript never creates a
        /// new file.
        /// </summary>
        private bool IsFileBased()
        {
            return !string.IsNullOrEmpty(Path) && File.Exists(Path);
        }

        /// <summary>
        /// For a file-based script the file is written first. If the write fails, the error is
        /// logged and the method returns before script.Code and the modified flag are touched, so
        /// the edits stay marked unsaved.
        /// </summary>
        internal void SaveScript()
        {
            if (IsFileBased())
            {
                try
                {
                    File.WriteAllText(Path,ScriptControl.TextEditor.Document.Text);
                    Log.InfoFormat(Properties.Resources.ScriptView_SaveScript_Saved_script_to____0_, Path); 
                }
                catch(Exception e)
                {
                    Log.ErrorFormat(Properties.Resources.ScriptView_SaveScript_Could_not_save_script_to____0_____1_, Path, e.Message);          
                    return;
                }
            }
            // Clearing IsTextModified disables SaveCommand and drops the "*" from Text.
            script.Code = ScriptControl.DocumentText;
            ScriptControl.IsTextModified = false;
        }

        private void RunCode(string code, int startOffset)
        {
            // A run request made while the runner is busy is dropped, not queued.
            if (scriptRunner.IsRunning) return;
            // When SaveBeforeRun is set, the whole document is saved even if only a selection or
            // region is about to run.
            if(SaveBeforeRun)
                SaveScript();

            Cursor = Cursors.Wait;

            int startLineOfExecute = ScriptControl.TextEditor.Document.GetLineByOffset(startOffset).LineNumber - 1;

            // The current state is saved before the editor is locked, so the finish callback can
            // put back whatever it was.
            currentReadOnly = ReadOnly;
            ReadOnly = true;

            // Debug flag, breakpoint lines and start line must be set before CompileAndExecute,
            // which reads them for this run.
            scriptRunner.Debug = AllowDebugging;
            scriptRunner.BreakLines = ScriptControl.BreakPoints;
            scriptRunner.StartLineOfExecute = startLineOfExecute;
            scriptRunner.CompileAndExecute(code);
            // Refreshes the panel and marks watches stale once execution has been started.
            RefreshDebugControl();
        }

        private void RefreshDebugControl()
        {
            // The panel gets the locals only while the local-variable panel is shown. Otherwise it
            // gets null.
            scriptingVariablesControl1.ObjectList = showLocalVariables ? LocalVariables : null;
           
            scriptingVariablesControl1.SetWatchVariablesToOutOfDate();
        }

        private void SetMessagesToLog()
        {
            // Copies the messages the host has collected into this view's log.
            scriptHost.AddMessagesToLog(Log);
        }

        private void PlaceBreakPoint()
        {
            // Toggles a breakpoint keyed by the caret line's one-based LineNumber. An existing
            // breakpoint is always removed. A new one is added only on a line that is not blank,
            // not a '#' comment and does not start with triple quotes. Example: with a breakpoint
            // on "  # note", F9 removes it and adds none.
            var currentLine = ScriptControl.TextEditor.Document.GetLineByOffset(ScriptControl.TextEditor.CaretOffset);
            // Only spaces and tabs are trimmed, so the '#' and triple-quote checks see the first
            // real character.
            var currentText = ScriptControl.TextEditor.Document.GetText(currentLine).Trim(new[] { ' ', '\t' });
            var lineNumber = currentLine.LineNumber;

            var exists = ScriptControl.BreakPoints.Contains(lineNumber);
            if (exists)
            {
                ScriptControl.BreakPoints.Remove(lineNumber);
                // Invalidate so the removed marker stops showing.
                ScriptControl.Invalidate();
            }

            // This return comes after the removal, so a comment or blank line can lose a
            // breakpoint but never gain one.
            if (string.IsNullOrEmpty(currentText) || currentText.StartsWith("#") || currentText.StartsWith("\"\"\"")) return;
            
            if (!exists)
            {
                ScriptControl.BreakPoints.Add(lineNumber);
                ScriptControl.Invalidate();
            }
        }

        private void ScriptControlTextModified(object sender, EventArgs e)
        {
            // do nothing.
        }

        /// <summary>
        /// Runs the text of the region at the caret. Its StartOffset is passed so line numbering
        /// matches the document. With no region nothing runs, which matches RunRegionCommand being
        /// disabled.
        /// </summary>
        private void RunCurrentRegion()
        {
            var region = ScriptControl.GetCurrentRegion();
            if (region == null) return;
            Log.InfoFormat(Properties.Resources.ScriptView_RunCurrentRegion_Running_region__0_, region.Title);
            RunCode(ScriptControl.TextEditor.Document.GetText(region.StartOffset, region.Length), region.StartOffset);
        }

        private void ConfigureScriptControl()
        {
            ScriptControl.ScriptHost = scriptHost;
            // The handler has an empty body.
            ScriptControl.TextModified += ScriptControlTextModified;
        }

        /// <summary>
        /// Called by the runner at a breakpoint. The line number is one-based, because ScrollToLine
        /// indexes Lines[i - 1]. Storing the locals refreshes the panel, and the cursor returns to
        /// an arrow while execution is paused.
        /// </summary>
        private void BreakPointHit(PythonDictionary locals, int i)
        {
            if (scriptingVariablesControl1 == null) return;

            SetMessagesToLog();
            ScriptControl.CurrentBreakLine = i;
            LocalVariables = locals;
            Cursor = Cursors.Arrow;

            // Also sets scrollToLineIsCalled, so a later Loaded event scrolls to the caret again.
            ScrollToLine(i);
        }

        /// <summary>
        /// Gives the find control delegates over the editor text, caret and selection, so it
        /// searches and edits without holding the editor. If the host child is not a
        /// FindAndReplaceControl, nothing is wired.
        /// </summary>
        private void ConfigureFindAndReplaceControl()
        {
            var textEditor = ScriptControl.TextEditor;
            var findAndReplaceControl = FindAndReplaceControlHost.Child as FindAndReplaceControl;
            if (findAndReplaceControl == null) return;

            // The host uses Hidden rather than Collapsed, so it keeps its layout space when the
            // find control hides.
            findAndReplaceControl.VisibleChanged +=
                (s, e) => FindAndReplaceControlHost.Visibility = (findAndReplaceControl.Visible ? Visibility.Visible : Visibility.Hidden);

            findAndReplaceControl.HighLightText = t => ScriptControl.HighLightText(t);
            // The text is read on each call, so searches always see the current document.
            findAndReplaceControl.GetTextToSearch = () => textEditor.Document.Text;
            findAndReplaceControl.GetCurrentPosition = () => textEditor.CaretOffset;
            // Scrolls to the found offset and unfolds the region there.
            findAndReplaceControl.ScrollToPosition = ScrollToPosition;
            findAndReplaceControl.SelectText = (start, length) =>
                                               {
                                                   textEditor.SelectionStart = start;
                                                   textEditor.SelectionLength = length;
                                               };
            // Replaces in the document directly, so a read-only editor setting does not stop
            // find-and-replace edits.
            findAndReplaceControl.ReplaceText = (start, length, replaceText) => textEditor.Document.Replace(start, length, replaceText);
        }

        /// <summary>
        /// With the default -1 the caret stays where it is. Otherwise the caret moves to the offset
        /// first. The view then scrolls to the caret's line and column and unfolds the region at
        /// the caret so the target is visible.
        /// </summary>
        private void ScrollToPosition(int offset = -1)
        {
            var avalonScriptControl = ScriptControl;
            var textEditor = avalonScriptControl.TextEditor;
            // The caret object is read before the offset is set, but its Line and Column are read
            // after, so they reflect the new position.
            Caret caret = textEditor.TextArea.Caret;
            if (offset != -1)
            {
                textEditor.CaretOffset = offset;
            }
            
            textEditor.ScrollTo(caret.Line, caret.Column);
            var region = avalonScriptControl.GetCurrentRegion();
            if (region == null) return;
            region.IsFolded = false;
        }

        private void DoRefreshRibbon()
        {
            // RefreshRibbon is optional; nothing happens while it is null.
            if(RefreshRibbon == null) return;

            RefreshRibbon();
        }

        /// <summary>
        /// Gets the name of the doxygen generated file for the specified type,
        /// when a webserver is running with the doxygen documentation.
        /// </summary>
        /// <param name="type">The type of property.</param>
        /// <returns>String containing the doxygen filename</returns>
        private static string GetDoxyGenFileName(Type type)
        {
            // Builds a doxygen page name from the type's full name. For example,
            // ObraZo.Shell.Gui.IView gives
            // "interface_obrazo_1_1_shell_1_1_gui_1_1_i_view.html". A class uses the "class_"
            // prefix instead.
            string prefix = type.IsInterface ? "interface_" : "class_";

            // Each dot-separated segment of the full name is converted separately and the parts
            // are joined with "_1_1_".
            var nameSpaces = type.FullName.Split('.');
            var lowerCaseFullNames = nameSpaces.Select(n => UpCaseToLow(n, "_"));

            return prefix + string.Join("_1_1_", lowerCaseFullNames) + ".html";
        }

        /// <summary>
        /// Lower-cases the text and puts the separator before every upper-case letter except the
        /// first. For example, "ObraZo" gives "obrazo" and "IView" gives "i_view". An
        /// empty string returns empty.
        /// </summary>
        private static string UpCaseToLow(string text, string separator)
        {
            // The start flag keeps a separator off the first character even when it is upper case.
            var start = true;
            var result = new StringBuilder();
            foreach (char c in text)
            {
                // Every later capital gets a separator, so runs of capitals split apart:
                // "IOManager" gives "i_o_manager". Digits and lower-case letters are copied
                // lower-cased with no separator.
                if (char.IsUpper(c) && !start)
                {
                    result.Append(separator);
                }
                start = false;
                result.Append(char.ToLower(c));
            }
            return result.ToString();
        }

        private void AddSelectionAsWatchVariable()
        {
            // The selected text string becomes the watch expression. An empty selection is
            // excluded by CommandBindingOnCanExecute.
            scriptingVariablesControl1.AddWatchVariable(ScriptControl.SelectedText);
        }

        #region Event handlers

        /// <summary>
        /// Starts with true and runs through independent ifs; each matching one overwrites the
        /// result. Commands not listed, such as run selection, cut and print, are always enabled.
        /// </summary>
        private void CommandBindingOnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool result = true;
            
            if (e.Command == SaveCommand)
            {
                result = ScriptControl.IsTextModified;
            }
            if(e.Command == CollepseAllRegionsCommand || e.Command == ExpandAllRegionsCommand)
            {
                result = ScriptControl.RegionsPresent;
            }
            // Fetched for every query, whatever the command, because three region commands need
            // it.
            FoldingSection region = ScriptControl.GetCurrentRegion();
            if (e.Command == CollapseCurrentRegionCommand)
            {
                result = region != null && !region.IsFolded;
            }
            if (e.Command == ExpandCurrentRegionCommand)
            {
                result = region != null && region.IsFolded;
            }
            if (e.Command == RunRegionCommand)
            {
                result = region != null;
            }
            if (e.Command == CommentSectionCommand)
            {
                result = !string.IsNullOrEmpty(ScriptControl.SelectedText);
            }
            if (e.Command == AddSelectionAsWatchCommand)
            {
                result = !string.IsNullOrEmpty(ScriptControl.SelectedText);
            }
            // Continue, step and stop need both debugging allowed and a script running.
            if (e.Command == ContinueRunningCommand || e.Command == StepOverCommand || e.Command == StepIntoCommand || e.Command == StopRunningCommand)
            {
                result = allowDebugging && scriptRunner.IsRunning;
            }
            if(e.Command == PlaceBreakPointCommand)
            {
                result = allowDebugging;
            }

            e.CanExecute = result;
        }

        /// <summary>
        /// Independent ifs in a row. The early returns inside some branches skip only checks for
        /// other commands, since e.Command matches exactly one field.
        /// </summary>
        private void CommandBindingOnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == OpenDocumentationCommand)
            {
                OpenMemberDocumentation();
            }
            if (e.Command == ShowCompMenuLocalVarCommand)
            {
                ScriptControl.ShowCodeCompletionWindow(true);
            }
            if (e.Command == ShowCompletionMenuCommand)
            {
                ScriptControl.ShowCodeCompletionWindow(false);
            }
            if (e.Command == IncreaseFontSizeCommand)
            {
                // The font size changes by exactly one point per press, and no limit is applied
                // here.
                ScriptControl.TextEditor.FontSize += 1;
                DoRefreshRibbon();
            }
            if (e.Command == DecreaseFontSizeCommand)
            {
                ScriptControl.TextEditor.FontSize -= 1;
                DoRefreshRibbon();
            }
            if (e.Command == FindAndReplaceCommand)
            {
                var findAndReplaceControl = FindAndReplaceControlHost.Child as FindAndReplaceControl;
                // Without a find control the command does nothing.
                if (findAndReplaceControl == null) return;

                // Pre-fills the search box with the selection, which may be empty.
                findAndReplaceControl.FindTextBox.Text = ScriptControl.SelectedText;
                findAndReplaceControl.Visible = true;
                findAndReplaceControl.Focus();
            }
            if (e.Command == HighlightCommand)
            {
                // With no selection, GetStatementPartAtCaret supplies the text to highlight.
                var textToHighlight = string.IsNullOrEmpty(ScriptControl.SelectedText) ? ScriptControl.GetStatementPartAtCaret() : ScriptControl.SelectedText;
                ScriptControl.HighLightText(textToHighlight);
            }
            if (e.Command == CancelHighlightCommand)
            {
                ScriptControl.HighLightText("");
                if(FindAndReplaceControlHost.IsVisible)
                    FindAndReplaceControlHost.Visibility = Visibility.Hidden;
            }
            if (e.Command == RunRegionCommand)
            {
                RunCurrentRegion();
            }
            if (e.Command == RunSelectionCommand)
            {
                // RunCode() itself chooses between the selection and the whole script.
                RunCode();
                return;
            }
            if (e.Command == ContinueRunningCommand)
            {
                scriptRunner.ContinueRunning();
            }
            if (e.Command == StepOverCommand)
            {
                scriptRunner.StepOver();
            }
            if (e.Command == StepIntoCommand)
            {
                scriptRunner.StepInto();
            }
            if (e.Command == StopRunningCommand)
            {
                scriptRunner.StopRunning();
            }
            if (e.Command == PlaceBreakPointCommand)
            {
                PlaceBreakPoint();
            }
            if (e.Command == CutCommand)
            {
                // Only a null selection stops cut; the selection is copied before it is removed.
                if(ScriptControl.SelectedText == null) return;
                Clipboard.SetText(ScriptControl.SelectedText);
                ScriptControl.RemoveSelection();
            }
            if (e.Command == CopyCommand)
            {
                if (ScriptControl.SelectedText == null) return;
                Clipboard.SetText(ScriptControl.SelectedText);
            }
            if (e.Command == PasteCommand)
            {
                // The selection is removed first and the clipboard text is then inserted at
                // SelectionStart, so the pasted text takes the selection's place.
                ScriptControl.RemoveSelection();
                AddText(Clipboard.GetText(), ScriptControl.TextEditor.SelectionStart);
            }
            if (e.Command == DeleteCommand)
            {
                ScriptControl.RemoveSelection();
            }
            if (e.Command == SaveCommand)
            {
                SaveScript();
            }
            if (e.Command == CreateRegionCommand)
            {
                ScriptControl.CreateRegion();
            }
            if (e.Command == CollapseCurrentRegionCommand)
            {
                var region = ScriptControl.GetCurrentRegion();
                // Folding and unfolding act only on the region at the caret, and do nothing when
                // there is none.
                if (region == null) return;
                region.IsFolded = true;
            }
            if (e.Command == ExpandCurrentRegionCommand)
            {
                var region = ScriptControl.GetCurrentRegion();
                if (region == null) return;
                region.IsFolded = false;
            }
            if (e.Command == CollepseAllRegionsCommand)
            {
                ScriptControl.CollapseAllRegions(true);
            }
            if (e.Command == ExpandAllRegionsCommand)
            {
                ScriptControl.CollapseAllRegions(false);
            }
            if (e.Command == CommentSectionCommand)
            {
                ScriptControl.CommentSelection();
            }
            if (e.Command == AddSelectionAsWatchCommand)
            {
                AddSelectionAsWatchVariable();
            }
            if (e.Command == PrintCommand)
            {
                ScriptControl.Print();
            }
        }

        private void ScriptingViewOnLoaded(object sender, RoutedEventArgs e)
        {
            // Only when ScrollToLine ran earlier does loading repeat the scroll to the caret
            // position.
            if (!scrollToLineIsCalled) return;
            ScrollToPosition();
        }

        private void ScriptingViewOnKeyDown(object sender, KeyEventArgs e)
        {
            // Alt+Shift with an arrow or page key is marked handled, so neither the editor nor
            // parent controls act on these combinations.
            var movementKeys = new List<Key>{Key.Right, Key.Left, Key.Up, Key.Down, Key.PageDown, Key.PageUp};
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Alt) &&
                Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) &&
                movementKeys.Contains(e.Key))
            {
                e.Handled = true;
            }
        }
        #endregion

        #region implementation of IDisposable

        /// <summary>
        /// Disposes the specified script view
        /// </summary>
        public void Dispose()
        {
            //needs to be here, otherways there will be memory leaked
            OpenDocumentation = null;
            // Stops any run before the host reference is dropped and the script control is
            // disposed.
            scriptRunner.ShutDown();
            scriptHost = null;
            if(ScriptControl != null)
            {
                ScriptControl.Dispose();
            }
        }

        #endregion

        #region implementation of IScriptingView

        /// <summary>
        /// lineNr is one-based: 1 maps to Lines[0]. A value below 1 or above the line count throws
        /// from the Lines indexer.
        /// </summary>
        public void ScrollToLine(int lineNr)
        {
            var textDocument = ScriptControl.TextEditor.TextArea.Document;
            int offset = textDocument.Lines[lineNr - 1].Offset;
            ScrollToPosition(offset);
            // The flag makes ScriptingViewOnLoaded scroll again.
            scrollToLineIsCalled = true;
        }

        /// <summary>
        /// Copies the current editor options into Settings.Default and persists them with Save.
        /// InsertTabs is stored as the inverse of ConvertTabsToSpaces, and colours are stored as
        /// ColorConverter strings.
        /// </summary>
        public void SaveSettingsAsDefault()
        {
            var settings = Settings.Default;
            if (settings == null) return;

            settings.InsertTabs = !ScriptControl.ConvertTabsToSpaces;
            settings.SaveBeforeRun = SaveBeforeRun;
            settings.ShowEndOfLine = ScriptControl.ShowLineEndings;
            settings.ShowLocalVariables = ShowLocalVariables;
            settings.ShowPythonVariables = ShowPythonVariables;
            settings.ShowSpaces = ScriptControl.ShowSpaces;
            settings.ShowTabs = ScriptControl.ShowTabs;
            settings.TabSize = ScriptControl.IndentationSize;
            settings.FontSize = ScriptControl.TextEditor.FontSize;
            settings.HighLightCurrentLine = ScriptControl.HighlightCurrentLine;
            settings.WordWrap = ScriptControl.TextEditor.WordWrap;
            var colorConverter = new ColorConverter();
            settings.ForeColor = colorConverter.ConvertToString(ScriptControl.ForegroundColor);
            settings.BackGroundColor = colorConverter.ConvertToString(ScriptControl.BackgroundColor);
            settings.Save();
        }

        /// <summary>
        /// Mirrors SaveSettingsAsDefault: InsertTabs is inverted back and colour strings are parsed
        /// with ColorConverter. Setting ShowLocalVariables here also refreshes the variables panel.
        /// </summary>
        public void RestoreToDefaultSettings()
        {
            var settings = Settings.Default;
            if(settings == null) return;

            ScriptControl.ConvertTabsToSpaces = !settings.InsertTabs;
            SaveBeforeRun = settings.SaveBeforeRun;
            ScriptControl.ShowLineEndings = settings.ShowEndOfLine;
            ShowLocalVariables = settings.ShowLocalVariables;
            ShowPythonVariables = settings.ShowPythonVariables;
            ScriptControl.ShowSpaces = settings.ShowSpaces;
            ScriptControl.ShowTabs = settings.ShowTabs;
            ScriptControl.IndentationSize = settings.TabSize;
            ScriptControl.TextEditor.FontSize = settings.FontSize;
            ScriptControl.HighlightCurrentLine = settings.HighLightCurrentLine;
            ScriptControl.TextEditor.WordWrap = settings.WordWrap;
            ScriptControl.ForegroundColor = (Color) ColorConverter.ConvertFromString(settings.ForeColor);
            ScriptControl.BackgroundColor = (Color) ColorConverter.ConvertFromString(settings.BackGroundColor);
        }

        #endregion
    }
}
