using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using NetTopologySuite.Extensions.Geometries;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A coverage on the points of a structured grid of Size1 by Size2 points: arguments Index1
    /// and Index2 (after Time, when time-dependent), one value per point, and the X and Y of each
    /// point as variables of Index1 and Index2.
    /// </summary>
    public class DiscreteGridPointCoverage : Coverage, IDiscreteGridPointCoverage
    {
        public DiscreteGridPointCoverage() : base("grid points")
        {
            Arguments.Add(new Variable<int>("n"));
            Arguments.Add(new Variable<int>("m"));
            Components.Add(new Variable<double>("value") { NoDataValue = -999.0 });
            // X and Y are functions of the indices; taking the indices as arguments puts them in
            // the coverage's store, so they share the index values and go along when the store is
            // cloned or saved.
            foreach (var name in new[] {"x", "y"})
            {
                var coordinate = new Variable<double>(name);
                coordinate.Arguments.Add(Index1);
                coordinate.Arguments.Add(Index2);
            }
        }

        public DiscreteGridPointCoverage(int size1, int size2, IEnumerable<double> xValues, IEnumerable<double> yValues) : this()
        {
            Resize(size1, size2, xValues.ToArray(), yValues.ToArray());
        }

        public virtual IVariable<int> Index1
        {
            get { return Arguments.OfType<IVariable<int>>().First(); }
        }

        public virtual IVariable<int> Index2
        {
            get { return Arguments.OfType<IVariable<int>>().Skip(1).First(); }
        }

        public virtual IVariable<double> X
        {
            get { return GetCoordinateVariable(0); }
        }

        public virtual IVariable<double> Y
        {
            get { return GetCoordinateVariable(1); }
        }

        /// <summary>
        /// The first (X) or second (Y) variable of the store over this coverage's indices that is
        /// no component; of a filtered coverage, that of the coverage it was filtered from.
        /// </summary>
        private IVariable<double> GetCoordinateVariable(int index)
        {
            var variable = Store.Functions.OfType<IVariable<double>>()
                                .Where(v => !Components.Contains(v) && v.Arguments.Contains(Index1) && v.Arguments.Contains(Index2))
                                .Skip(index).FirstOrDefault();
            if (variable == null && Parent is DiscreteGridPointCoverage)
            {
                return ((DiscreteGridPointCoverage) Parent).GetCoordinateVariable(index);
            }
            return variable;
        }

        public virtual int Size1
        {
            get { return Index1.Values.Count; }
        }

        public virtual int Size2
        {
            get { return Index2.Values.Count; }
        }

        /// <summary>
        /// The envelope of the grid points.
        /// </summary>
        public override IGeometry Geometry
        {
            get
            {
                var envelope = new Envelope();
                var xs = X.Values;
                var ys = Y.Values;
                for (var i = 0; i < xs.Count; i++)
                {
                    if (!double.IsNaN(xs[i]) && !double.IsNaN(ys[i]))
                    {
                        envelope.ExpandToInclude(xs[i], ys[i]);
                    }
                }
                if (envelope.IsNull)
                {
                    return null;
                }
                return GeometryHelper.ToPolygon(envelope);
            }
            set { }
        }

        public virtual void Resize(int size1, int size2, double[] xValues, double[] yValues)
        {
            Clear();
            Index1.FixedSize = size1;
            Index2.FixedSize = size2;
            Index1.SetValues(Enumerable.Range(0, size1));
            Index2.SetValues(Enumerable.Range(0, size2));
            X.SetValues(xValues);
            Y.SetValues(yValues);
        }
    }
}
