using ObraZo.Functions;
using ObraZo.Functions.Filters;

namespace DalreNix.Plugins.SharpMapGis.ImportExport.Dialog
{
    public partial class FilterFunctionDialogController
    {
        /// <summary>
        /// A filter keeping the chosen values of the argument.
        /// </summary>
        private static IVariableFilter CreateArgumentFilterFromSelection(IVariable argument, object[] values)
        {
            return argument.CreateValuesFilter(values);
        }
    }
}
