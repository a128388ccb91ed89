/*
 * Defines the shared base for spatial operations: each operation has named inputs and one output,
 * each holding a feature provider, and a Dirty flag that says whether it must be recalculated. The
 * constructor subscribes to the input list and the output, so an input or output turning dirty, or
 * a geometry change in a mask input's features, marks the operation dirty. SetDirty then passes
 * that up to the parent set and down to the output. Execute runs the subclass's OnExecute when
 * enabled, otherwise passes the main input through, then clears Dirty. Helpers also reproject
 * every provider and turn mask features into polygons, lines or points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using ObraZo.Utils.Reflection;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.CoordinateSystems.Transformations;
using NetTopologySuite.Extensions.Coverages;
using NetTopologySuite.Geometries;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;

namespace SharpMap.SpatialOperations
{
    [Entity]
    public abstract class SpatialOperation : Unique<long>, ISpatialOperation
    {
        /// <summary>
        /// Backing field for Enabled; the setter decides when a change is accepted.
        /// </summary>
        private bool enabled;
        public const string MainInputName = "input";
        public const string OutputName = "output";
        public const string MaskInputName = "mask";

        protected SpatialOperation()
        {
            // The handlers are attached while the list is still empty, so every input added later
            // is seen by InputsCollectionChanged.
            Inputs = new EventedList<ISpatialOperationData>();
            ((INotifyPropertyChanged) Inputs).PropertyChanged += InputsPropertyChanged;
            ((INotifyCollectionChanged) Inputs).CollectionChanged += InputsCollectionChanged;

            // The output is created here, so Output is never null unless a caller replaces it
            // through its setter.
            Output = new SpatialOperationData(this) { Name = OutputName };
            ((INotifyPropertyChanged) Output).PropertyChanged += OutputPropertyChanged;

            // Set through the property rather than the field, so SetDirty runs and every new
            // operation starts out Dirty.
            Enabled = true;
        }

        /// <summary>
        /// Only an input named "mask" whose provider's Features collection raises PropertyChanged
        /// is tracked; any other input returns early.
        /// </summary>
        private void InputsCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // For Add, Remove and Replace this is the new or removed item; on Replace the previous
            // item comes from OldItem.
            var data = (ISpatialOperationData) e.Item;
            if (data.Name != MaskInputName || data.Provider == null)
            {
                return;
            }

            var features = data.Provider.Features as INotifyPropertyChanged;
            if (features == null)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangeAction.Add:
                    features.PropertyChanged += ProviderOnFeaturesChanged;
                    return;
                case NotifyCollectionChangeAction.Remove:
                    features.PropertyChanged -= ProviderOnFeaturesChanged;
                    return;
                case NotifyCollectionChangeAction.Replace:
                    // The replaced mask's features are unsubscribed before the new ones are
                    // subscribed, so the old mask no longer marks this operation dirty.
                    var oldData = (ISpatialOperationData) e.OldItem;
                    var oldFeatures = oldData != null && oldData.Provider != null
                                          ? oldData.Provider.Features as INotifyPropertyChanged
                                          : null;
                    if (oldFeatures != null)
                    {
                        oldFeatures.PropertyChanged -= ProviderOnFeaturesChanged;
                    }
                    features.PropertyChanged += ProviderOnFeaturesChanged;
                    return;
                default:
                    return;
            }
        }

        private void ProviderOnFeaturesChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to other feature properties are ignored; only geometry changes can alter the
            // result.
            if (e.PropertyName == "Geometry")
            {
                SetDirty();
            }
        }

        private void InputsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var data = (ISpatialOperationData) sender;
            // Only a switch to Dirty = true is passed on; an input being cleaned does not mark the
            // operation dirty.
            if (e.PropertyName == TypeUtils.GetMemberName(() => data.Dirty) && data.Dirty)
            {
                SetDirty();
            }

            // Covers a provider set on a mask input after the input was added, which
            // InputsCollectionChanged does not see.
            if (data.Name == MaskInputName && e.PropertyName == TypeUtils.GetMemberName(() => data.Provider) && data.Provider != null)
            {
                var features = data.Provider.Features as INotifyPropertyChanged;
                if (features != null)
                {
                    features.PropertyChanged += ProviderOnFeaturesChanged;
                }
            }
        }

        private void OutputPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var data = (ISpatialOperationData) sender;
            // SetDirty sets Dirty before calling Output.SetDirty, so if the output then reports
            // Dirty here, SetDirty returns at once and the loop ends.
            if (e.PropertyName == TypeUtils.GetMemberName(() => data.Dirty) && data.Dirty)
            {
                SetDirty();
            }
        }

        public virtual string Name { get; set; }

        /// <summary>
        /// List of predefined inputs
        /// </summary>
        public virtual IEventedList<ISpatialOperationData> Inputs { get; set; }

        /// <summary>
        /// Output of the operation
        /// </summary>
        public virtual ISpatialOperationData Output { get; set; }

        /// <summary>
        /// Enable/Disable operation
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // A request to disable is ignored when IsUsedAsInput returns true; enabling is
                // always applied.
                if(this.IsUsedAsInput() && !value) //can't be disabled when it is used as input
                {
                    return;
                }
                enabled = value;
                // Runs on every set, even to the same value, so toggling always forces a
                // recalculation.
                SetDirty();
            }
        }

        /// <summary>
        /// Indicates whether current operation and all it's children should be re-calculated
        /// </summary>
        public virtual bool Dirty { get; set; }

        public virtual ICoordinateSystem CoordinateSystem
        {
            get
            {
                // Uses the first input's provider; if there is none, asks the parent set; with no
                // parent the result is null.
                if (Inputs.Any() && Inputs[0].Provider != null)
                {
                    return Inputs[0].Provider.CoordinateSystem;
                }
                return Parent != null ? ((ISpatialOperation) Parent).CoordinateSystem : null;
            }
            set
            {
                // Nothing is stored on the operation itself; the value is pushed to every input
                // and output provider that differs and has a provider, so the getter reads it back
                // from the first input.
                foreach (var spatialOperationData in Inputs.Concat(new[] { Output }).Where(
                    sod => sod.Provider != null && sod.Provider.CoordinateSystem != value))
                {
                    spatialOperationData.Provider.CoordinateSystem = value;
                }
            }
        }

        public virtual void Transform(ICoordinateTransformation transformation)
        {
            // GetAllFeatureProviders can yield null providers, so they are filtered out here.
            foreach (var featureProvider in GetAllFeatureProviders().Where(fp => fp != null))
            {
                Transform(featureProvider, transformation);

                // The system is relabelled only after the features are converted, matching the new
                // coordinates.
                featureProvider.CoordinateSystem = (ICoordinateSystem)transformation.TargetCS;
            }
        }

        public virtual IEnumerable<IFeatureProvider> GetAllFeatureProviders()
        {
            foreach (var spatialOperationData in Inputs)
            {
                // Inputs are yielded in list order and the output provider last.
                yield return spatialOperationData.Provider;
            }

            yield return Output.Provider;
        }

        /// <summary>
        /// Chooses a strategy by FeatureType: point values are changed in place; an unstructured
        /// grid is only relabelled; a discrete grid coverage has its X/Y arrays converted; anything
        /// else has each feature geometry rebuilt.
        /// </summary>
        public static void Transform(IFeatureProvider featureProvider,ICoordinateTransformation transformation)
        {
            var mathTransform = transformation.MathTransform;
            if (typeof(IPointValue).IsAssignableFrom(featureProvider.FeatureType))
            {
                foreach (var point in featureProvider.Features.OfType<IPointValue>())
                {
                    // The transform takes and returns an {x, y} array; for example {10, 20} comes
                    // back as the target system's pair and is written into the same point.
                    var transformed = mathTransform.Transform(new[] { point.X, point.Y });
                    point.X = transformed[0];
                    point.Y = transformed[1];
                }
                return;
            }

            if (typeof(UnstructuredGridCoverage).IsAssignableFrom(featureProvider.FeatureType))
            {
                // Only the first feature is used; the grid's coordinates are not converted, only
                // its coordinate system is set.
                var grid = featureProvider.Features[0] as UnstructuredGridCoverage;
                if (grid != null)
                {
                    grid.CoordinateSystem = (ICoordinateSystem)transformation.TargetCS;
                }
                return;
            }

            if (typeof(IDiscreteGridPointCoverage).IsAssignableFrom(featureProvider.FeatureType))
            {
                var grid = featureProvider.GetFeature(0) as IDiscreteGridPointCoverage;
                if (grid != null)
                {
                    var size1 = grid.Size1;
                    var size2 = grid.Size2;
                    var xValues = grid.X.GetValues<double>();
                    var yValues = grid.Y.GetValues<double>();
                    // Pairs values by index, e.g. X = {0, 1} and Y = {5, 6} give [{0, 5}, {1, 6}].
                    var coordinates = xValues.Zip(yValues, (d, d1) => new[]{d, d1}).ToList();
                    var transformedCoordinates = mathTransform.TransformList(coordinates);
                    // Resizing with the same sizes keeps the grid's shape and only swaps in the
                    // converted X and Y values.
                    grid.Resize(size1, size2,
                            transformedCoordinates.Select(a => a[0]).ToArray(),
                            transformedCoordinates.Select(a => a[1]).ToArray());
                    ((IComplexFeature)grid).CoordinateSystem = (ICoordinateSystem)transformation.TargetCS;
                    // The return sits inside the null check, so a first feature that is not a grid
                    // falls through to the generic geometry loop below.
                    return;
                }
            }

            var geometryFactory = new GeometryFactory();
            foreach (var feature in featureProvider.Features.OfType<IFeature>())
            {
                // Each geometry is replaced by a new object instead of being changed in place.
                feature.Geometry = GeometryTransform.TransformGeometry(geometryFactory, feature.Geometry, mathTransform);
            }
        }

        /// <summary>
        /// Execute operation
        /// </summary>
        /// <returns>output or perform the operation on the input provided</returns>
        public virtual void Execute()
        {
            if (!Enabled)
            {
                // When disabled, the output becomes a proxy for the main input's provider, so
                // later operations see the input unchanged.
                if (MainInput != null)
                {
                    Output.Provider = new FeatureProviderProxy { Source = MainInput.Provider };
                } 
                else
                {
                    // With no main input, a subclass may supply an empty provider; the base gives
                    // null.
                    Output.Provider = GetEmptyProviderOrNull();    
                }
            } 
            else
            {
                OnExecute();    
            }

            if(Output.Provider != null)
            {
                // Runs after both paths so the output's FeatureType matches whichever provider was
                // assigned.
                Output.FeatureType = Output.Provider.FeatureType;
            }
            
            // Cleared only at the end; if OnExecute throws, the operation stays dirty.
            Dirty = false;
        }

        /// <summary>
        /// Spatial operation set
        /// </summary>
        [Aggregation]
        public virtual ISpatialOperationSet Parent { get; set; }

        /// <summary>
        /// Hook used only by Execute when the operation is disabled and has no main input.
        /// </summary>
        protected virtual IFeatureProvider GetEmptyProviderOrNull()
        {
            return null;
        }

        protected abstract void OnExecute();

        public virtual ISpatialOperationData Mask
        {
            get
            {
                return this.GetInput(MaskInputName);
            }
        }

        public virtual ISpatialOperationData MainInput
        {
            get
            {
                return this.GetInput(MainInputName);
            }
        }

        protected IEnumerable<Polygon> Polygons
        {
            get
            {
                if(Mask == null || Mask.Provider == null)
                {
                    return Enumerable.Empty<Polygon>();
                }
                // The query is lazy, so the mask is read again each time it is enumerated;
                // features with three or more coordinates become rings.
                return
                    from g in Mask.Provider.Features.OfType<IFeature>()
                    where g.Geometry.Coordinates.Count() > 2
                    select new Polygon(new LinearRing(g.Geometry.Coordinates));
            }
        }

        protected IEnumerable<LineString> Contours
        {
            get
            {
                if(Mask == null || Mask.Provider == null)
                {
                    return Enumerable.Empty<LineString>();
                }

                // Features with two or more coordinates qualify, so a mask feature can appear here
                // and in Polygons.
                return from g in Mask.Provider.Features.OfType<IFeature>()
                       where g.Geometry.Coordinates.Count() > 1
                       select new LineString(g.Geometry.Coordinates)
                           ;
            }
        }

        protected IEnumerable<Point> Points
        {
            get
            {
                if(Mask == null || Mask.Provider == null)
                {
                    return Enumerable.Empty<Point>();
                }
                // Only single-coordinate features become points; they never overlap with Polygons
                // or Contours.
                return from g in Mask.Provider.Features.OfType<IFeature>()
                       where g.Geometry.Coordinates.Count() == 1
                       select new Point(g.Geometry.Coordinate)
                           ;
            }
        }

        public override string ToString()
        {
            // Returns null when Name has not been set.
            return Name;
        }

        public virtual void SetDirty()
        {
            // Already-dirty operations return at once, which also stops loops between this method
            // and the event handlers that call it.
            if (!Dirty) //for performance purposes
            {
                Dirty = true;
                // The parent is treated as an operation, so dirtiness climbs through each
                // enclosing set.
                if (Parent != null)
                {
                    ((ISpatialOperation) Parent).SetDirty();
                }
                Output.SetDirty();
            }
        }

        /// <summary>
        /// Defines wheter this operation started a new set of operations (like open/save/..)
        /// </summary>
        public virtual bool StartsNewSet
        {
            get
            {
                // The base never starts a new set; subclasses can override this.
                return false;
            }
        }
    }
}
