using System.Collections.Generic;
using System.Linq;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Utils;

namespace ObraZo.Shell.Core.Extensions
{
    public static class FolderExtensions
    {
        /// <summary>
        /// Every model in the folder and below it, also the models inside other models.
        /// </summary>
        public static IEnumerable<IModel> GetAllModelsRecursive(this Folder folder)
        {
            return folder.GetAllItemsRecursive().OfType<IModel>();
        }
    }
}
