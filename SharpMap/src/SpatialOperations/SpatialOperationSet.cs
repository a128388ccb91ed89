/*
 * Holds a named, ordered chain of spatial operations with its own input data and one output, and
 * can itself sit inside another set. Adding or removing an operation, as reported through the
 * set's collection-changing notifications, reruns operations in the chain and clears the dirty
 * flag. Execute runs every operation in order and stops at the first failure. Coordinate system
 * changes and transformations are pushed to every input and output provider.
 * GetOperationsRecursive and GetAllFeatureProviders flatten nested sets so callers can walk the
 * whole tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;
using log4net;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// A set counts as an operation itself, so it can be placed in another set's Operations list
    /// and gets flattened by GetOperationsRecursive.
    /// </summary>
    [Entity]
    public class SpatialOperationSet : Unique<long>, ISpatialOperationSet
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SpatialOperationSet));
        private string name;
        private IEventedList<ISpatialOperationData> inputs;
        private IEventedList<ISpatialOperation> operations;
        private bool dirty;
        private ISpatialOperationData output;
        private bool enabled;
        private ISpatialOperationSet parent;

        /// <inheritDoc/>
        public virtual string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public virtual IEventedList<ISpatialOperationData> Inputs
        {
            get
            {
                return inputs;
            }
            set
            {
                inputs = value;
            }
        }

        public virtual IEventedList<ISpatialOperation> Operations
        {
            get
            {
                return operations;
            }
            set
            {
                operations = value;
            }
        }

        public virtual bool Dirty
        {
            get
            {
                return dirty;
            }
            protected set
            {
                dirty = value;
            }
        }

        public virtual ICoordinateSystem CoordinateSystem
        {
            get
            {
                // A set with no inputs takes the parent's system, or null when it has no parent;
                // otherwise the first input's provider decides.
                if (!Inputs.Any())
                {
                    return Parent != null ? Parent.CoordinateSystem : null;
                }
                return Inputs[0].Provider.CoordinateSystem;
            }
            set
            {
                // Providers that are null are skipped, and a provider whose system already matches
                // is not reassigned.
                foreach (var data in Inputs.Concat(new[] { Output }))
                {
                    if (data.Provider != null && data.Provider.CoordinateSystem != value)
                    {
                        data.Provider.CoordinateSystem = value;
                    }
                }

                // Each operation gets the system too, so a nested set passes it on to its own
                // inputs and output.
                foreach (var operation in Operations)
                {
                    operation.CoordinateSystem = value;
                }
            }
        }

        /// <summary>
        /// Yields the set itself before its contents, and nested sets yield themselves as well; a
        /// set A holding op1 and set B (holding op2) yields A, op1, B, op2.
        /// </summary>
        public virtual IEnumerable<ISpatialOperation> GetOperationsRecursive()
        {
            yield return this;
            foreach (var operation in Operations)
            {
                var subset = operation as ISpatialOperationSet;
                if (subset != null)
                {
                    foreach (var innerOperation in subset.GetOperationsRecursive())
                    {
                        yield return innerOperation;
                    }
                }
                else
                {
                    yield return operation;
                }
            }
        }

        public virtual ISpatialOperationData Output
        {
            get
            {
                return output;
            }
            set
            {
                output = value;
            }
        }

        public virtual bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        public SpatialOperationSet()
        {
            Operations = new EventedList<ISpatialOperation>();
            Inputs = new EventedList<ISpatialOperationData>();
            // The output is created with this set as its owner, before the subscription below, so
            // no change handling runs during construction.
            Output = new SpatialOperationData(this) { Name = "output" };
            Enabled = true;
            SubscribeToOperationCollectionChanged();
        }

        public virtual void SubscribeToOperationCollectionChanged()
        {
            ((INotifyCollectionChange)this).CollectionChanging += new NotifyCollectionChangingEventHandler(OnCollectionChanging);
        }

        public virtual void UnSubscribeToOperationCollectionChanged()
        {
            ((INotifyCollectionChange)this).CollectionChanging -= new NotifyCollectionChangingEventHandler(OnCollectionChanging);
        }

        /// <summary>
        /// Transforms all feature providers of this set to the target coordinate system of the transformation
        /// </summary>
        /// <param name="transformation">Transformation to apply</param>
        public virtual void Transform(ICoordinateTransformation transformation)
        {
            // ToList takes the provider list once, before any provider's coordinate system is
            // changed inside the loop.
            foreach (var provider in GetAllFeatureProviders().Where(fp => fp != null).ToList())
            {
                SpatialOperation.Transform(provider, transformation);

                provider.CoordinateSystem = (ICoordinateSystem) transformation.TargetCS;
            }
        }

        public virtual IEnumerable<IFeatureProvider> GetAllFeatureProviders()
        {
            // Distinct drops a provider that appears more than once, for example one shared by an
            // input and the output; null providers can still appear.
            return Inputs.Select(i => i.Provider).Concat(Operations.SelectMany(o => o.GetAllFeatureProviders())).Concat(new[] {Output.Provider}).Distinct();
        }

        public virtual void Execute()
        {
            foreach (var operation in Operations)
            {
                try
                {
                    operation.Execute();
                }
                catch (Exception e)
                {
                    // Later operations are not run, and Dirty keeps its value because the
                    // assignment below is not reached.
                    Log.ErrorFormat("Spatial operation failed to execute: " + e.Message);
                    // stop executing further operations.
                    return;
                }
            }

            // execution was ok, we are no longer dirty
            Dirty = false;
        }

        /// <summary>
        /// Runs only operations at startIndex or later that have an input named "input"; with three
        /// operations, startIndex 1 may run the second and third, while startIndex 3 runs nothing.
        /// </summary>
        private void ExecuteOperationsFrom(int startIndex)
        {
            if (startIndex >= Operations.Count) // nothing to execute
            {
                return;
            }

            Operations.Skip(startIndex).Where(o => o.Inputs.Any(input => input.Name == "input")).ForEach(o => o.Execute());
        }

        [Aggregation]
        public virtual ISpatialOperationSet Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }

        private void OnCollectionChanging(object sender, NotifyCollectionChangingEventArgs e)
        {
            var inputData = e.Item as ISpatialOperationData;
            if (inputData != null)
            {
                // Adding data named "input" makes it the source of the set's output; other data
                // items, and removals, change nothing.
                if (e.Action == NotifyCollectionChangeAction.Add && inputData.Name == "input")
                {
                    Output.Source = inputData;
                }
                return;
            }

            var operation = e.Item as ISpatialOperation;
            if (operation == null)
            {
                return;
            }

            // A failure here is only logged and the removal still goes ahead.
            if (e.Action == NotifyCollectionChangeAction.Remove)
            {
                // The later operations are already linked past the removed one: their results are
                // brought up to date without running the removed one or refusing the removal.
                try
                {
                    ExecuteOperationsFrom(e.Index + 1);
                }
                catch (Exception ex)
                {
                    Log.Error("Execution of spatial operation failed: " + ex.Message);
                }
                Dirty = false;
                return;
            }

            // Actions other than add and remove, such as replace, are ignored for operations.
            if (e.Action != NotifyCollectionChangeAction.Add)
            {
                return;
            }

            try
            {
                // check if the operation can be added by executing it
                operation.Execute();

                ExecuteOperationsFrom(e.Index);
            }
            catch (Exception ex)
            {
                Log.Error("Execution of spatial operation failed: " + ex.Message);
                Log.InfoFormat("Canceled adding of operation {0}", operation.Name);
                e.Cancel = true;
            }
            finally
            {
                // Dirty is cleared whether the add succeeded or was cancelled.
                Dirty = false;
            }
        }

        public virtual void SetDirty()
        {
            // The output is marked dirty only when the set goes from clean to dirty, so repeated
            // calls do not notify it again.
            if (!Dirty)
            {
                Dirty = true;
                if (Output != null)
                {
                    Output.SetDirty();
                }
            }
        }

        public virtual bool StartsNewSet
        {
            get
            {
                // A set never reports that it starts a new set.
                return false;
            }
        }
    }
}
