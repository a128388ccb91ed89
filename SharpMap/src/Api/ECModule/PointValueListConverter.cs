/*
 * Lets a list of point values cross the remoting layer as a single double array. ToProtoObject
 * flattens each point to X, Y and Value in that order. FromProtoObject reads the array back three
 * entries per point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using NetTopologySuite.Extensions.Coverages;
using ProtoBufRemote;

namespace SharpMap.Api.ECModule
{
    public class PointValueListConverter : ITypeToProtoConverter
    {
        public object ToProtoObject(object original)
        {
            var pointValues = original as IList<IPointValue>;
            if (pointValues == null)
            {
                // Input of any other type, or null, yields null instead of an exception.
                return null;
            }
            return pointValues.SelectMany(pv => new[] {pv.X, pv.Y, pv.Value}).ToArray();
        }

        public object FromProtoObject(object protoObject)
        {
            var doubleArray = protoObject as double[];
            var pointValueList = new List<IPointValue>();
            // Each pass consumes three entries, two from the increments in the initializer and one
            // from the loop itself. Six doubles give two points, so the length must be a multiple
            // of three.
            for (var i = 0; i < doubleArray.Length; i++)
            {
                pointValueList.Add(new PointValue()
                {
                    X = doubleArray[i++],
                    Y = doubleArray[i++],
                    Value = doubleArray[i]
                });
            }

            return pointValueList;
        }

        public Type GetProtoType()
        {
            return typeof(double[]);
        }

        public Type GetSourceType()
        {
            return typeof(IList<IPointValue> );
        }
    }
}
