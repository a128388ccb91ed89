/*
 * Answers questions about data items in a project by walking its item tree. It checks an item
 * against its owning model, finds items by value or by what links to them, and lists allowed
 * source/target pairs for new links. The model service maps each data item to its model, and that
 * model decides whether a link is allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Services;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;

namespace DalreNix.Core.Services
{
    public class DataItemService : IDataItemService
    {
        public DataItemService(IModelService modelService, IHybridProjectRepository _hybridProjectRepository)
        {
            ModelService = modelService;
            HybridProjectRepository = _hybridProjectRepository;
        }

        public IHybridProjectRepository HybridProjectRepository { get; private set; }

        public IModelService ModelService { get; private set; }

        public bool IsDataItemValid(IDataItem dataItem)
        {
            if (null == dataItem)
                throw new ArgumentNullException("dataItem");

            // An item with no owner, or whose owner is not a model, counts as valid.
            var owner = dataItem.Owner as IModel;
            return null == owner || owner.IsDataItemValid(dataItem);
        }

        /// <summary>
        /// Returns the first unlinked data item whose value equals the given one. Static Equals
        /// also matches two null values. A null project or no match gives null.
        /// </summary>
        public IDataItem GetDataItemByValue(Project project, object value)
        {
            if (project == null)
            {
                return null;
            }

            return project.GetAllItemsRecursive().OfType<IDataItem>().FirstOrDefault(
                dataItem => Equals(dataItem.Value, value) && !dataItem.IsLinked);
        }

        public IEnumerable<IDataItem> GetLinkedByDataItems(Project project, IDataItem dataItem)
        {
            // The == operator compares references here, so only items linked to this exact
            // instance are returned. The query is lazy and runs when enumerated.
            return project.GetAllItemsRecursive().OfType<IDataItem>().Where(d => d.LinkedTo == dataItem);
        }

        public IList<ObraZo.Utils.Tuple<IDataItem, IDataItem>> GetValidLinkOptions(Project project, IProjectItem source, IProjectItem target)
        {
            // Role is a flag set: an item marked Input|Output can appear on both the source and
            // the target side.
            var sourceDataItems = source.GetAllItemsRecursive().OfType<IDataItem>().Where(di => (di.Role & DataItemRole.Shared) == DataItemRole.Shared || (di.Role & DataItemRole.Input) == DataItemRole.Input);
            // This query is lazy, so it walks the target tree again for each source item.
            var targetDataItems = target.GetAllItemsRecursive().OfType<IDataItem>().Where(di => (di.Role & DataItemRole.Output) == DataItemRole.Output);

            var result = new List<ObraZo.Utils.Tuple<IDataItem, IDataItem>>();
            foreach (var sourceDataItem in sourceDataItems)
            {
                foreach (var targetDataItem in targetDataItems)
                {
                    var model = ModelService.GetModelByDataItem(project, sourceDataItem);
                    var targetModel = ModelService.GetModelByDataItem(project, targetDataItem);

                    // Because && binds tighter than ||, this skips a pair when neither item
                    // belongs to a model, or when the source's model forbids the link.
                    if (model == null && targetModel == null || model != null && !model.IsLinkAllowed(sourceDataItem, targetDataItem))
                        continue;

                    if (targetModel != null && !targetModel.IsLinkAllowed(sourceDataItem, targetDataItem))
                        continue;

                    // Skips pairing an item with itself, which can happen when source and target
                    // overlap and the item has both Input and Output roles.
                    if (Equals(sourceDataItem,targetDataItem))
                       continue;

                    // Skip a source already linked to this target, so an existing link is not
                    // offered again.
                    if (Equals(sourceDataItem.LinkedTo, targetDataItem))
                        continue;

                    result.Add(new ObraZo.Utils.Tuple<IDataItem, IDataItem>(sourceDataItem, targetDataItem));
                }
            }
            return result;
        }
    }
}
