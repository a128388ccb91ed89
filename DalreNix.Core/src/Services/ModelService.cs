/*
 * Answers questions about how models relate through links between their data items and through
 * ownership. It checks whether a model's items link to or are linked by others, lists the other
 * models on either side of those links, finds the top-most owning model, and looks up which models
 * in a project hold given data. It also lists a model's output items, including nested ones. Each
 * query stands alone and keeps no state between calls; the private recursive helpers serve only
 * their public callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Extensions;
using ObraZo.Shell.Core.Services;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;
using log4net;

namespace DalreNix.Core.Services
{

    /// <summary>
    /// Currently contains helper methods for getting info about model data items
    /// </summary>
    public class ModelService : IModelService
    {
        private IApplication app;

        public ModelService(IApplication app)
        {
            this.app = app;
        }

        /// <summary>
        /// Only the model's direct DataItems are checked, and it stops at the first one with a
        /// LinkedTo target; a null model gives false.
        /// </summary>
        public bool HasParent(IModel model)
        {
            if (model != null)
            {
                foreach (IDataItem dataItem in model.DataItems)
                {
                    if (dataItem.LinkedTo != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true at the first direct data item that has any LinkedBy entry; a null model
        /// gives false.
        /// </summary>
        public bool IsLinkedBy(IModel model)
        {
            if (model != null)
            {
                foreach (IDataItem dataItem in model.DataItems)
                {
                    if (dataItem.LinkedBy.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Each item that links to any of the model's items adds its owner, in order of first
        /// encounter, skipping the model itself and duplicates. An owner that is not an IModel
        /// makes the cast throw.
        /// </summary>
        public IModel[] GetModelsLinkedBy(IModel model)
        {
            var linkedModels = new List<IModel>();
            foreach (var exitPoint in model.AllDataItems)
            {
                foreach (var linkedToExitPoint in exitPoint.LinkedBy)
                {
                    var linkedModel = (IModel) linkedToExitPoint.Owner;
                    if (!linkedModel.Equals(model) && !linkedModels.Contains(linkedModel))
                    {
                        linkedModels.Add(linkedModel);
                    }
                }
            }
            return linkedModels.ToArray();
        }
        public IModel[] GetModelsLinkedFrom(IModel model)
        {
            var linkedModels = new List<IModel>();
            // The set is both the source of the linking items and the membership test used in the
            // filter below.
            var allDataItems = 
                new HashSet<IDataItem>(model.GetAllItemsRecursive().OfType<IDataItem>());
            var linkedDataItems = 
                from di in allDataItems
                where di.LinkedBy != null && di.LinkedBy.Count > 0
                from linkedDataItem in di.LinkedBy
                select linkedDataItem;

            foreach (IDataItem linkedDataItem in linkedDataItems.ToList())
            {
                // A linking item inside a DataItemSet belongs to the set's owner; any other item
                // is climbed to its top parent, whose owner is used. Either way the result may be
                // null, which the filter drops.
                var linkedModel = linkedDataItem.Owner is DataItemSet 
                    ? (((DataItemSet)linkedDataItem.Owner).Owner) as IModel
                    : GetOwnerModel(linkedDataItem);

                // A link whose linking item lies inside this model's own item tree is skipped, so
                // a model's own children never list it as a linking model.
                if (linkedModel != null 
                    && !linkedModel.Equals(model) 
                    && !linkedModels.Contains(linkedModel)
                    && !allDataItems.Contains(linkedDataItem)) // don't show parent of children
                {
                    linkedModels.Add(linkedModel);
                } 
            }
            return linkedModels.ToArray();
        }
        /// <summary>
        /// Recursion stops at the item with no Parent, and that item's Owner, if it is a model, is
        /// returned.
        /// </summary>
        private static IModel GetOwnerModel(IDataItem dataItem)
        {
            return dataItem.Parent == null
                ? (IModel)(dataItem.Owner as IModel)
                : GetOwnerModel(dataItem.Parent);
        }

        /// <summary>
        /// With A owning B owning C, GetRootModel(C) gives A, while GetRootModel(A) gives null
        /// because A is its own root.
        /// </summary>
        public IModel GetRootModel(IModel model)
        {
            IModel rootModel = GetRootModelRecursive(model);
            return !ReferenceEquals(rootModel, model) ? rootModel : null;
        }

        /// <summary>
        /// Climbs Owner while it is a model; a null model throws on the first access.
        /// </summary>
        private static IModel GetRootModelRecursive(IModel model)
        {
            var owner = model.Owner as IModel;
            return owner != null ? GetRootModelRecursive(owner) : model;
        }

        /// <summary>
        /// Lazily yields every model whose recursive item tree contains the data, compared through
        /// Contains.
        /// </summary>
        public IEnumerable<IModel> GetModelsByData(Project project, object data)
        {
            return project.RootFolder.GetAllModelsRecursive().Where(m => m.GetAllItemsRecursive().Contains(data));
        }

        /// <summary>
        /// Returns the first model in folder traversal order with an equal item in AllDataItems, or
        /// null when none has one.
        /// </summary>
        public IModel GetModelByDataItem(Project project, IDataItem dataItem)
        {
            return project.RootFolder.GetAllModelsRecursive().FirstOrDefault(m => m.AllDataItems.Any(di => Equals(di, dataItem)));
        }

        [Obsolete("This function is replaced by the folder extension method \"GetAllModelsRecursive\"")]
        public IEnumerable<IModel> GetAllModels(Folder folder)
        {
            return folder.GetAllModelsRecursive();
        }

        /// <summary>
        /// The role test is bitwise, so an item whose role combines Output with other flags still
        /// matches. Output sets are searched depth first, with each set yielded before its
        /// children.
        /// </summary>
        public static IEnumerable<IDataItem> GetOutputDataItems(IDataItemSet dataItemSet)
        {
            foreach (IDataItem dataItem in dataItemSet.DataItems.Where(di => (di.Role & DataItemRole.Output) == DataItemRole.Output))
            {
                yield return dataItem;

                if (dataItem is IDataItemSet)
                {
                    foreach (IDataItem childDataItem in GetOutputDataItems((IDataItemSet)dataItem).Where(di => (di.Role & DataItemRole.Output) == DataItemRole.Output))
                    {
                        yield return childDataItem;
                    }
                }
            }
        }

        /// <summary>
        /// Filters the model's top-level items the same way and hands each nested output set to the
        /// set overload.
        /// </summary>
        public static IEnumerable<IDataItem> GetOutputDataItems(IModel model)
        {
            foreach (IDataItem dataItem in model.DataItems.Where(d => (d.Role & DataItemRole.Output) == DataItemRole.Output))
            {
                yield return dataItem;

                if (dataItem is IDataItemSet)
                {
                    foreach (IDataItem childDataItem in GetOutputDataItems((IDataItemSet)dataItem))
                    {
                        yield return childDataItem;
                    }
                }
            }
        }
    }
}
