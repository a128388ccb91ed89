/*
 * Shows a spatial operation as a group layer whose children hold the operation's inputs in order,
 * followed by its output as the last child. It listens to the operation's property changes.
 * Disabling the operation hides every child, and a change of an operation data's provider or
 * source re-binds the matching child and requests a render. Children are found by position, so
 * Layers must stay aligned with Operation.Inputs, with the output last.
 */
using System.ComponentModel;
using System.Linq;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Reflection;
using PostSharp.Aspects;
using SharpMap.Api.Layers;

namespace SharpMap.Layers
{
    [Entity]
    public class SpatialOperationLayer : GroupLayer
    {

        /// <summary>
        /// This constructor sets no operation and attaches no change handler.
        /// </summary>
        public SpatialOperationLayer()
        {
            NameIsReadOnly = true;
        }

        /// <summary>
        /// The operation must implement INotifyPropertyChange, because the change handler is
        /// attached through that cast.
        /// </summary>
        public SpatialOperationLayer(ISpatialOperation operation)
        {
            Name = operation.Name;
            Operation = operation;
            NameIsReadOnly = true;
            (operation as INotifyPropertyChange).PropertyChanged += OperationPropertyChanged;
        }

        private void OperationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only disabling changes visibility here. Re-enabling the operation leaves the layers
            // hidden.
            if ((e.PropertyName == TypeUtils.GetMemberName(() => Operation.Enabled)) && !Operation.Enabled)
            {
                SetAllInputsVisible(false);
                SetOutputVisible(false);
            }

            var spatialOperationData = sender as ISpatialOperationData;
            if (spatialOperationData != null)
            {
                // Only changes to Provider or Source re-bind data. Other property changes on the
                // data are ignored.
                if ((e.PropertyName == TypeUtils.GetMemberName(() => spatialOperationData.Provider)) || (e.PropertyName == TypeUtils.GetMemberName(() => spatialOperationData.Source)))
                {
                    RefreshDataSource(spatialOperationData);
                    RenderRequired = true;
                }
            }
        }

        private void RefreshDataSource(ISpatialOperationData spatialOperationData)
        {
            // The index of the first input with the same root source is used directly as a child
            // layer index; a match at input 1 re-binds Layers[1]. When no input matches, the
            // output is tried, and data matching neither is ignored.
            var index =
                Operation.Inputs.IndexOf(
                    Operation.Inputs.FirstOrDefault(d => MatchSpatialOperationData(spatialOperationData, d)));
            if (index == -1)
            {
                if (MatchSpatialOperationData(spatialOperationData, Operation.Output))
                {
                    SetDataToLayer(OutputLayer, spatialOperationData.Provider);
                }
            }
            else
            {
                SetDataToLayer(Layers[index], spatialOperationData.Provider);
            }
        }

        private static bool MatchSpatialOperationData(ISpatialOperationData first,
                                                                   ISpatialOperationData second)
        {
            // Two data match when walking each Source chain to its end reaches equal roots. A
            // derived data therefore still finds the layer of the data it came from.
            return Equals(GetSourceRecursive(first), GetSourceRecursive(second));
        }

        private static ISpatialOperationData GetSourceRecursive(ISpatialOperationData spatialOperationData)
        {
            ISpatialOperationData parentSource = spatialOperationData;
            while (parentSource.Source != null)
            {
                parentSource = parentSource.Source;
            }
            return parentSource;
        }

        private static void SetDataToLayer(ILayer layer, IFeatureProvider featureProvider)
        {
            layer.DataSource = featureProvider;
            // The name is captured before the assignments below so it can be put back if they
            // changed it.
            string name = layer.Name;

            // A coverage layer also receives the provider's first feature as its coverage, but
            // only when the provider's feature type is a coverage type.
            if ((layer is ICoverageLayer) && typeof(GeoAPI.Extensions.Coverages.ICoverage).IsAssignableFrom(featureProvider.FeatureType))
            {
                ((ICoverageLayer)layer).Coverage = featureProvider.GetFeature(0) as GeoAPI.Extensions.Coverages.ICoverage;
            }
            
            //need to make sure name is kept, dirty way, but simple
            ResetLayerName(layer as Layer, name);
        }

        private static void ResetLayerName(Layer layer, string name)
        {
            // Layers that are not a Layer, and names that are already unchanged, are left alone.
            if (layer == null || layer.Name == name)
            {
                return;
            }
            var nameIsReadOnly = layer.NameIsReadOnly;
            if (layer.NameIsReadOnly)
            {
                layer.NameIsReadOnly = false;
            }
            // The name is written only if the read-only flag really dropped. The flag is then
            // restored to its earlier value either way.
            if (!layer.NameIsReadOnly)
            {
                layer.Name = name;
            }
            layer.NameIsReadOnly = nameIsReadOnly;
        }

        public virtual ISpatialOperation Operation { get; protected set; }

        private ILayer OutputLayer
        {
            // Last throws on an empty list, so the visibility methods need at least one child
            // layer.
            get { return Layers.Last(); }
        }
        
        public override string ThemeGroup
        {
            get { return base.ThemeGroup; }
            set
            {
                base.ThemeGroup = value;
                // The theme group set on this group is copied to every child, the output included.
                foreach (var layer in Layers)
                {
                    layer.ThemeGroup = value;
                }
            }
        }

        /// <summary>
        /// Sets the output layer of the operation visible/not visible
        /// </summary>
        /// <param name="visible"></param>
        public virtual void SetOutputVisible(bool visible)
        {
            OutputLayer.Visible = visible;
        }

        /// <summary>
        /// Sets the input layer with the given name visible/not visible
        /// </summary>
        /// <param name="inputName"></param>
        /// <param name="visible"></param>
        public virtual void SetInputVisible(string inputName, bool visible)
        {
            // Only the first non-output child whose name matches exactly, case-sensitively,
            // changes. Later children with the same name are untouched.
            foreach (var layer in Layers)
            {
                if (layer == OutputLayer)
                {
                    continue; //do not smash the output layer
                }
                if (layer.Name.Equals(inputName))
                {
                    layer.Visible = visible;
                    return;
                }
            }
        }

        /// <summary>
        /// Sets all input layers of the operation visible/not visible
        /// </summary>
        /// <param name="visible"></param>
        public virtual void SetAllInputsVisible(bool visible)
        {
            foreach (var layer in Layers)
            {
                if (layer == OutputLayer)
                {
                    continue; //do not smash the output layer
                }
                layer.Visible = visible;
            }
        }

        public override object Clone()
        {
            // The clone refers to the same operation object as this layer.
            var clone = (SpatialOperationLayer)base.Clone();
            clone.Operation = Operation;
            return clone;
        }
    }
}
