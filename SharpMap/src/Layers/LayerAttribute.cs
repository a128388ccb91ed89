using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Feature;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Utilities;

namespace SharpMap.Layers
{
    /// <summary>
    /// An attribute of the data of a layer that a theme can be built on: a component of the
    /// coverage of a coverage layer, or an attribute of the features of a feature layer; with its
    /// values, unique values and numerical range.
    /// </summary>
    public class LayerAttribute
    {
        private readonly ILayer layer;

        public LayerAttribute(ILayer layer, string attributeName)
        {
            this.layer = layer;
            AttributeName = attributeName;
        }

        public string AttributeName { get; private set; }

        /// <summary>
        /// The name shown for the attribute: the display name of the feature property, else its name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return layer.DataSource != null && layer.DataSource.FeatureType != null
                           ? NetTopologySuite.Extensions.Features.FeatureAttributeAccessorHelper.GetAttributeDisplayName(layer.DataSource.FeatureType, AttributeName)
                           : AttributeName;
            }
        }

        /// <summary>
        /// The values (no-data values left out).
        /// </summary>
        public IEnumerable<IComparable> AttributeValues
        {
            get
            {
                var noData = NoDataValues != null ? NoDataValues.Cast<object>().ToList() : new List<object>();
                return GetRawValues().OfType<IComparable>().Where(v => !noData.Contains(v));
            }
        }

        public IList<IComparable> UniqueValues
        {
            get { return AttributeValues.Distinct().OrderBy(v => v).ToList(); }
        }

        public bool IsNumerical
        {
            get
            {
                var first = AttributeValues.FirstOrDefault();
                return first != null && !(first is string) && first is IConvertible && !(first is DateTime) && !(first is bool);
            }
        }

        public double MinNumValue
        {
            get
            {
                var numbers = NumericalValues().ToList();
                return numbers.Count > 0 ? numbers.Min() : 0.0;
            }
        }

        public double MaxNumValue
        {
            get
            {
                var numbers = NumericalValues().ToList();
                return numbers.Count > 0 ? numbers.Max() : 0.0;
            }
        }

        /// <summary>
        /// The no-data values of the coverage component; none for features.
        /// </summary>
        public IList NoDataValues
        {
            get
            {
                var component = GetComponent();
                return component != null ? component.NoDataValues : null;
            }
        }

        private IEnumerable<double> NumericalValues()
        {
            return IsNumerical ? AttributeValues.Select(Convert.ToDouble).Where(v => !double.IsNaN(v)) : Enumerable.Empty<double>();
        }

        /// <summary>
        /// The same attribute of the same layer, also when the list of attributes is made anew.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as LayerAttribute;
            return other != null && ReferenceEquals(other.layer, layer) && other.AttributeName == AttributeName;
        }

        public override int GetHashCode()
        {
            return AttributeName != null ? AttributeName.GetHashCode() : 0;
        }

        private ObraZo.Functions.IVariable GetComponent()
        {
            var coverageLayer = layer as ICoverageLayer;
            if (coverageLayer == null || coverageLayer.Coverage == null)
            {
                return null;
            }
            return coverageLayer.Coverage.Components.FirstOrDefault(c => c.Name == AttributeName) ??
                   (coverageLayer.Coverage.Components.Count > 0 ? coverageLayer.Coverage.Components[0] : null);
        }

        private IEnumerable GetRawValues()
        {
            var component = GetComponent();
            if (component != null)
            {
                return component.Values;
            }
            if (layer.DataSource == null)
            {
                return Enumerable.Empty<object>();
            }
            return layer.DataSource.Features.OfType<IFeature>().Select(f => FeatureAttributes.GetValue(f, AttributeName)).Where(v => v != null);
        }
    }
}
