/*
 * Keeps a domain value in step with a spatial operation set. A clone of the value is wrapped by a
 * subclass-made feature provider and fed in as the set's input named "input". When the set's
 * output provider changes, the result is written back into the converted value. Setting
 * ConvertedValue checks its type, moves the property-change subscription to the new value, then
 * stores a clone as OriginalValue, which reloads the input. Name and coordinate-system changes on
 * the converted value are pushed to the set.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ObraZo.Shell.Core.Workflow.DataItems;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Data;
using ObraZo.Utils.Reflection;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Extensions.CoordinateSystems;
using GeoAPI.Extensions.Coverages;
using DalreNix.Plugins.SharpMapGis.Properties;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;
using SharpMap.SpatialOperations;

namespace DalreNix.Plugins.SharpMapGis.SpatialOperations
{
    [Entity]
    public abstract class SpatialOperationSetValueConverter : IValueConverter, IUnique<long>, IDeepCloneable
    {
        private ICloneable convertedValue;
        private ISpatialOperationSet spatialOperationSet;
        private object originalValue;

        #region Constructor to allow the change of input types
        /// <summary>
        /// Leaves SpatialOperationSet null; it must be assigned through the protected setter before
        /// OriginalValue is set, since loading the input dereferences it.
        /// </summary>
        protected SpatialOperationSetValueConverter() { }

        protected SpatialOperationSetValueConverter(Type featureType)
        {
            // Assigning through the property rather than the field wires the event handlers. The
            // input is named "input" because LoadOriginalValue finds it by that name and replaces
            // only its provider.
            SpatialOperationSet = new SpatialOperationSet();
            SpatialOperationSet.Inputs.Add(new SpatialOperationData(SpatialOperationSet)
            {
                Name = "input",
                FeatureType = featureType
            });
        }
        #endregion

        /// <summary>
        /// Writes an output provider's data into an existing converted value in place; used instead
        /// of cloning once a converted value exists.
        /// </summary>
        protected abstract void CopyValues(IFeatureProvider source, object target);
        protected abstract IFeatureProvider CreateFeatureProvider(object data);

        public abstract object DeepClone();

        public abstract Type OperationDataType { get; }

        public virtual ISpatialOperationSet SpatialOperationSet 
        {
            get 
            { 
                return spatialOperationSet; 
            }
            protected set 
            {
                // Handlers are detached from the old set before attaching to the new one, so a
                // replaced set no longer triggers copies into this converter; the casts throw if a
                // set lacks either notification interface.
                if (spatialOperationSet != null)
                {
                    ((INotifyPropertyChanged) spatialOperationSet).PropertyChanged -= OperationsExecuted;
                    ((INotifyCollectionChange) spatialOperationSet).CollectionChanged -= OperationsChanged;
                }
                
                spatialOperationSet = value;

                if (spatialOperationSet != null)
                {
                    ((INotifyPropertyChanged) spatialOperationSet).PropertyChanged += OperationsExecuted;
                    ((INotifyCollectionChange) spatialOperationSet).CollectionChanged += OperationsChanged;    
                }
            }
        }
        
        private void OperationsChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // ensure output is cleared if operation is cleared
            if ((e.Action == NotifyCollectionChangeAction.Remove) && (Equals(sender, spatialOperationSet.Operations)))
            {
                // Only a removal that empties the Operations collection triggers a copy; removals
                // that leave other operations do nothing here.
                if (spatialOperationSet.Operations.Count == 0)
                {
                    CopyValuesToConvertedValue();
                }
            }
        }

        private void OperationsExecuted(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only when the output's source reports a change to the property named like
            // Output.Provider, as returned by TypeUtils.GetMemberName; other property changes are
            // ignored.
            if(Equals(sender, SpatialOperationSet.Output.Source) && e.PropertyName.Equals(TypeUtils.GetMemberName<SharpMap.Api.IFeatureProvider>(() => SpatialOperationSet.Output.Provider)))
            {
                CopyValuesToConvertedValue();
            }
        }

        private void CopyValuesToConvertedValue()
        {
            if (ConvertedValue != null)
            {
                this.CopyValues(SpatialOperationSet.Output.Provider, ConvertedValue);
            }
            else
            {
                // With no converted value yet, the first output feature is cast to ICoverage and
                // cloned, so the output must hold at least one feature and it must be a coverage.
                // This goes through the ConvertedValue setter, which then also refreshes
                // OriginalValue and the input.
                ConvertedValue = ((ICoverage)SpatialOperationSet.Output.Provider.Features[0]).Clone();    
            }
        }

        public virtual void Transform(ICoordinateTransformation coordinateTransformation)
        {
            SpatialOperationSet.Transform(coordinateTransformation);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Keeps the set's name equal to the converted value's name whenever that name changes;
            // the cast requires the set to implement INameable.
            if (ConvertedValue is INameable && e.PropertyName == TypeUtils.GetMemberName<string>(() => ((INameable)ConvertedValue).Name))
            {
                ((INameable)SpatialOperationSet).Name = ((INameable)ConvertedValue).Name;
            }

            if (ConvertedValue is GeoAPI.Extensions.Feature.IComplexFeature && e.PropertyName == TypeUtils.GetMemberName<ICoordinateSystem>(() => ((GeoAPI.Extensions.Feature.IComplexFeature)ConvertedValue).CoordinateSystem))
            {
                SpatialOperationSet.CoordinateSystem = ((GeoAPI.Extensions.Feature.IComplexFeature) ConvertedValue).CoordinateSystem;
            }
        }

        #region IEntity Members
        public virtual long Id { get; set; }
        public virtual Type GetEntityType()
        {
            // Returns the abstract base type for every subclass.
            return typeof (SpatialOperationSetValueConverter);
        }
        #endregion

        public virtual object OriginalValue
        {
            get
            {
                return originalValue;
            }
            set
            {
                originalValue = value;
                // Every assignment, even of the same object, reloads the set's input.
                AfterOriginalValueSet();
            }
        }

        public virtual object ConvertedValue 
        { 
            get 
            { 
                return convertedValue;
            } 
            set 
            {
                // The value is validated and subscribed first, then AfterConvertedValueSet derives
                // OriginalValue from the stored field.
                LoadConvertedValue(value);
                AfterConvertedValueSet();
            } 
        }

        public virtual void LoadConvertedValue(object value)
        {
            // Null passes the check and clears the value; any other value must be an instance of
            // OperationDataType, or ArgumentException is thrown.
            if(value != null && (!OperationDataType.IsInstanceOfType(value)))
            {
                throw new ArgumentException(string.Format(
                    Resources.SpatialOperationSetValueConverter_LoadConvertedValue_Target_data_item_value__0__is_not_of_the_required_type__1_,
                        value, OperationDataType));
            }

            if(convertedValue is INotifyPropertyChange)
            {
                ((INotifyPropertyChange)convertedValue).PropertyChanged -= OnPropertyChanged;
            }

            // A value of the right type that is not ICloneable is stored as null.
            convertedValue = value as ICloneable; 
            if (convertedValue is INotifyPropertyChange)
            {
                ((INotifyPropertyChange)convertedValue).PropertyChanged += OnPropertyChanged;
            }
        }

        private void AfterConvertedValueSet()
        {
            CreateInputCopyAfterOutputChange();
        }

        public virtual Type OriginalValueType
        {
            get
            {
                return OperationDataType;
            }
        }

        public virtual Type ConvertedValueType
        {
            get
            {
                return OperationDataType;
            }
        }

        private void CreateInputCopyAfterOutputChange()
        {
            // A clone rather than the value itself becomes the original, so the input gets its own
            // copy.
            OriginalValue = convertedValue == null ? null : convertedValue.Clone();
            if (convertedValue is INameable)
            {
                ((INameable) SpatialOperationSet).Name = ((INameable) convertedValue).Name;
            }
        }

        private void AfterOriginalValueSet()
        {
            LoadOriginalValue();
        }

        private void LoadOriginalValue()
        {
            // A null original leaves the current input provider untouched.
            if (OriginalValue == null) return;

            var newProvider = CreateFeatureProvider(OriginalValue);

            // Reuses the input created by the typed constructor when present; otherwise a new
            // input named "input" is added, taking its feature type from the provider.
            var input = SpatialOperationSet.Inputs.FirstOrDefault(i => i.Name == "input");
            if (input != null)
            {
                input.Provider = newProvider;
            }
            else
            {
                var spatialOperationData = new SpatialOperationData(SpatialOperationSet)
                                           {
                                               Provider = newProvider,
                                               FeatureType = newProvider.FeatureType,
                                               Name = "input"
                                           };
                SpatialOperationSet.Inputs.Add(spatialOperationData);
            }
        }
    }
}
