/*
 * Describes a point on a network as a branch and a chainage, compares and hashes locations by that
 * pair, and derives a point geometry from the branch when none is set. Geometry falls back to
 * ComputeGeometry on every read without storing the result, so the point follows later changes to
 * the branch or the chainage.
 */
using System;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Extensions.Feature;
using GeoAPI.Extensions.Networks;
using GeoAPI.Geometries;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;

namespace NetTopologySuite.Extensions.Coverages
{
    /// <summary>
    /// A place on a branch at a chainage from the branch's start. Its geometry is the point at
    /// that chainage along the branch's geometry (the chainage scaled from the branch's length to
    /// the length of its geometry), unless a geometry is set.
    /// </summary>
    [Entity(FireOnCollectionChange = false)]
    public class NetworkLocation : Unique<long>, INetworkLocation
    {
        private IGeometry geometry;

        public NetworkLocation()
        {
        }

        public NetworkLocation(IBranch branch, double chainage)
        {
            Branch = branch;
            Chainage = chainage;
        }

        public virtual string Name { get; set; }

        [Aggregation]
        public virtual IBranch Branch { get; set; }

        public virtual double Chainage { get; set; }

        public virtual INetwork Network
        {
            get { return Branch != null ? Branch.Network : null; }
        }

        public virtual IGeometry Geometry
        {
            get { return geometry ?? ComputeGeometry(); }
            set { geometry = value; }
        }

        public virtual IFeatureAttributeCollection Attributes { get; set; }

        private IGeometry ComputeGeometry()
        {
            // A missing branch, branch geometry or coordinate list gives no geometry.
            if (Branch == null || Branch.Geometry == null || Branch.Geometry.Coordinates.Length == 0)
            {
                return null;
            }
            var coordinates = Branch.Geometry.Coordinates;
            var geometryLength = 0.0;
            for (var i = 1; i < coordinates.Length; i++)
            {
                geometryLength += coordinates[i - 1].Distance(coordinates[i]);
            }
            // The chainage is scaled from the branch length to the measured geometry length; with
            // a non-positive branch length it is used as is. Example: branch length 200 and
            // coordinates (0,0), (30,40), (30,140) give segments of 50 and 100, total 150.
            // Chainage 100 then gives distance 75, which passes the first segment leaving 25, so
            // fraction 0.25 of the second segment gives (30, 65).
            var distance = Branch.Length > 0 ? Chainage * geometryLength / Branch.Length : Chainage;
            for (var i = 1; i < coordinates.Length; i++)
            {
                var segment = coordinates[i - 1].Distance(coordinates[i]);
                // Zero-length segments are stepped over, which avoids a division by zero.
                if (distance <= segment && segment > 0)
                {
                    var fraction = distance / segment;
                    return new NetTopologySuite.Geometries.Point(coordinates[i - 1].X + fraction * (coordinates[i].X - coordinates[i - 1].X),
                                                                 coordinates[i - 1].Y + fraction * (coordinates[i].Y - coordinates[i - 1].Y));
                }
                distance -= segment;
            }
            // A distance past the end, or a geometry with a single coordinate, gives the last
            // coordinate.
            var last = coordinates[coordinates.Length - 1];
            return new NetTopologySuite.Geometries.Point(last.X, last.Y);
        }

        /// <summary>
        /// By branch (their order in the network, else their names), then by chainage.
        /// </summary>
        public virtual int CompareTo(INetworkLocation other)
        {
            if (other == null)
            {
                return 1;
            }
            // Branches are compared by reference first; different ones are ordered by the branch's
            // CompareTo, and a null branch sorts before any other. A null other sorts before this
            // location.
            if (!ReferenceEquals(Branch, other.Branch))
            {
                if (Branch == null || other.Branch == null)
                {
                    return Branch == null ? -1 : 1;
                }
                return Branch.CompareTo(other.Branch);
            }
            return Chainage.CompareTo(other.Chainage);
        }

        public virtual int CompareTo(object obj)
        {
            return CompareTo(obj as INetworkLocation);
        }

        /// <summary>
        /// Two locations are equal when they lie on the same branch at the same chainage.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as INetworkLocation;
            // Name, geometry and attributes play no part. GetHashCode uses the same branch and
            // chainage, so equal locations hash alike.
            return other != null && ReferenceEquals(Branch, other.Branch) && Chainage == other.Chainage;
        }

        public override int GetHashCode()
        {
            return (Branch != null ? Branch.GetHashCode() * 397 : 0) ^ Chainage.GetHashCode();
        }

        public virtual object Clone()
        {
            // The clone shares the branch. A set geometry is cloned, and a computed one is left to
            // be computed again.
            return new NetworkLocation(Branch, Chainage) {Name = Name, geometry = geometry == null ? null : (IGeometry) geometry.Clone()};
        }

        public override string ToString()
        {
            // Example: a branch named B1 at chainage 12.5 gives "B1 - 12.5", and chainage 3 gives
            // "B1 - 3".
            return string.Format("{0} - {1:0.##}", Branch != null ? Branch.Name : "", Chainage);
        }
    }
}
