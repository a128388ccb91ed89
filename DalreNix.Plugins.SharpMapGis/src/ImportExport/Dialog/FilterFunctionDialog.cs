/*
 * Lets the user pick a subset of a function's argument values and components and turns that choice
 * into a new function through the controller. SetFunction hands the function to both the form and
 * its controller, then fills one list per argument (one or two) plus a disabled components list,
 * with every item selected. A timer revalidates the selection every 500 ms, and the OK button
 * validates again before building FilteredFunction from the selected items and closing with
 * DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Utils;

namespace DalreNix.Plugins.SharpMapGis.ImportExport.Dialog
{
    public partial class FilterFunctionDialog : Form, IFilterFunctionDialog
    {
        public FilterFunctionDialog()
        {
            InitializeComponent();
            // A default controller is created here; callers may replace it through the Controller
            // property before calling SetFunction.
            Controller = new FilterFunctionDialogController();
        }

        public IFilterFunctionDialogController Controller { get; set; }
        protected IFunction Function { get; set; }
        protected string ActionString { get; set; }
        public IFunction FilteredFunction { get; protected set; }

        public void SetFunction(IFunction function, string actionString)
        {
            // The controller gets the same function before FillDialog runs, because FillDialog and
            // later the OK path call into the controller.
            Controller.Function = function;
            Function = function;
            ActionString = actionString;
            FillDialog();
        }

        private void FillDialog()
        {
            // With a null function nothing is filled and the validation timer is not started.
            if (Function != null)
            {
                ThrowIfUnsupportedCoverage();

                Text = "Filter '" + Function.Name + "'";
                okBtn.Text = ActionString;

                // With one argument the second list is hidden and the form shrinks; e.g. a
                // 222-pixel first panel gives a 232-pixel split container and a form width of 232
                // + 10 + 222 = 464.
                if (Function.Arguments.Count == 1)
                {
                    int width = argumentSplitContainer.Panel1.Width;
                    argumentSplitContainer.Panel2Collapsed = true;
                    argumentSplitContainer.Width = width + 10; 
                    Width = argumentSplitContainer.Width + 10 + width;
                }
                argumentOneLbl.Text = string.Format("Select {0} values to {1}:", Function.Arguments[0].DisplayName, ActionString);
                argumentOneList.Listbox.Items.AddRange(Controller.VariableToArray(Function.Arguments[0]));
                argumentOneList.SelectAllItems(true);

                if (Function.Arguments.Count == 2)
                {
                    argumentTwoLbl.Text = string.Format("Select {0} values to {1}:", Function.Arguments[1].DisplayName, ActionString);
                    argumentTwoList.Listbox.Items.AddRange(Controller.VariableToArray(Function.Arguments[1]));
                    argumentTwoList.SelectAllItems(true);
                }

                // The components list is disabled in the designer, so the user cannot change this
                // all-selected state; selecting everything up front also makes the initial
                // selection valid.
                componentsList.Listbox.Items.AddRange(Function.Components.Cast<object>().ToArray());
                componentsList.SelectAllItems(true);

                validationTimer.Start();
            }
        }

        public void ThrowIfUnsupportedCoverage()
        {
            // Only one or two arguments and at least one component are accepted; anything else
            // raises ArgumentException naming the 'function' parameter.
            if (Function.Arguments.Count < 1 || Function.Arguments.Count > 2)
            {
                throw new ArgumentException(string.Format("Unexpected number of arguments for '{0}': {1}. Support only 1 or 2 arguments.", 
                    Function, Function.Arguments.Count), "function");
            }
            if (Function.Components.Count == 0)
            {
                throw new ArgumentException(string.Format("Unexpected number of components for '{0}': {1}. Support only >0 components.",
                    Function, Function.Components.Count), "function");
            }
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            // An invalid selection leaves the dialog open with the error shown beside the OK
            // button.
            if (!Validate())
            {
                return;
            }
            CreateFilteredFunctionFromSelection();

            // Setting DialogResult on a modal form closes it, so FilteredFunction has to be set
            // first.
            DialogResult = DialogResult.OK;
        }

        public void CreateFilteredFunctionFromSelection()
        {
            // One array of selected values per argument, in argument order, so index 0 matches
            // Arguments[0].
            var argumentValues = new List<object[]>();
            argumentValues.Add(argumentOneList.Listbox.SelectedItems.Cast<object>().ToArray());
            if (Function.Arguments.Count > 1)
            {
                argumentValues.Add(argumentTwoList.Listbox.SelectedItems.Cast<object>().ToArray());
            }
            var componentValues = componentsList.Listbox.SelectedItems.Cast<object>().ToArray();

            FilteredFunction = Controller.CreateFilteredFunctionFromSelection(argumentValues, componentValues);
        }

        #region Validation

        private void Timer1Tick(object sender, EventArgs e)
        {
            // Fires while the timer runs, so the error icon follows the selection without waiting
            // for OK.
            Validate();
        }

        private bool Validate()
        {
            string errorMessage;
            bool valid = ValidateSelection(out errorMessage);
            errorProvider.SetIconAlignment(okBtn, ErrorIconAlignment.MiddleLeft);
            errorProvider.SetError(okBtn, errorMessage);
            return valid;
        }

        /// <summary>
        /// Checks run in order and only the first failing rule's message is returned: first
        /// argument, then the second argument when present, then components.
        /// </summary>
        private bool ValidateSelection(out string errorMessage)
        {
            if (argumentOneList.Listbox.SelectedIndices.Count <= 0)
            {
                errorMessage = "Select at least one value for argument " + Function.Arguments[0].DisplayName;
                return false;
            }
            if (Function.Arguments.Count > 1 && argumentTwoList.Listbox.SelectedIndices.Count <= 0)
            {
                errorMessage = "Select at least one value for argument " + Function.Arguments[1].DisplayName;
                return false;
            }
            if (componentsList.Listbox.SelectedIndices.Count <= 0)
            {
                errorMessage = "Select at least one component";
                return false;
            }
            errorMessage = "";
            return true;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Explicit interface implementation that forwards to Form.ShowDialog, showing the form
        /// modally.
        /// </summary>
        DialogResult IFilterFunctionDialog.ShowDialog()
        {
            return ShowDialog();
        }
    }
}
