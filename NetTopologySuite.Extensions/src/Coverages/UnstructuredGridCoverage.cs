using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Grids;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Utils.Aop;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A coverage on the elements of an unstructured grid (vertices, cells, edges or flow links):
    /// its argument holds the index of each element in the grid, its component the values.
    /// </summary>
    public abstract class UnstructuredGridCoverage : Coverage
    {
        private UnstructuredGrid grid;

        protected UnstructuredGridCoverage(string name) : base(name)
        {
        }

        /// <summary>
        /// Makes a coverage with a value for every element of the grid.
        /// </summary>
        protected UnstructuredGridCoverage(UnstructuredGrid grid, string name, string indexName, bool isTimeDependent) : base(name)
        {
            Arguments.Add(new Variable<int>(indexName));
            Components.Add(new Variable<double>("value") { NoDataValue = -999.0 });
            IsTimeDependent = isTimeDependent;
            Grid = grid;
            Arguments[Arguments.Count - 1].SetValues(Enumerable.Range(0, GetElementCount()));
        }

        [Aggregation]
        public virtual UnstructuredGrid Grid
        {
            get { return grid; }
            set
            {
                __GetAspect().FirePropertyChanging("Grid");
                grid = value;
                if (grid != null)
                {
                    CoordinateSystem = grid.CoordinateSystem;
                }
                __GetAspect().FirePropertyChanged("Grid", value);
            }
        }

        /// <summary>
        /// The grid's outline.
        /// </summary>
        public override IGeometry Geometry
        {
            get { return grid != null ? grid.Geometry : null; }
            set { }
        }

        /// <summary>
        /// The location of each value: the element with the index held by the argument.
        /// </summary>
        public virtual IEnumerable<Coordinate> Coordinates
        {
            get
            {
                var indexVariable = Arguments.First(a => a.ValueType == typeof (int));
                return indexVariable.Values.Cast<int>().Select(GetElementLocation);
            }
        }

        /// <summary>
        /// The position (in the coverage) of the value whose location is nearest to the point;
        /// -1 for a coverage without values.
        /// </summary>
        public virtual int GetFeatureIndexAtCoordinate(Coordinate point)
        {
            var nearest = -1;
            var minimumDistance = double.MaxValue;
            var i = 0;
            foreach (var coordinate in Coordinates)
            {
                var distance = coordinate.Distance(point);
                if (distance < minimumDistance)
                {
                    minimumDistance = distance;
                    nearest = i;
                }
                i++;
            }
            return nearest;
        }

        protected abstract int GetElementCount();

        protected abstract Coordinate GetElementLocation(int index);
    }
}
