using System;
using System.Collections;
using System.Linq;
using GeoAPI.Extensions.Feature;
using SharpMap.Api;
using SharpMap.Api.SpatialOperations;
using SharpMap.Data.Providers;

namespace SharpMap.SpatialOperations
{
    /// <summary>
    /// Finds and fills the inputs of a spatial operation by name.
    /// </summary>
    public static class SpatialOperationExtensions
    {
        /// <summary>
        /// The input of that name; null when there is none.
        /// </summary>
        public static ISpatialOperationData GetInput(this ISpatialOperation operation, string name)
        {
            return operation.Inputs.FirstOrDefault(i => i.Name == name);
        }

        /// <summary>
        /// Makes the input follow <paramref name="data"/> (the output of another operation or the
        /// input of a set); throws when the operation has no input of that name.
        /// </summary>
        public static void LinkInput(this ISpatialOperation operation, string name, ISpatialOperationData data)
        {
            var input = operation.GetInput(name);
            if (input == null)
            {
                throw new ArgumentException(string.Format("Operation {0} has no input {1}", operation.Name, name));
            }
            input.Source = data;
        }

        /// <summary>
        /// Gives the input its own data: a copy of the features of <paramref name="provider"/>
        /// (so later changes of the drawn shapes leave the operation as it is), or the provider
        /// itself when <paramref name="copy"/> is false.
        /// </summary>
        public static void SetInputData(this ISpatialOperation operation, string name, IFeatureProvider provider, bool copy = true)
        {
            var input = operation.GetInput(name);
            if (input == null)
            {
                throw new ArgumentException(string.Format("Operation {0} has no input {1}", operation.Name, name));
            }

            input.Source = null;
            if (copy && provider != null)
            {
                var features = provider.Features.OfType<IFeature>().Select(f => (IFeature) f.Clone()).ToList();
                provider = new FeatureCollection((IList) features, provider.FeatureType)
                               {
                                   CoordinateSystem = provider.CoordinateSystem
                               };
            }
            input.Provider = provider;
        }
    }
}
