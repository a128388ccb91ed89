/*
 * Contract for a dialog controller that holds one settable function.
 */
using System.Collections.Generic;
using ObraZo.Functions;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.Dialog
{
    public interface IFilterFunctionDialogController
    {
        IFunction Function { get; set; }

        /// <summary>
        /// Each list entry is one selected argument set, given as an object array.
        /// </summary>
        IFunction CreateFilteredFunctionFromSelection(IList<object[]> arguments, object[] components);

        object[] VariableToArray(IVariable variable);
    }
}
