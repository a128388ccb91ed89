/*
 * Gathers features from a layer's data source or from any enumerable and keeps those whose
 * geometry has the first feature's shape type. It writes them as three files sharing the path's
 * name: .shp, .shx and .dbf. ShapeContent first encodes each geometry into a record body, so all
 * record lengths are known before the headers that state the file lengths are written. The .shp
 * and .shx headers share the shape type and the bounding box of all written features. Attribute
 * columns and rows come from the written features only, so rows line up with shape records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using log4net;
using ObraZo.Shell.Core;
using ObraZo.Utils;
using DalreNix.Plugins.SharpMapGis.Properties;
using SharpMap.Api.Layers;

namespace DalreNix.Plugins.SharpMapGis.ImportExport
{
    /// <summary>
    /// Writes the features of a layer (or a list of features) to an ESRI shapefile: the .shp with
    /// the geometries (points, lines or polygons, after the first feature's geometry), the .shx
    /// index and the .dbf with the names and the text and number attributes of the features.
    /// </summary>
    public class ShapeFileExporter : IFileExporter
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ShapeFileExporter));

        /// <summary>
        /// These are shape type codes of the shapefile format; GetShapeType returns 0 for a
        /// geometry it does not support.
        /// </summary>
        private const int PointShape = 1;
        private const int PolyLineShape = 3;
        private const int PolygonShape = 5;

        public string Name
        {
            get { return Resources.ShapeFileExporter_Name_Shapefile_exporter; }
        }

        public string Category
        {
            get { return Resources.Category_General; }
        }

        public IEnumerable<Type> SourceTypes()
        {
            yield return typeof(ILayer);
            yield return typeof(IEnumerable<IFeature>);
        }

        public string FileFilter
        {
            get { return string.Format("{0} (*.shp)|*.shp", Resources.ShapeFileExporter_FileFilter_ESRI_Shapefile); }
        }

        public Bitmap Icon
        {
            get { return null; }
        }

        public bool CanExportFor(object item)
        {
            // True when at least one feature has a point, line or polygon geometry; features
            // without a geometry are ignored.
            return GetFeatures(item).Any(f => f.Geometry != null && GetShapeType(f.Geometry) != 0);
        }

        public bool Export(object item, string path)
        {
            var all = GetFeatures(item).Where(f => f.Geometry != null).ToList();
            if (all.Count == 0)
            {
                Log.ErrorFormat("{0} has no features to write to a shapefile.", item);
                return false;
            }
            // The first feature with a geometry fixes the shape type for the whole file.
            var shapeType = GetShapeType(all[0].Geometry);
            var features = all.Where(f => GetShapeType(f.Geometry) == shapeType).ToList();
            if (features.Count < all.Count)
            {
                Log.WarnFormat("{0} features of another geometry type than the first are not written to {1}.", all.Count - features.Count, path);
            }

            // Record bodies are built before the files are opened, because their lengths go into
            // both headers.
            var records = features.Select(f => ShapeContent(f.Geometry, shapeType)).ToList();
            // The box starts empty and grows to cover every written feature.
            var box = new Envelope();
            foreach (var feature in features)
            {
                box.ExpandToInclude(feature.Geometry.EnvelopeInternal);
            }

            using (var shp = new BinaryWriter(File.Create(path)))
            using (var shx = new BinaryWriter(File.Create(Path.ChangeExtension(path, ".shx"))))
            {
                // Lengths are in 16-bit words: a 50-word header plus, per record, a 4-word record
                // header and its body. For a single point the body is 20 bytes (type, x, y), which
                // is 10 words, so the file is 50 + 14 = 64 words, or 128 bytes.
                var shpLength = 50 + records.Sum(r => 4 + r.Length / 2);
                WriteHeader(shp, shpLength, shapeType, box);
                // Each index entry takes 4 words: the record's offset and its body length.
                WriteHeader(shx, 50 + 4 * records.Count, shapeType, box);
                var offset = 50;
                for (var i = 0; i < records.Count; i++)
                {
                    // Record numbers start at 1. The record number and length are big-endian,
                    // while the body is little-endian.
                    WriteBigEndian(shp, i + 1);
                    WriteBigEndian(shp, records[i].Length / 2);
                    shp.Write(records[i]);
                    WriteBigEndian(shx, offset);
                    WriteBigEndian(shx, records[i].Length / 2);
                    // The next record starts after this record's 4-word header and its body; the
                    // first record starts at word 50, just past the file header.
                    offset += 4 + records[i].Length / 2;
                }
            }
            // The .dbf is written after the shape files are closed; its rows follow the order of
            // the features and therefore of the records.
            WriteAttributes(Path.ChangeExtension(path, ".dbf"), features);
            return true;
        }

        private static IEnumerable<IFeature> GetFeatures(object item)
        {
            var layer = item as ILayer;
            // A layer without a data source yields no features; any other item is used as an
            // enumerable if it is one.
            IEnumerable list = layer != null ? (layer.DataSource != null ? layer.DataSource.Features : null) : item as IEnumerable;
            // OfType drops entries that are not features, including nulls.
            return list == null ? Enumerable.Empty<IFeature>() : list.OfType<IFeature>();
        }

        private static int GetShapeType(IGeometry geometry)
        {
            // Multi-points and all other geometries get 0, an unsupported type.
            if (geometry is IPoint)
            {
                return PointShape;
            }
            if (geometry is ILineString || geometry is IMultiLineString)
            {
                return PolyLineShape;
            }
            if (geometry is IPolygon || geometry is IMultiPolygon)
            {
                return PolygonShape;
            }
            return 0;
        }

        private static byte[] ShapeContent(IGeometry geometry, int shapeType)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(shapeType);
                if (shapeType == PointShape)
                {
                    // A point body is type, x and y, 20 bytes in all; z values are not written.
                    writer.Write(geometry.Coordinate.X);
                    writer.Write(geometry.Coordinate.Y);
                }
                else
                {
                    // The parts are materialised once, because they are counted, summed and
                    // enumerated below.
                    var parts = GetParts(geometry).ToList();
                    var box = geometry.EnvelopeInternal;
                    writer.Write(box.MinX);
                    writer.Write(box.MinY);
                    writer.Write(box.MaxX);
                    writer.Write(box.MaxY);
                    // The body layout is the box, the part count, the point count, the start index
                    // of each part, then all points.
                    writer.Write(parts.Count);
                    writer.Write(parts.Sum(p => p.Length));
                    var start = 0;
                    foreach (var part in parts)
                    {
                        // Each part's start is the number of points before it, e.g. parts of 4 and
                        // 5 points start at 0 and 4.
                        writer.Write(start);
                        start += part.Length;
                    }
                    foreach (var coordinate in parts.SelectMany(p => p))
                    {
                        writer.Write(coordinate.X);
                        writer.Write(coordinate.Y);
                    }
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The lines of the geometry; polygon shells clockwise and holes counterclockwise, as
        /// shapefiles have them.
        /// </summary>
        private static IEnumerable<Coordinate[]> GetParts(IGeometry geometry)
        {
            var polygon = geometry as IPolygon;
            if (polygon != null)
            {
                yield return Oriented(polygon.Shell.Coordinates, true);
                // A polygon whose holes array is null is treated as having no holes.
                foreach (var hole in polygon.Holes ?? new ILinearRing[0])
                {
                    yield return Oriented(hole.Coordinates, false);
                }
                yield break;
            }
            // Multi-lines and multi-polygons are collections; their members are split recursively
            // and their parts appended in order.
            var collection = geometry as IGeometryCollection;
            if (collection != null)
            {
                foreach (var part in collection.Geometries.SelectMany(GetParts))
                {
                    yield return part;
                }
                yield break;
            }
            // A line string is a single part made of its own coordinates.
            yield return geometry.Coordinates;
        }

        private static Coordinate[] Oriented(Coordinate[] ring, bool clockwise)
        {
            // Sums twice the signed area by the shoelace formula. The ring is closed, so stopping
            // before the last point still covers every edge.
            var area = 0.0;
            for (var i = 0; i < ring.Length - 1; i++)
            {
                area += ring[i].X * ring[i + 1].Y - ring[i + 1].X * ring[i].Y;
            }
            // A negative sum means clockwise with y pointing up. For example, the square (0,0),
            // (0,1), (1,1), (1,0), (0,0) sums to -2, so it is kept as it is for a shell.
            var isClockwise = area < 0;
            // Reversal builds a new array, so the ring passed in is not reordered.
            return isClockwise == clockwise ? ring : Enumerable.Reverse(ring).ToArray();
        }

        /// <summary>
        /// Writes the 100-byte header shared by .shp and .shx: the shape type, the box, and zeros
        /// for the Z and M ranges.
        /// </summary>
        private static void WriteHeader(BinaryWriter writer, int lengthInWords, int shapeType, Envelope box)
        {
            // The fields up to and including the file length are big-endian; every field after
            // them is little-endian.
            WriteBigEndian(writer, 9994);
            for (var i = 0; i < 5; i++)
            {
                WriteBigEndian(writer, 0);
            }
            WriteBigEndian(writer, lengthInWords);
            writer.Write(1000);
            writer.Write(shapeType);
            writer.Write(box.MinX);
            writer.Write(box.MinY);
            writer.Write(box.MaxX);
            writer.Write(box.MaxY);
            for (var i = 0; i < 4; i++)
            {
                writer.Write(0.0);
            }
        }

        private static void WriteBigEndian(BinaryWriter writer, int value)
        {
            // BitConverter uses the machine's byte order. On a little-endian machine the reversal
            // gives big-endian bytes, e.g. 50 becomes 00 00 00 32.
            var bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            writer.Write(bytes);
        }

        private static void WriteAttributes(string path, IList<IFeature> features)
        {
            // Each column is a name paired with whether it is numeric.
            var columns = new List<KeyValuePair<string, bool>>(); // name, numeric
            // A Name column comes first when any feature is nameable.
            if (features.Any(f => f is INameable))
            {
                columns.Add(new KeyValuePair<string, bool>("Name", false));
            }
            foreach (var name in features.Where(f => f.Attributes != null).SelectMany(f => f.Attributes.Keys).Distinct().ToList())
            {
                var values = features.Where(f => f.Attributes != null && f.Attributes.ContainsKey(name)).Select(f => f.Attributes[name]).Where(v => v != null).ToList();
                // A column is numeric only when all its non-null values are numbers; a column that
                // holds only nulls becomes a text column.
                var numeric = values.Count > 0 && values.All(IsNumber);
                // A column holding values of types other than text, date, boolean or number is
                // left out with a warning. A column that mixes strings and numbers becomes a text
                // column.
                if (!numeric && values.Any(v => !(v is string) && !(v is DateTime) && !(v is bool) && !IsNumber(v)))
                {
                    Log.WarnFormat(Resources.ShapeFileExporter_GetHeaderForAttributes_Attribute___0___of_type__1__could_not_be_written_to_shapefile__Unable_to_write_this_type_to_shapefile_,
                                   name, values.First(v => !(v is string)).GetType());
                    continue;
                }
                columns.Add(new KeyValuePair<string, bool>(name, numeric));
            }

            // A nameable feature's own Name fills the Name column, unless the feature carries a
            // Name attribute. Missing attributes give empty text.
            var rows = features.Select(f => columns.Select(c => c.Key == "Name" && f is INameable && (f.Attributes == null || !f.Attributes.ContainsKey("Name"))
                                                                    ? ((INameable) f).Name
                                                                    : f.Attributes != null && f.Attributes.ContainsKey(c.Key) ? ToText(f.Attributes[c.Key]) : "").ToArray()).ToList();
            // Numeric columns are 19 wide. Text columns are as wide as their longest value,
            // clamped to 1..254, e.g. values "ab" and "abcde" give a width of 5.
            var widths = columns.Select((c, i) => c.Value ? 19 : Math.Max(1, Math.Min(254, rows.Select(r => (r[i] ?? "").Length).DefaultIfEmpty(1).Max()))).ToArray();

            using (var writer = new BinaryWriter(File.Create(path)))
            {
                var today = DateTime.Today;
                // The dBase header starts with a format byte, then the date as years since 1900,
                // month and day, then the record count.
                writer.Write((byte) 3);
                writer.Write((byte) (today.Year - 1900));
                writer.Write((byte) today.Month);
                writer.Write((byte) today.Day);
                writer.Write(rows.Count);
                // The header length is 32 bytes, plus 32 per field descriptor, plus the 0x0D
                // terminator. The record length is the one-byte deletion flag plus all column
                // widths.
                writer.Write((short) (32 + 32 * columns.Count + 1));
                writer.Write((short) (1 + widths.Sum()));
                writer.Write(new byte[20]);
                for (var i = 0; i < columns.Count; i++)
                {
                    // Field names are cut to 10 ASCII bytes and zero-padded to 11.
                    var name = new byte[11];
                    var nameBytes = Encoding.ASCII.GetBytes(columns[i].Key);
                    Array.Copy(nameBytes, name, Math.Min(10, nameBytes.Length));
                    writer.Write(name);
                    writer.Write((byte) (columns[i].Value ? 'N' : 'C'));
                    writer.Write(new byte[4]);
                    writer.Write((byte) widths[i]);
                    // Numeric fields are typed N with 8 decimals; text fields are typed C with
                    // none.
                    writer.Write((byte) (columns[i].Value ? 8 : 0));
                    writer.Write(new byte[14]);
                }
                writer.Write((byte) 0x0D);
                foreach (var row in rows)
                {
                    // Each record starts with a blank, which marks it as not deleted.
                    writer.Write((byte) ' ');
                    for (var i = 0; i < columns.Count; i++)
                    {
                        var text = row[i] ?? "";
                        if (columns[i].Value && text.Length > 0)
                        {
                            // Numeric text is parsed back and written with 8 decimals, e.g. 2.5
                            // becomes 2.50000000, right-aligned in 19 characters.
                            text = double.Parse(text, CultureInfo.InvariantCulture).ToString("F8", CultureInfo.InvariantCulture);
                        }
                        // Values longer than the width are cut; numbers are padded on the left and
                        // text on the right.
                        text = text.Length > widths[i] ? text.Substring(0, widths[i]) : columns[i].Value ? text.PadLeft(widths[i]) : text.PadRight(widths[i]);
                        // Encoding.ASCII turns non-ASCII characters into '?', which keeps one byte
                        // per character so the widths hold.
                        writer.Write(Encoding.ASCII.GetBytes(text));
                    }
                }
                // This byte is the end-of-file marker of the format.
                writer.Write((byte) 0x1A);
            }
        }

        private static bool IsNumber(object value)
        {
            return value is double || value is float || value is int || value is long || value is short || value is decimal;
        }

        private static string ToText(object value)
        {
            if (value == null)
            {
                return "";
            }
            if (value is DateTime)
            {
                // DateTime values are written in one fixed form that does not depend on culture.
                return ((DateTime) value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            var formattable = value as IFormattable;
            // The invariant culture keeps '.' as the decimal separator, which the numeric parse in
            // WriteAttributes relies on.
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }
    }
}
