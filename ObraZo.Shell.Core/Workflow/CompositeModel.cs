/*
 * Groups activities into one model. Executing it initializes and then executes each child in list
 * order, and it stops and marks itself Failed at the first child that ends Failed. The Activities
 * setter and the list's change handler keep the Owner of every child model pointing at this
 * composite while that model is in the list.
 */
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;

namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// A model made of activities (models) that are run one after the other, each initialized
    /// right before it is executed; the run stops at the first that fails.
    /// </summary>
    [Entity]
    public class CompositeModel : ModelBase, ICompositeModel
    {
        /// <summary>
        /// The current list; its CollectionChanged handler is moved whenever the list is replaced.
        /// </summary>
        private IEventedList<IActivity> activities;

        public CompositeModel()
        {
            Activities = new EventedList<IActivity>();
        }

        /// <summary>
        /// Items of a read-only composite model are not to be removed or renamed by the user.
        /// </summary>
        public virtual bool ReadOnly { get; set; }

        public virtual IEventedList<IActivity> Activities
        {
            get { return activities; }
            set
            {
                if (activities != null)
                {
                    activities.CollectionChanged -= ActivitiesCollectionChanged;
                }
                activities = value;
                if (activities != null)
                {
                    activities.CollectionChanged += ActivitiesCollectionChanged;
                    // Models already in a newly assigned list get this composite as owner here,
                    // because no change event reports them.
                    foreach (var model in activities.OfType<IModel>())
                    {
                        model.Owner = this;
                    }
                }
            }
        }

        public virtual IEnumerable<IModel> Models
        {
            get { return Activities.OfType<IModel>(); }
        }

        public override IEnumerable<object> GetDirectChildren()
        {
            return base.GetDirectChildren().Concat(Activities.Cast<object>());
        }

        /// <summary>
        /// Left empty: children are initialized one by one in OnExecute, just before each one runs.
        /// </summary>
        protected override void OnInitialize()
        {
        }

        protected override void OnExecute()
        {
            // Iterates a copy, so a change to Activities during a run does not disturb the loop.
            // For example, with [A, B, C] and B failing Initialize, A runs, C never starts and
            // this model ends Failed.
            foreach (var activity in Activities.ToList())
            {
                activity.Initialize();
                if (activity.Status == ActivityStatus.Failed)
                {
                    Status = ActivityStatus.Failed;
                    return;
                }
                activity.Execute();
                if (activity.Status == ActivityStatus.Failed)
                {
                    Status = ActivityStatus.Failed;
                    return;
                }
            }
        }

        private void ActivitiesCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            var model = e.Item as IModel;
            // Only changes of the current list that involve a model are handled; other activities
            // have no owner to set.
            if (sender != activities || model == null)
            {
                return;
            }
            // Any action other than Remove makes this composite the owner.
            model.Owner = e.Action == NotifyCollectionChangeAction.Remove ? null : this;
        }
    }
}
