/*
 * Shows script variables in two tabbed grids: local variables taken from ObjectList, and watch
 * variables the user enters as expressions. Setting ObjectList or ShowPythonVariables rebuilds the
 * local list, dropping Python types, functions and names wrapped in double underscores. Watch
 * variables live in an evented list that backs their binding source, and each one holds the
 * current ScriptHost, which is handed out when the host is set and cleared when the variable is
 * removed. The single navigator is rebound to whichever tab is shown, and only the watch tab gets
 * delete and refresh. Selecting a row passes its value to ShowProperties, and list and dictionary
 * values are shown through repr run on the script host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using IronPython.Runtime;
using IronPython.Runtime.Types;

namespace DalreNix.Plugins.Scripting.Gui.Forms
{
    public partial class ScriptingVariablesControl : UserControl
    {
        public ScriptingVariablesControl()
        {
            // InitializeComponent binds the watch source only to the WatchScriptingVariable type;
            // the next line replaces that with the live list, so it must run after this call.
            InitializeComponent();
            watchScriptingVariableBindingSource.DataSource = watchScriptingVariables; 
            // Removals are observed so that a deleted watch variable lets go of the script host.
            watchScriptingVariables.CollectionChanged += WatchScriptingVariablesCollectionChanged; 

            // A no-op default lets SetCurrentPropertyObject call this without a null check.
            ShowProperties = (o) => { };
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ICollection<KeyValuePair<object, object>> ObjectList
        {
            get { return objectList; }
            set
            {
                // Each assignment rebuilds the local grid at once; assigning null empties it.
                objectList = value;
                RefreshLocalVariables();
            }
        }

        public Action<object> ShowProperties { get; set; }

        public bool ShowPythonVariables
        {
            get
            {
                return showPythonVariables;
            }
            set
            {
                showPythonVariables = value;
                RefreshLocalVariables();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ScriptHost ScriptHost
        {
            get { return scriptHost; }
            set
            {
                scriptHost = value;
                // Variables added later get the host through their constructor, so both paths keep
                // every watch variable on the same host.
                watchScriptingVariables.ForEach(d => d.ScriptHost = scriptHost); //give all watch variables the script host
            }
        }

        private bool CanDeleteRow
        {
            // The watch grid allows adding rows, so its trailing new-row placeholder can be
            // current; deleting is barred while it is, and also when nothing is selected.
            get { return watchScriptingVariableBindingSource.Current != null && (watchScriptingVariableBindingSource.Position != dataGridViewWatchVariables.NewRowIndex); }
        }

        public void AddWatchVariable(string selectedText)
        {
            // The binding source adds to the underlying watch list, so the grid shows the new row.
            watchScriptingVariableBindingSource.Add(new WatchScriptingVariable(selectedText, scriptHost));
        }

        public void SetWatchVariablesToOutOfDate()
        {
            // The watch grid's cell formatting draws stale variables in italics; the refresh makes
            // it repaint them that way.
            watchScriptingVariables.ForEach(v => v.UpToDate = false);
            dataGridViewWatchVariables.Refresh();
        }

        private void WatchScriptingVariablesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // Only removals matter here, because added items already carry the host.
            if ((e.Action == NotifyCollectionChangeAction.Remove))
            {
                ((WatchScriptingVariable) e.Item).ScriptHost = null;
            }
        }

        private ICollection<KeyValuePair<object, object>> objectList;
        private ScriptHost scriptHost;
        private bool showPythonVariables;
        private readonly EventedList<WatchScriptingVariable> watchScriptingVariables = new EventedList<WatchScriptingVariable>();

        private void RefreshLocalVariables()
        {
            // With no object list the grid is unbound instead of showing stale rows.
            if (objectList == null)
            {
                scriptingVariableBindingSource.DataSource = null;
                return;
            }

            // Types, functions and classes (Python 3 classes are Python types too) are dropped, so
            // only data values remain. Every key must be a string, or the cast throws
            // InvalidCastException.
            scriptingVariableBindingSource.DataSource
                = objectList.Where(o => !(o.Value is PythonType) && !(o.Value is PythonFunction)                               //no classes
                                        && ShowVariable((string)(o.Key)))                                                       //.Net class, is it a variable?
                .Select(o => new ScriptingVariable((string)(o.Key), o.Value))
                .ToList();
        }

        private bool ShowVariable(string variableName)
        {
            // With ShowPythonVariables off, only names that both start and end with a double
            // underscore are hidden: "__name__" is dropped, while "__x" and "x__" are shown.
            return ShowPythonVariables
                || (!variableName.StartsWith("__") || !variableName.EndsWith("__"));     //for safety start with __ is enough but python internal variables start and end with __
        }

        private void toolStripButtonRefresh_Click(object sender, EventArgs e)
        {
            // Re-evaluates every watch expression, then repaints so the new values and styles
            // appear.
            watchScriptingVariables.ForEach(o => o.Refresh());
            dataGridViewWatchVariables.Refresh();
        }

        private void bindingSourceWatch_AddingNew(object sender, AddingNewEventArgs e)
        {
            // Rows the user types into the grid's new row start with an empty expression bound to
            // the current host.
            e.NewObject = new WatchScriptingVariable("", scriptHost);
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 0 = local variables
            var localVariablesTabIsSelected = (tabControl1.SelectedIndex == 0);
            // One navigator serves both tabs, so its position, count and add buttons follow the
            // visible grid.
            bindingNavigator.BindingSource = localVariablesTabIsSelected
                                                 ? scriptingVariableBindingSource
                                                 : watchScriptingVariableBindingSource;
            // remove set current delete should only be possible in watchvar panel
            bindingNavigatorDeleteItem1.Enabled = !localVariablesTabIsSelected && CanDeleteRow;
            toolStripButtonRefresh.Enabled = !localVariablesTabIsSelected;
        }

        private void dataGridViewWatchVariables_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // oldRow is null for a row with no bound WatchScriptingVariable, such as the new-row
            // placeholder, and that row gets no formatting.
            var oldRow = dataGridViewWatchVariables.Rows[e.RowIndex].DataBoundItem as WatchScriptingVariable;

            if (oldRow == null)
            {
                return;
            }

            if (!oldRow.UpToDate)
            {
                // Every cell of a stale row is italic, which is why this runs before the column
                // check.
                e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Italic);
            }

            if (e.ColumnIndex != LocalValueAsTextColumn.Index || scriptHost == null)
            {
                // skip all formattings but that of the value in the second column
                return;
            }

            // Lists and dictionaries are shown as the host's repr of the variable's name; for a
            // variable named x the statement run is repr(x).
            if (oldRow.Value is PythonList || oldRow.Value is PythonDictionary)
            {
                // Note: this also shows 'repr()' for dicts, which differs from its own string representation..
                var result = scriptHost.TryToExecuteStatement(string.Format("repr({0})", oldRow.Name));
                e.Value = result;
                e.FormattingApplied = true;
            }
        }

        private void bindingNavigatorDeleteItem1_Click(object sender, EventArgs e)
        {
            // The navigator's DeleteItem is null, so the click is handled here, and the same check
            // keeps the placeholder row from being removed.
            if (CanDeleteRow) 
            {
                bindingNavigator.BindingSource.RemoveCurrent();
            }
        }

        private void dataGridViewWatchVariables_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            var variable = watchScriptingVariableBindingSource.Current as WatchScriptingVariable;
            if (variable == null) return;

            // After the user edits a cell, the variable is evaluated again and only that row is
            // repainted.
            variable.Refresh();
            dataGridViewWatchVariables.InvalidateRow(e.RowIndex);
        }

        private void scriptingVariableBindingSource_CurrentChanged(object sender, EventArgs e)
        {
            SetCurrentPropertyObject(scriptingVariableBindingSource.Current as ScriptingVariable);
        }
        
        private void watchScriptingVariableBindingSource_CurrentChanged(object sender, EventArgs e)
        {
            SetCurrentPropertyObject(watchScriptingVariableBindingSource.Current as ScriptingVariable);
            // Kept in step with the selection here, because the tab handler only updates it when
            // the tab changes.
            bindingNavigatorDeleteItem1.Enabled = CanDeleteRow;
        }
        
        private void SetCurrentPropertyObject(ScriptingVariable scriptingVariable)
        {
            // Null arrives when there is no current row or the current item is not a
            // ScriptingVariable.
            if (scriptingVariable == null)
            {
                return;
            }

            ShowProperties(scriptingVariable.Value);
        }

        private void dataGridViewLocalVariables_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only the value cell of a list or dictionary is rewritten, and only while a host
            // exists to run repr; other cells keep the grid's default text.
            if (e.ColumnIndex != LocalValueAsTextColumn.Index || scriptHost == null)
            {
                //skip all formattings but that of the value in the second column
                return;
            }

            var oldRow = dataGridViewLocalVariables.Rows[e.RowIndex].DataBoundItem as ScriptingVariable;
            if (oldRow == null || !(oldRow.Value is PythonList || oldRow.Value is PythonDictionary))
            {
                return;
            }

            var result = scriptHost.TryToExecuteStatement(string.Format("repr({0})", oldRow.Name));
            e.Value = result;
            e.FormattingApplied = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // References to the host, the object list and both data sources are dropped before
                // the components are disposed, so the control no longer keeps them reachable.
                scriptHost = null;
                objectList = null;
                watchScriptingVariableBindingSource.DataSource = null;
                scriptingVariableBindingSource.DataSource = null; 
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
