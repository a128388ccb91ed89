using System.Collections.Generic;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;

namespace ObraZo.Shell.Core.Services
{
    /// <summary>
    /// Finds models by their data and follows the links between models.
    /// </summary>
    public interface IModelService
    {
        bool HasParent(IModel model);

        bool IsLinkedBy(IModel model);

        IModel[] GetModelsLinkedBy(IModel model);

        IModel[] GetModelsLinkedFrom(IModel model);

        IModel GetRootModel(IModel model);

        IEnumerable<IModel> GetModelsByData(Project project, object data);

        IModel GetModelByDataItem(Project project, IDataItem dataItem);
    }
}
