/*
 * Keeps a group layer's sub-layers in step with a set of spatial operations, with one child layer
 * per operation and an optional original input layer at the front. Assigning SpatialOperationSet
 * rebuilds every child, and collection-change events from the set insert or remove children at
 * matching positions. operationLayers is kept index-aligned with the set's Operations, so
 * operationLayers[i] belongs to Operations[i]. Each plain operation gets a group with one hidden
 * sub-layer per input followed by a visible result layer, while a nested operation set gets a
 * nested layer of this type. The Show methods hide every operation's layers and then reveal the
 * output or input chosen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using ObraZo.Functions;
using ObraZo.Units;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Extensions;
using ObraZo.Utils.Reflection;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.CoordinateSystems;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Api.SpatialOperations;
using SharpMap.Api.Editors;
using SharpMap.Data.Providers;
using SharpMap.Editors;
using SharpMap.Rendering;
using SharpMap.Rendering.Thematics;
using SharpMap.SpatialOperations;

namespace SharpMap.Layers
{
    /// <summary>
    /// GroupLayer which uses a set of spatial operations to update its data when its input layer (if any) is changed.
    /// </summary>
    public partial class SpatialOperationSetLayer : GroupLayer, INameable
    {   
        /// <summary>
        /// Spatial operation which operates on the input layers to produce a result
        /// </summary>
        private ISpatialOperationSet spatialOperationSet;

        /// <summary>
        /// Original layer used as input for spatial operations.
        /// </summary>
        private readonly ILayer inputLayer;

        /// <summary>
        /// contains one layer per operation
        /// </summary>
        private readonly List<ILayer> operationLayers;

        /// <summary>
        /// Setting a theme group also pushes it to the direct child layers, so their themes are
        /// scaled over the same group range.
        /// </summary>
        public override string ThemeGroup
        {
            get { return base.ThemeGroup; }
            set
            {
                base.ThemeGroup = value;
                foreach (ILayer childLayer in Layers)
                {
                    childLayer.ThemeGroup = value;
                }
            }
        }

        public SpatialOperationSetLayer()
        {
            operationLayers = new List<ILayer>();
        }

        /// <summary>
        /// The input layer is registered as the set's input named "input", its data source wrapped
        /// in a proxy provider. ShowOriginalInput later looks up that name.
        /// </summary>
        public SpatialOperationSetLayer(string name, ILayer layer = null) : base(name)
        {
            operationLayers = new List<ILayer>();
            inputLayer = layer;
            
            AutoUpdateThemeOnDataSourceChanged = true;

            // Assigned through the property so its setter builds the child layers and subscribes
            // to the set's events.
            SpatialOperationSet = new SpatialOperationSet { Name = name};

            if (layer != null)
            {
                CoordinateTransformation = layer.CoordinateTransformation;
                var inputOperationData = new SpatialOperationData(SpatialOperationSet)
                                             {
                                                 Name = "input",
                                                 FeatureType = layer.DataSource.FeatureType,
                                                 Provider = new FeatureProviderProxy { Source = layer.DataSource}
                                             };
                SpatialOperationSet.Inputs.Add(inputOperationData);
                NameIsReadOnly = layer.NameIsReadOnly;
            }
        }

        /// <summary>
        /// spatial operation set which computes the checks and does transformations
        /// </summary>
        public virtual ISpatialOperationSet SpatialOperationSet
        {
            get { return spatialOperationSet; }
            // Unsubscribes from the previous set before replacing it, so events from a set that is
            // no longer shown do not change these layers.
            protected set
            {
                if (spatialOperationSet != null)
                {
                    ((INotifyCollectionChange) spatialOperationSet).CollectionChanged -= SpatialOperationsOnCollectionChanged;
                    ((INotifyPropertyChanged) spatialOperationSet).PropertyChanged -= SpatialOperationSetPropertyChanged;
                }

                spatialOperationSet = value;

                // Every child is discarded, including children built for a previous set, before
                // the layers are rebuilt.
                this.ChangeSubLayers(() => Layers.Clear());

                if (spatialOperationSet != null)
                {
                    // The original input layer always sits at index 0, ahead of the operation
                    // layers.
                    if (inputLayer != null && !Layers.Contains(inputLayer))
                    {
                        this.ChangeSubLayers(() => Layers.Insert(0, inputLayer));
                    }

                    // when no layerindex: get highest index in the group layer
                    for (var i = 0; i < spatialOperationSet.Operations.Count; i++)
                    {
                        var operation = spatialOperationSet.Operations[i];
                        // Inserting in operation order fills operationLayers so that each of its
                        // indexes matches Operations.
                        InsertSpatialOperationLayer(i, operation);
                    }

                    ResetRenderOrders();

                    ((INotifyCollectionChange) spatialOperationSet).CollectionChanged += SpatialOperationsOnCollectionChanged;
                    ((INotifyPropertyChanged) spatialOperationSet).PropertyChanged += SpatialOperationSetPropertyChanged;

                    // Starts by showing only the result of the last enabled operation.
                    ShowOutputOnly();
                }
            }
        }

        /// <summary>
        /// After the base update, a gradient theme is rescaled to the current data range when
        /// automatic updates are on.
        /// </summary>
        protected override void UpdateCurrentTheme()
        {
            base.UpdateCurrentTheme();

            if (!AutoUpdateThemeOnDataSourceChanged)
            {
                return;
            }

            var gradientTheme = Theme as GradientTheme;
            if (gradientTheme != null && GetDataMinMax(gradientTheme.AttributeName, out var min, out var max))
            {
                gradientTheme.ScaleTo(min, max);
            }
        }

        /// <summary>
        /// With a theme group, the range spans all layers of that group as reported by the map, and
        /// the map's return value is passed on; otherwise this layer's MinDataValue and
        /// MaxDataValue are used and the result is always true.
        /// </summary>
        private bool GetDataMinMax(string attributeName, out double min, out double max)
        {
            if (!string.IsNullOrEmpty(ThemeGroup))
            {
                return ((Map)Map).GetDataMinMaxForThemeGroup(ThemeGroup, attributeName, out min, out max);
            }
            else
            {
                min = MinDataValue;
                max = MaxDataValue;
                return true;
            }
        }

        /// <summary>
        /// Numbers the layers 0, 1, 2 and so on in the order GetAllLayers(false) returns them, so
        /// the render order follows that order.
        /// </summary>
        private void ResetRenderOrders()
        {
            var order = 0;
            foreach (ILayer layer in GetAllLayers(false))
            {
                layer.RenderOrder = order++;
            }
        }

        private void SpatialOperationSetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to the Dirty flag are ignored.
            if (e.PropertyName == TypeUtils.GetMemberName<SpatialOperation>(s => s.Dirty))
                return;
            // Only for a proxied set, such as the one a parent builds for a nested set, is a name
            // change copied to this layer. The read-only flag is lifted for the assignment and
            // then restored.
            if (spatialOperationSet is SpatialOperationSetProxy && e.PropertyName == TypeUtils.GetMemberName(() => spatialOperationSet.Name))
            {
                bool wasReadOnly = NameIsReadOnly;
                NameIsReadOnly = false;
                Name = spatialOperationSet.Name;
                NameIsReadOnly = wasReadOnly;
            }
        }

        /// <summary>
        /// A layer matches an operation when it is an operation layer for that operation, or a set
        /// layer whose unwrapped set equals it. Any other layer never matches.
        /// </summary>
        private bool MatchLayer(ILayer layer, ISpatialOperation spatialOperation)
        {
            var spatialOperationLayer = layer as SpatialOperationLayer;
            if (spatialOperationLayer != null)
            {
                return Equals(spatialOperationLayer.Operation, spatialOperation);
            }

            var spatialOperationSetLayer = layer as SpatialOperationSetLayer;
            return spatialOperationSetLayer != null && 
                   Equals(GetOperationFromLayer(spatialOperationSetLayer), spatialOperation);
        }

        [EntityEvent(typeof(INotifyPropertyChanged))]
        private void RefreshChildLayerDataSources(IEnumerable<ISpatialOperation> childOperations)
        {
            // For each operation, the first matching layer among all layers, nested ones included,
            // is taken. Operations without a layer give null and are filtered out below.
            var matchedLayers = childOperations.Select(o => GetAllLayers(true).FirstOrDefault(l => MatchLayer(l, o)));

            foreach (var layer in matchedLayers.Where(layer => layer != null).ToList())
            {
                var spatialOperationSetLayer = layer as SpatialOperationSetLayer;

                // Nested set layers are refreshed recursively with their own operations.
                if (spatialOperationSetLayer != null)
                {
                    spatialOperationSetLayer.RefreshChildLayerDataSources(
                        spatialOperationSetLayer.SpatialOperationSet.Operations);
                }

                var spatialLayer = layer as SpatialOperationLayer;

                if (spatialLayer != null)
                {
                    // This relies on the sub-layer order built in InsertSpatialOperationLayer:
                    // input i sits at Layers[i] and the result layer is last. For an operation
                    // with inputs "input" and "mask", Layers[0] and Layers[1] get the input
                    // providers and Layers[2] gets the output provider.
                    for (var i = 0; i < spatialLayer.Operation.Inputs.Count; i++)
                    {
                        var inputData = spatialLayer.Operation.Inputs[i];
                        SetDataToLayer(spatialLayer.Layers[i], inputData.Provider);
                    }

                    SetDataToLayer(spatialLayer.Layers.Last(), spatialLayer.Operation.Output.Provider);
                }
            }
        }

        /// <summary>
        /// Swaps a layer's data source while keeping its name. A coverage layer also gets feature 0
        /// of the provider as its coverage when the provider's feature type is a coverage.
        /// </summary>
        private static void SetDataToLayer(ILayer layer, IFeatureProvider featureProvider)
        {
            var layerName = layer.Name;
            layer.DataSource = featureProvider;
            if (layer is ICoverageLayer &&
                typeof(ICoverage).IsAssignableFrom(featureProvider.FeatureType))
            {
                ((ICoverageLayer)layer).Coverage = featureProvider.GetFeature(0) as ICoverage;
            }
            ResetLayerName(layer, layerName);
        }

        /// <summary>
        /// When the layer is a Layer, its read-only name lock is lifted temporarily. For other
        /// layer types that are locked, the changed name is left as it is.
        /// </summary>
        private static void ResetLayerName(ILayer layer, string name)
        {
            // reset the layer name (may have been overwritten by dataSource)
            if (layer.Name != name)
            {
                var wasReadOnly = layer.NameIsReadOnly;
                var baseLayer = layer as Layer;
                if (baseLayer != null && layer.NameIsReadOnly)
                {
                    baseLayer.NameIsReadOnly = false;
                }
                if (!layer.NameIsReadOnly)
                {
                    layer.Name = name;
                }

                // The flag is restored only if it was changed above.
                if (baseLayer != null && layer.NameIsReadOnly != wasReadOnly)
                {
                    baseLayer.NameIsReadOnly = wasReadOnly;
                }
            }
        }

        public virtual ILayer InputLayer
        {
            get { return inputLayer; }
        }

        /// <summary>
        /// Layer structure is changed only for events whose sender is this set's own Operations
        /// collection and whose item is an operation.
        /// </summary>
        private void SpatialOperationsOnCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            var operation = e.Item as ISpatialOperation;

            // update layers when spatialoperations are modified
            if (operation != null && Equals(SpatialOperationSet.Operations, sender))
            {
                // Because operationLayers mirrors Operations, the event's index is also the index
                // into operationLayers.
                var operationIndex = e.Index;

                switch (e.Action)
                {
                    case NotifyCollectionChangeAction.Add:
                        InsertSpatialOperationLayer(operationIndex, operation);
                        break;
                    case NotifyCollectionChangeAction.Remove:
                        RemoveSpatialOperationLayer(operationIndex);
                        break;
                    case NotifyCollectionChangeAction.Replace:
                        throw new NotImplementedException("Replacing spatial operations not implemented in map layers");
                    case NotifyCollectionChangeAction.Clear:
                        var operationCount = spatialOperationSet.Operations.Count;
                        // Removes from the highest index down, so the indexes still to be removed
                        // stay valid while operationLayers shrinks. With 3 operations it removes
                        // 2, then 1, then 0.
                        Enumerable.Range(0, operationCount).Reverse().ForEach(RemoveSpatialOperationLayer);
                        break;
                }   
            }

            // show layer when operation is added unless spatial operationset was added as well
            if (((ISpatialOperation) SpatialOperationSet).Parent == null) 
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangeAction.Add:
                        ShowOperation(operation);
                        break;
                    case NotifyCollectionChangeAction.Remove:
                        break;
                    case NotifyCollectionChangeAction.Replace:
                        break;
                    case NotifyCollectionChangeAction.Clear:
                        break;
                }
            }

            // Render orders are renumbered after every event, including ones that changed no
            // layer.
            ResetRenderOrders();
            
        }

        /// <summary>
        /// Builds the child layer for the operation at this index and places it in operationLayers
        /// at the same index and in Layers at the position from FindIndexToInsert.
        /// </summary>
        private void InsertSpatialOperationLayer(int index, ISpatialOperation operation)
        {
            GroupLayer operationResultLayer;

            var operationSet = operation as ISpatialOperationSet;

            if (operationSet != null)
            {
                // wrap in proxy or will make this document dirty
                var ossProxy = new SpatialOperationSetProxy {Source = operationSet};

                //build a group layer which will contain the operation's data source layers
                operationResultLayer = new SpatialOperationSetLayer(ossProxy, null)
                                       {
                                           Map = Map,
                                           LayersReadOnly = true,
                                           Visible = true,
                                           NameIsReadOnly = true,
                                           ThemeGroup = ThemeGroup
                                       };
                //make a copy of this theme for the group layer
                if (Theme != null)
                {
                    // Each child gets its own clone of this layer's theme, so changes to the child
                    // theme do not alter this one.
                    operationResultLayer.Theme = (ITheme)Theme.Clone();
                }
            }
            else
            {
                //build a group layer which will contain the operation's data source layers
                operationResultLayer = new SpatialOperationLayer(operation)
                {
                    Map = Map,
                    LayersReadOnly = true,
                    Visible = true,
                    NameIsReadOnly = true,
                    ThemeGroup = ThemeGroup
                };
                //make a copy of this theme for the group layer
                if (Theme != null)
                {
                    operationResultLayer.Theme = (ITheme)Theme.Clone();
                }

                //add layers - raster layer for rastertof - feature layers for features
                foreach (var inputData in operation.Inputs)
                {
                    ILayer inputLayer = SharpMapLayerFactory.CreateLayer(inputData.Provider);
                    inputLayer.Map = Map;
                    inputLayer.Name = inputData.Name;
                    inputLayer.Visible = false;
                    inputLayer.ReadOnly = true;
                    inputLayer.ThemeGroup = ThemeGroup;
                    inputLayer.AutoUpdateThemeOnDataSourceChanged = true;
                    //which theme should the inputs have? applying the last output theme is not good in the mask case
                    if (inputData.Name != "mask" && Theme != null)
                    {
                        inputLayer.Theme = (ITheme) Theme.Clone();
                    }
                    inputLayer.ThemeIsDirty = true; //take theme from datasource
         
                    // An input named "mask" stays editable, gets a 2D feature editor and keeps the
                    // theme from its data source rather than a clone of this layer's theme.
                    if (inputData.Name == "mask")
                    {
                        inputLayer.ReadOnly = false;
                        inputLayer.FeatureEditor = new Feature2DEditor(null);
                    }

                    operationResultLayer.ChangeSubLayers(() => operationResultLayer.Layers.Add(inputLayer));
                }

                //add operation result layer
                ILayer resultLayer = SharpMapLayerFactory.CreateLayer(operation.Output.Provider);
                resultLayer.Name = operation.Output.Name; //sets layer name after provider name was set
                resultLayer.Map = Map;
                resultLayer.Visible = true;
                resultLayer.ReadOnly = true;
                resultLayer.ThemeGroup = ThemeGroup;
                resultLayer.AutoUpdateThemeOnDataSourceChanged = true;
                if (Theme != null)
                {
                    resultLayer.Theme = (ITheme)Theme.Clone();
                }
                resultLayer.ThemeIsDirty = true; //take theme from datasource
                
                operationResultLayer.ChangeSubLayers(() => operationResultLayer.Layers.Add(resultLayer));

                operationResultLayer.CoordinateTransformation = CoordinateTransformation;
            }

            // The position is computed before operationLayers is changed, so operationLayers[index
            // - 1] is still the operation that comes just before the new one.
            var layerIndex = FindIndexToInsert(index);

            operationLayers.Insert(index, operationResultLayer);

            this.ChangeSubLayers(() => Layers.Insert(layerIndex, operationResultLayer));

            RenderRequired = true;
        }

        //layer index should be before first layer and after the last layer containing data for an operation that onlydepends onthe input feature
        private int FindIndexToInsert(int operationIndex)
        {
            if (operationLayers.Count == 0 || operationIndex == 0) //no layers or inserting before first layer
            {
                return Layers.Count;
            }

            var previousLayer = operationLayers[operationIndex - 1];

            return Layers.IndexOf(previousLayer) + 1;
        }

        /// <summary>
        /// The layer is taken from operationLayers by the operation's index, and the remaining
        /// operations' child layers get their data sources reset before the layer leaves Layers.
        /// </summary>
        private void RemoveSpatialOperationLayer(int index)
        {
            var layer = operationLayers[index];
            operationLayers.RemoveAt(index);

            //refresh child layers when child has been deleted
            if (spatialOperationSet.Operations.Any())
            {
                RefreshChildLayerDataSources(spatialOperationSet.Operations);
            }

            this.ChangeSubLayers(() => Layers.Remove(layer));

            RenderRequired = true;
        }

        public override ICoordinateSystem CoordinateSystem
        {
            // Without an input layer there is no coordinate system.
            get { return inputLayer == null ? null : inputLayer.CoordinateSystem; }
        }

        public override object Clone()
        {
            var clone = (SpatialOperationSetLayer)base.Clone();
            // Assigning the same set instance through the setter rebuilds the clone's child layers
            // and subscribes the clone to the set's events.
            clone.SpatialOperationSet = SpatialOperationSet;
            return clone;
        }

        /// <summary>
        /// For a nested set, its layer shows only its own output. For a plain operation, its layer
        /// is shown. If the operation is null and no layer is found, the original input layer is
        /// shown.
        /// </summary>
        private void ShowOperation(ISpatialOperation operation, bool showOutput = true, params string[] inputNames)
        {
            var spatialOperationSetLayer = operation as ISpatialOperationSet;
            if (spatialOperationSetLayer != null)
            {
                var setLayer = FindSpatialOperationLayerRecursive<SpatialOperationSetLayer>(spatialOperationSetLayer);
                setLayer?.ShowOutputOnly();
            }
            else
            {
                var layer = FindSpatialOperationLayerRecursive<SpatialOperationLayer>(operation);
                var showOriginalInput = operation == null;
                ShowLayer(layer, showOutput, showOriginalInput, inputNames);
            }
        }

        /// <summary>
        /// Searches depth first: each direct operation layer is checked before its nested set
        /// layers are searched, and the first match is returned. The result is null if nothing
        /// matches.
        /// </summary>
        private TLayer FindSpatialOperationLayerRecursive<TLayer>(ISpatialOperation operation) where TLayer: GroupLayer
        {
            foreach (var childLayer in operationLayers)
            {
                var spatialOperationLayer = childLayer as TLayer;
                if (spatialOperationLayer != null && Equals(GetOperationFromLayer(spatialOperationLayer), operation))
                {
                    return spatialOperationLayer;
                }

                var operationSetLayer = childLayer as SpatialOperationSetLayer;
                if (operationSetLayer != null)
                {
                    var layer = operationSetLayer.FindSpatialOperationLayerRecursive<TLayer>(operation);
                    if (layer != null)
                    {
                        return layer;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// For a set layer the proxy is unwrapped to its source, so the result can be compared with
        /// the set stored in the parent's Operations rather than the proxy built for it.
        /// </summary>
        private static ISpatialOperation GetOperationFromLayer(IGroupLayer layer)
        {
            var setLayer = layer as SpatialOperationSetLayer;
            if (setLayer != null)
            {
                var layerOp = setLayer.SpatialOperationSet;
                var layerOpProxy = layerOp as SpatialOperationSetProxy;
                return layerOpProxy == null ? layerOp : layerOpProxy.Source;
            }

            var operationLayer = layer as SpatialOperationLayer;
            if (operationLayer != null)
            {
                return operationLayer.Operation;
            }

            return null;
        }
        
        /// <summary>
        /// Only show output and deactivate input
        /// </summary>
        public virtual void ShowOutputOnly()
        {
            //show layer containing the enabled operation at the highest order number
            ShowLayer(operationLayers.OfType<SpatialOperationLayer>().LastOrDefault(l => l.Operation.Enabled), true, true);
        }

        /// <summary>
        /// show all original input visible
        /// </summary>
        public virtual void ShowOriginalInput()
        {
            // Nested sets do nothing here.
            if (((ISpatialOperation) SpatialOperationSet).Parent == null) //operation set not added to another ops set
            {
                // The set's input is shown by the input layer of the operation that reads it: the
                // layer of a coverage of the project shows the results written into it.
                var setInput = SpatialOperationSet.GetInput("input");
                // If no operation reads the set's input, ShowLayer receives null and shows the
                // original input layer.
                var readingLayer = operationLayers.OfType<SpatialOperationLayer>().FirstOrDefault(l => setInput != null && Equals(l.Operation.GetInput("input")?.Source, setInput));
                ShowLayer(readingLayer, false, true, "input");
            }
        }

        /// <summary>
        /// Every operation is hidden first, so only the chosen layer ends up visible. Without a
        /// layer, the original input layer is shown only when showOriginalInput is true.
        /// </summary>
        private void ShowLayer(SpatialOperationLayer operationLayer, bool showOutput, bool showOriginalInput, params string[] inputsToShow)
        {
            if (operationLayer != null)
            {
                SetAllOperationsInvisible();

                operationLayer.Visible = true;

                if (showOutput)
                {
                    operationLayer.SetOutputVisible(true);
                }

                foreach (var inputName in inputsToShow)
                {
                    operationLayer.SetInputVisible(inputName, true);
                }
            }
            else
            {
                SetAllOperationsInvisible();

                if (inputLayer != null && showOriginalInput)
                {
                    inputLayer.Visible = true;
                }
            }
        }

        /// <summary>
        /// Works recursively. An operation layer keeps its own Visible flag but has all its inputs
        /// and its output hidden. A nested set layer hides its own operations, and any other child,
        /// such as the original input layer, is hidden directly.
        /// </summary>
        private void SetAllOperationsInvisible()
        {
            Layers.ForEach(childLayer => 
            {
                var spatialLayer = childLayer as SpatialOperationLayer;
                if (spatialLayer != null)
                {
                    spatialLayer.SetAllInputsVisible(false);
                    spatialLayer.SetOutputVisible(false);
                }
                else
                {
                    var setLayer = childLayer as SpatialOperationSetLayer;
                    if (setLayer != null)
                    {
                        setLayer.SetAllOperationsInvisible();
                    }
                    else
                    {
                        childLayer.Visible = false;
                    }
                }
            });
        }
    }
}
