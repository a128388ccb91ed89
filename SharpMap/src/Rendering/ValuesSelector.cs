/*
 * Exposes a list of point values as read-only lists holding just their values or just their X/Y
 * locations. Both wrappers keep the caller's list and read it on every access, so later changes to
 * that list show through. Every member that would change the list throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Coverages;
using GeoAPI.Geometries;

namespace SharpMap.Rendering
{
    /// <summary>
    /// The values of point values as a read-only list, without copying them.
    /// </summary>
    public class ValuesSelector : IList<double>
    {
        private readonly IList<IPointValue> points;

        public ValuesSelector(IList<IPointValue> points)
        {
            this.points = points;
        }

        public double this[int index]
        {
            get { return points[index].Value; }
            // Writes are refused, because the values belong to the wrapped point values.
            set { throw new NotSupportedException(); }
        }

        public int Count
        {
            get { return points.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public IEnumerator<double> GetEnumerator()
        {
            // Lazy projection: each value is read only as the enumeration reaches it.
            return points.Select(p => p.Value).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(double item)
        {
            for (var i = 0; i < points.Count; i++)
            {
                // double.Equals is used, so NaN finds a NaN value, which == never would. The first
                // match wins.
                if (points[i].Value.Equals(item))
                {
                    return i;
                }
            }
            return -1;
        }

        public bool Contains(double item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(double[] array, int arrayIndex)
        {
            for (var i = 0; i < points.Count; i++)
            {
                // The array must have room for Count items from arrayIndex on. For example, 3
                // points copied at index 2 need a length of at least 5.
                array[arrayIndex + i] = points[i].Value;
            }
        }

        public void Add(double item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Remove(double item)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, double item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The locations of point values as a read-only list of coordinates, without copying them.
    /// </summary>
    public class CoordinateSelector : IList<Coordinate>
    {
        private readonly IList<IPointValue> points;

        public CoordinateSelector(IList<IPointValue> points)
        {
            this.points = points;
        }

        public Coordinate this[int index]
        {
            // A new Coordinate with only X and Y set is made on every read, so changing the
            // returned coordinate never changes the point value.
            get { return new Coordinate(points[index].X, points[index].Y); }
            set { throw new NotSupportedException(); }
        }

        public int Count
        {
            get { return points.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public IEnumerator<Coordinate> GetEnumerator()
        {
            return points.Select(p => new Coordinate(p.X, p.Y)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(Coordinate item)
        {
            for (var i = 0; i < points.Count; i++)
            {
                // Only X and Y are compared, and exactly, so a coordinate matches a point at the
                // same X and Y whatever its Z.
                if (points[i].X == item.X && points[i].Y == item.Y)
                {
                    return i;
                }
            }
            return -1;
        }

        public bool Contains(Coordinate item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyTo(Coordinate[] array, int arrayIndex)
        {
            for (var i = 0; i < points.Count; i++)
            {
                // Copying goes through the indexer, so each element is a fresh Coordinate.
                array[arrayIndex + i] = this[i];
            }
        }

        public void Add(Coordinate item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Remove(Coordinate item)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, Coordinate item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }
    }
}
