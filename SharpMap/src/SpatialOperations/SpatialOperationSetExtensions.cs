/*
 * Builds and edits chains of spatial operations inside nested operation sets. In each chain, an
 * operation's "input" is linked to the previous operation's output, and the first operation is
 * linked to the set's own "input". The set's Output follows the last plain (non-set) operation.
 * AddOperation either places an operation directly or first wraps it in a new child set; both
 * paths go through AddSpatialOperation, which picks InsertOperation or AppendOperation.
 * RemoveOperation reconnects an operation's consumers to whatever fed it and then drops sets left
 * empty up the parent chain. Feature-type checks gate each relink, and failures are logged and
 * returned as false or null.
 */
using System;
using System.Linq;
using SharpMap.Api.SpatialOperations;
using log4net;

namespace SharpMap.SpatialOperations
{
    public static class SpatialOperationSetExtensions
    {
        /// <summary>
        /// Shared logger for the error messages written when a compatibility check or a link fails.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(SpatialOperationSetExtensions));

        /// <summary>
        /// Inserts or appends spatial operation to spatial operaion set.
        /// </summary>
        public static ISpatialOperation AddOperation(this ISpatialOperationSet set, ISpatialOperation operation,
                                                     ISpatialOperation previousOperation = null)
        {
            // Operations that don't start a new set go straight into the given set; the caller
            // gets the operation back on success and null on failure.
            if (!operation.StartsNewSet)
            {
                if (!AddSpatialOperation(set, operation, previousOperation))
                {
                    return null;
                }
                return operation;
            }

            // The wrapper gets its own "input" data with the operation's input feature type, so
            // the wrapped operation can link to it as the wrapper's first child.
            var addedOperationSet = new SpatialOperationSet {Parent = set};
            var input = operation.GetInput("input");
            if (input != null)
            {
                addedOperationSet.Inputs.Add(new SpatialOperationData(addedOperationSet)
                                            {
                                                Name = "input",
                                                FeatureType = input.FeatureType
                                            });
            }
            //we don't need that operation to subscribe to inner operations being added/removed while we do it here as well
            addedOperationSet.UnSubscribeToOperationCollectionChanged();

            // The operation is appended to the still-empty wrapper, so it links to the wrapper's
            // input created above. Resubscribing happens before opSuccess is checked, so the
            // wrapper is subscribed again even when this add fails.
            var opSuccess = AddSpatialOperation(addedOperationSet, operation);

            //we are done building the operation, sublclass should be aware of child operations.
            addedOperationSet.SubscribeToOperationCollectionChanged();
            
            if (!opSuccess)
            {
                return null;
            }
            // The wrapper is placed in set only after the inner add succeeded, and on success the
            // wrapper, not the operation, is returned.
            if (!AddSpatialOperation(set, addedOperationSet, previousOperation))
            {
                return null;
            }
            return addedOperationSet;
        }

        /// <summary>
        /// Removes a spatial operation from the set. If the operation is used as input by other operations removal fails.
        /// If the removal operation is successful, the inputs of operations that used removed operation as input will receive a proper new source
        /// </summary>
        public static bool RemoveOperation(this ISpatialOperationSet set, ISpatialOperation operation)
        {
            // A proxy is resolved to its Source, so the checks and removal below act on the object
            // actually held in the set.
            var proxyOperation = operation as SpatialOperationSetProxy;
            if (proxyOperation != null)
            {
                operation = proxyOperation.Source;
            }

            var operationSet = operation as ISpatialOperationSet;
            if (operationSet != null)
            {
                // A nested set is refused if any child feeds a non-"input" input anywhere under
                // the root. Otherwise it is removed without relinking, since AppendOperation never
                // makes a nested set part of the output chain.
                if (operationSet.Operations.Any(childOperation => childOperation.IsUsedAsInput()))
                {
                        return false;
                }

                return set.Operations.Remove(operation);
            }

            // Removal is refused when the operation feeds a secondary input somewhere in the root
            // tree, or when it is not a member of this set.
            if (operation.IsUsedAsInput()) return false;

            if (set.Operations.IndexOf(operation) <= -1) return false;

            var inputData = operation.GetInput("input");
            // previousOperation is the sibling whose Output is this operation's input source. It
            // is null when the operation reads from the set's input or has no "input" at all.
            ISpatialOperation previousOperation = inputData != null ? set.Operations.FirstOrDefault(o => Equals(o.Output, inputData.Source)) : null;

            // switch inputs of operations that use the removed operation to proper next operation
            var operationsUsingOperation = set.Operations.Where(o => o.GetInput("input") != null && Equals(o.GetInput("input").Source, operation.Output)).ToList();
            
            // Every consumer must accept the predecessor's output type before any relink, so a
            // refusal leaves all links unchanged. With no consumers the operation was last, and
            // the set's Output moves back to the predecessor.
            if (previousOperation != null)
            {
                if (operationsUsingOperation.Any(o => !CanConnectOperations(previousOperation, o )))
                {
                    Log.ErrorFormat("Operation {0} cannot be deleted.", operation.Name);
                    return false;
                }
                foreach (var operationUsingOperation in operationsUsingOperation)
                {
                    operationUsingOperation.LinkInput("input", previousOperation.Output);
                }
                if (!operationsUsingOperation.Any())
                {
                    set.LinkOutputs(previousOperation);
                }
            }
            else
            {
                // Without a predecessor, consumers are relinked to the set's own input. If nothing
                // consumed the operation, the set's Output falls back to that input, so the set
                // passes its input straight through.
                if (operationsUsingOperation.Any(o => !CanInsertSpatialOperation(set, o)))
                {
                    Log.ErrorFormat("Operation {0} cannot be deleted.", operation.Name);
                    return false;
                }
                foreach (var operationUsingOperation in operationsUsingOperation)
                {
                    operationUsingOperation.LinkInput("input", set.GetInput("input"));    
                }

                if (!operationsUsingOperation.Any())
                {
                    set.Output.Source = set.GetInput("input");
                }
            }
            
            set.Operations.Remove(operation);
           
            // Removing the last child also removes the set from its parent, which can cascade
            // upward through several empty ancestors; the result of that call does not affect the
            // true returned here.
            if (!set.Operations.Any() && set.Parent != null)
            {
                // remove empty set
                RemoveOperation(set.Parent, set);
            }

            return true;
        }

        /// <summary>
        /// Checks if the operation is used as input by any of the other operations inside its rootSet 
        /// </summary>
        public static bool IsUsedAsInput(this ISpatialOperation childOperation)
        {
            // The search covers the whole tree from the topmost ancestor, not only the operation's
            // own set. RemoveOperation only relinks inputs named "input", so any other input
            // pointing at this output blocks removal. If the topmost ancestor is not a set,
            // rootSet is null and the result is false.
            var rootSet = GetRootSet(childOperation);
            if (rootSet != null && rootSet.GetOperationsRecursive().Any(op => op.Inputs.Any(input => input.Name != "input" && input.Source == childOperation.Output)))
            {
                return true;
            }

            return false;
        }

        private static ISpatialOperationSet GetRootSet(this ISpatialOperation spatialOperation)
        {
            // Walks up Parent recursively and returns the topmost ancestor, or null when that
            // ancestor is not an ISpatialOperationSet.
            if (spatialOperation.Parent == null)
            {
                return spatialOperation as ISpatialOperationSet;
            }
            return spatialOperation.Parent.GetRootSet();
        }

        /// <summary>
        /// Adds opeartion to set appending to end if previous operation is null and insernting after specified previousOperation otherwise.
        /// </summary>
        private static bool AddSpatialOperation(ISpatialOperationSet set, ISpatialOperation operation, ISpatialOperation previousOperation = null)
        {
            // Chooses between inserting after previousOperation and appending at the end of the
            // set.
            if (previousOperation != null)
            {
                return InsertOperation(set, operation, previousOperation);
            }
            else
            {
                return AppendOperation(set, operation);
            }
        }

        public static ISpatialOperationData GetLastOperationData(this ISpatialOperationSet spatialOperationSet)
        {
            // Nested sets are skipped, so this is the output of the last plain operation. When
            // there is none, it is the set's "input", which may be null; this is the same data
            // AppendOperation would link a new operation to.
            var lastOperation = spatialOperationSet.Operations.LastOrDefault(operation => !(operation is ISpatialOperationSet));
            if (lastOperation != null)
            {
                return lastOperation.Output;
            }

            return spatialOperationSet.GetInput("input");
        }

        /// <summary>
        /// Adds operation at the end of the spatial operation set chain. Connnects input of operation to the previous operation output or leave input uninitialized if the currect set has no operations
        /// </summary>
        private static bool AppendOperation(this ISpatialOperationSet parentSet, ISpatialOperation operation)
        {
            // An operation without an "input" is not linked upstream, but it still becomes the
            // set's output and is added to the set.
            if (operation.GetInput("input") != null)
            {
                // connect to previous operation if any, if not connect to input of the set
                var lastOperation = parentSet.Operations.LastOrDefault(o => !(o is ISpatialOperationSet));
                // Nested sets are skipped when picking the predecessor, so a plain operation
                // appended after a nested set links to the plain operation before it, bypassing
                // the nested set.
                if (lastOperation != null)
                {
                    if (!CanConnectOperations(lastOperation, operation))
                    {
                        Log.ErrorFormat("Operation '{0}' is incompatible with previous operation '{1}'.",
                                        operation.Name, lastOperation.Name);
                        return false;
                    }
                    // LinkInput may throw; the exception is swallowed, logged and turned into
                    // false before anything is added to the set.
                    try
                    {
                        operation.LinkInput("input", lastOperation.Output);
                    }
                    catch
                    {
                        Log.ErrorFormat("Operation '{0}' could not link input to last operation '{1}'.", operation.Name,
                                        lastOperation.Name);
                        return false;
                    }
                }
                else
                {
                    // For the first plain operation, its input type must accept the set's input
                    // type. For example, an input typed as a base class accepts a set input typed
                    // as a subclass, but not the reverse.
                    if (!CanInsertSpatialOperation(parentSet, operation))
                    {
                        Log.ErrorFormat("Operation '{0}' is incompatible with set'{1}'.", operation.Name,
                                        parentSet.Name);
                        return false;
                    }
                    try
                    {
                        operation.LinkInput("input", parentSet.GetInput("input"));
                    }
                    catch
                    {
                        Log.ErrorFormat("Operation '{0}' could not link input to parent set '{1}'.", operation.Name,
                                        parentSet.Name);
                        return false;
                    }
                }
            }

            // Only plain operations become the set's Output; a nested set appended at the end
            // leaves Output on the earlier plain operation.
            if (!(operation is ISpatialOperationSet))
            {
                try
                {
                    parentSet.LinkOutputs(operation);
                }
                catch
                {
                    Log.ErrorFormat("Operation '{0}' could not link output to parent set '{1}'.", operation.Name,
                                    parentSet.Name);
                    return false;
                }
            }

            operation.Parent = parentSet;
            parentSet.Operations.Add(operation);
            return true;
        }

        private static bool InsertOperation(this ISpatialOperationSet parentSet, ISpatialOperation operation, ISpatialOperation previousOperation)
        {
            if (!CanConnectOperations(previousOperation, operation))
            {
                Log.ErrorFormat("Operation '{0}' is incompatible with previous operation '{1}'.", operation.Name, previousOperation.Name);
                return false;
            }

            // connect output of our new operation to the operation currently connected to our previous operation (if any)
            var operationWithMatchingInput = (from o in parentSet.Operations
                                              where o.GetInput("input") != null && Equals(o.GetInput("input").Source, previousOperation.Output)
                                              select o).FirstOrDefault();
            // Only the first sibling reading from previousOperation is rewired to read from the
            // new operation, and a nested set reading from it keeps its existing link.
            if (operationWithMatchingInput != null && !(operationWithMatchingInput is ISpatialOperationSet))
            {
                if (!CanConnectOperations(operation, operationWithMatchingInput))
                {
                    Log.ErrorFormat("Operation '{0}' is incompatible with previous operation '{1}'.", operationWithMatchingInput.Name, operation.Name);
                    return false;
                }
                try
                {
                    operationWithMatchingInput.LinkInput("input", operation.Output);
                }
                catch
                {
                    Log.ErrorFormat("Operation '{0}' could not link input to output of operation '{1}'.", operationWithMatchingInput.Name, operation.Name);
                    return false;
                }
            }
            
            try
            {
                // The downstream rewire happens first, and then the new operation reads from
                // previousOperation, so the chain becomes previous, new, following.
                operation.LinkInput("input", previousOperation.Output);
            }
            catch
            {
                Log.ErrorFormat("Operation '{0}' could not link input to output of previous operation '{1}'.", operation.Name, previousOperation.Name);
                return false;
            }

            // The operation goes right after previousOperation: with previousOperation at index 2
            // it lands at 3. If previousOperation is not in the list, IndexOf gives -1 and the
            // operation goes to index 0. The set's Output is not changed here.
            int index = parentSet.Operations.IndexOf(previousOperation);

            operation.Parent = parentSet;
            parentSet.Operations.Insert(index + 1, operation);
            return true;
        }

        private static bool CanConnectOperations(ISpatialOperation firstOperation, ISpatialOperation secondOperation)
        {
            // secondOperation must have an input named "input", and that input's feature type must
            // be assignable from firstOperation's output type. Despite the local names,
            // firstInputFeatureType holds the second operation's input type and
            // secondOutputFeatureType holds the first operation's output type.
            if (secondOperation.Inputs.All(i => i.Name != "input"))
            {
                return false;
            }
            var firstInputFeatureType = secondOperation.GetInput("input").FeatureType;
            var secondOutputFeatureType = firstOperation.Output.FeatureType;
            
            return firstInputFeatureType.IsAssignableFrom(secondOutputFeatureType);
        }

        private static bool CanInsertSpatialOperation(ISpatialOperation set, ISpatialOperation operation)
        {
            var operationInput = operation.GetInput("input");
            var operationInputFeatureType = operationInput != null ? operationInput.FeatureType : null;
            var setInput = set.GetInput("input");
            var setInputFeatureType = setInput != null ? setInput.FeatureType : null;
            // Both feature types must be known; a missing "input" or a null FeatureType on either
            // side gives false.
            return (operationInputFeatureType != null) && (setInputFeatureType != null) &&
                   operationInputFeatureType.IsAssignableFrom(setInputFeatureType);
        }

        private static void LinkOutputs(this ISpatialOperation set, ISpatialOperation lastOperation)
        {
            // Points the set's Output at the given operation's output, making that operation the
            // end of the set's chain.
            set.Output.Source = lastOperation.Output;
        }
    }
}
