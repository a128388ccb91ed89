/*
 * Converts geometries to and from well-known text that always carries three ordinates. Writing
 * goes type by type, sharing AppendPolygon and AppendCoordinates for rings and coordinate lists
 * and recursing for collections. Reading is a small recursive-descent parser: every reader takes
 * the text and a shared position by ref and leaves the position just past what it consumed, so the
 * readers can nest. Missing Z values are read as NaN and written as NaN, so such coordinates
 * round-trip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;

namespace NetTopologySuite.Extensions.NHibernate
{
    /// <summary>
    /// Geometries as well-known text with three ordinates per coordinate, such as
    /// "POINT Z (1 2 3)" or "POLYGON Z ((0 0 0, 1 0 0, 1 1 0, 0 0 0))": points, line strings,
    /// polygons (with holes), multi line strings, multi polygons and geometry collections.
    /// </summary>
    public static class GeometryText
    {
        public static string Write(IGeometry geometry)
        {
            var text = new StringBuilder();
            Write(geometry, text);
            return text.ToString();
        }

        private static void Write(IGeometry geometry, StringBuilder text)
        {
            if (geometry is IPoint)
            {
                text.Append("POINT Z ");
                // A point without a coordinate is written as "POINT Z EMPTY".
                AppendCoordinates(text, geometry.Coordinate == null ? new Coordinate[0] : new[] { geometry.Coordinate });
            }
            else if (geometry is ILineString)
            {
                text.Append("LINESTRING Z ");
                AppendCoordinates(text, geometry.Coordinates);
            }
            else if (geometry is IPolygon)
            {
                text.Append("POLYGON Z ");
                AppendPolygon(text, (IPolygon) geometry);
            }
            else if (geometry is IMultiPolygon)
            {
                text.Append("MULTIPOLYGON Z (");
                // Each polygon is written as its ring list without a tag, e.g. "MULTIPOLYGON Z
                // (((0 0 0, 1 0 0, 1 1 0, 0 0 0)))".
                text.Append(string.Join(", ", ((IMultiPolygon) geometry).Geometries.Select(p => { var part = new StringBuilder(); AppendPolygon(part, (IPolygon) p); return part.ToString(); })));
                text.Append(")");
            }
            else if (geometry is IMultiLineString)
            {
                text.Append("MULTILINESTRING Z (");
                text.Append(string.Join(", ", ((IMultiLineString) geometry).Geometries.Select(l => { var part = new StringBuilder(); AppendCoordinates(part, l.Coordinates); return part.ToString(); })));
                text.Append(")");
            }
            else if (geometry is IGeometryCollection)
            {
                // Multi polygons and multi line strings also implement IGeometryCollection, so
                // they are tested above this branch; a multi point lands here and is written as a
                // collection of points. No Z follows this tag, because each member writes its own.
                text.Append("GEOMETRYCOLLECTION (");
                // The method group resolves to the public Write, which returns each member's full
                // text.
                text.Append(string.Join(", ", ((IGeometryCollection) geometry).Geometries.Select(Write)));
                text.Append(")");
            }
            else
            {
                throw new NotSupportedException("Geometry type not supported: " + geometry.GetType());
            }
        }

        private static void AppendPolygon(StringBuilder text, IPolygon polygon)
        {
            // Shell first, then holes; a null hole array counts as none.
            var rings = new[] { polygon.Shell }.Concat(polygon.Holes ?? new ILinearRing[0]);
            text.Append("(");
            text.Append(string.Join(", ", rings.Select(r => { var part = new StringBuilder(); AppendCoordinates(part, r.Coordinates); return part.ToString(); })));
            text.Append(")");
        }

        private static void AppendCoordinates(StringBuilder text, IEnumerable<Coordinate> coordinates)
        {
            var list = coordinates.ToList();
            if (list.Count == 0)
            {
                text.Append("EMPTY");
                return;
            }
            text.Append("(");
            // The round-trip format "R" with the invariant culture keeps every double exact and
            // uses '.' as the decimal point. A NaN Z is written as NaN, e.g. "(1 2.5 NaN)".
            text.Append(string.Join(", ", list.Select(c => string.Format(CultureInfo.InvariantCulture, "{0:R} {1:R} {2:R}", c.X, c.Y, c.Z))));
            text.Append(")");
        }

        public static IGeometry Read(string text)
        {
            var position = 0;
            return ReadGeometry(text, ref position);
        }

        private static IGeometry ReadGeometry(string text, ref int position)
        {
            var type = ReadWord(text, ref position).ToUpperInvariant();
            // The Z tag is optional. ReadWord reads letters only, so "POINT (1 2)" yields an empty
            // word and "POINT EMPTY" yields EMPTY; both differ from Z, and the position is put
            // back.
            var save = position;
            if (ReadWord(text, ref position).ToUpperInvariant() != "Z")
            {
                position = save;
            }
            switch (type)
            {
                case "POINT":
                    var point = ReadCoordinates(text, ref position);
                    // An empty point gets a null coordinate, matching what Write produces for it.
                    return point.Length == 0 ? new Point((Coordinate) null) : new Point(point[0]);
                case "LINESTRING":
                    return new LineString(ReadCoordinates(text, ref position));
                case "POLYGON":
                    return ReadPolygon(text, ref position);
                case "MULTIPOLYGON":
                    return new MultiPolygon(ReadList(text, ref position, (string t, ref int p) => ReadPolygon(t, ref p)).ToArray());
                case "MULTILINESTRING":
                    return new MultiLineString(ReadList(text, ref position, (string t, ref int p) => (ILineString) new LineString(ReadCoordinates(t, ref p))).ToArray());
                case "GEOMETRYCOLLECTION":
                    return new GeometryCollection(ReadList(text, ref position, (string t, ref int p) => ReadGeometry(t, ref p)).ToArray());
                default:
                    throw new FormatException("Unknown geometry type " + type);
            }
        }

        private delegate T PartReader<T>(string text, ref int position);

        /// <summary>
        /// Reads "(part, part, ...)" with readPart for each part. At least one part is always read,
        /// so the list is never empty.
        /// </summary>
        private static List<T> ReadList<T>(string text, ref int position, PartReader<T> readPart)
        {
            var parts = new List<T>();
            SkipSpaces(text, ref position);
            Expect(text, ref position, '(');
            while (true)
            {
                parts.Add(readPart(text, ref position));
                SkipSpaces(text, ref position);
                // After a part only a comma or the closing parenthesis may follow; anything else
                // fails in Expect.
                if (text[position] == ',')
                {
                    position++;
                    continue;
                }
                Expect(text, ref position, ')');
                return parts;
            }
        }

        private static IPolygon ReadPolygon(string text, ref int position)
        {
            var rings = ReadList(text, ref position, (string t, ref int p) => (ILinearRing) new LinearRing(ReadCoordinates(t, ref p)));
            // The first ring is the shell and the rest are holes.
            return new Polygon(rings[0], rings.Skip(1).ToArray());
        }

        private static Coordinate[] ReadCoordinates(string text, ref int position)
        {
            SkipSpaces(text, ref position);
            if (string.Compare(text, position, "EMPTY", 0, 5, StringComparison.OrdinalIgnoreCase) == 0)
            {
                position += 5;
                return new Coordinate[0];
            }
            Expect(text, ref position, '(');
            // Coordinate lists hold no parentheses, so the next ')' closes this one.
            var end = text.IndexOf(')', position);
            // Two values give a NaN Z, and values after the third are ignored: "(1 2, 3 4 5)"
            // gives (1, 2, NaN) and (3, 4, 5).
            var coordinates = text.Substring(position, end - position)
                                  .Split(',')
                                  .Select(c => c.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                                                .Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray())
                                  .Select(v => new Coordinate(v[0], v[1], v.Length > 2 ? v[2] : double.NaN))
                                  .ToArray();
            position = end + 1;
            return coordinates;
        }

        private static string ReadWord(string text, ref int position)
        {
            SkipSpaces(text, ref position);
            var start = position;
            // Stops at whitespace, digits and parentheses, and returns an empty string when no
            // letter is at the position.
            while (position < text.Length && char.IsLetter(text[position]))
            {
                position++;
            }
            return text.Substring(start, position - start);
        }

        private static void SkipSpaces(string text, ref int position)
        {
            while (position < text.Length && char.IsWhiteSpace(text[position]))
            {
                position++;
            }
        }

        private static void Expect(string text, ref int position, char c)
        {
            SkipSpaces(text, ref position);
            if (position >= text.Length || text[position] != c)
            {
                // The message names the expected character, the position and the whole text.
                throw new FormatException(string.Format("'{0}' expected at {1} in {2}", c, position, text));
            }
            position++;
        }
    }
}
