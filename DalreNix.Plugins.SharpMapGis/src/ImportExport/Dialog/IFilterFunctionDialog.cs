using System.Windows.Forms;
using ObraZo.Functions;

namespace DalreNix.Plugins.SharpMapGis.ImportExport.Dialog
{
    /// <summary>
    /// Lets the user choose the argument values and components of a function to act on (import,
    /// export, ...); the function filtered on the choice is FilteredFunction.
    /// </summary>
    public interface IFilterFunctionDialog
    {
        IFilterFunctionDialogController Controller { get; set; }

        IFunction FilteredFunction { get; }

        void SetFunction(IFunction function, string actionString);

        DialogResult ShowDialog();
    }
}
