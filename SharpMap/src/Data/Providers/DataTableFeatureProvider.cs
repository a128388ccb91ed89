using System.Collections;
using System.Linq;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;

namespace SharpMap.Data.Providers
{
    /// <summary>
    /// Features held as the rows of a feature table; made empty or with a row per geometry.
    /// </summary>
    public class DataTableFeatureProvider : FeatureCollection
    {
        public DataTableFeatureProvider()
        {
            FeatureType = typeof(FeatureDataRow);
            Table = new FeatureDataTable();
            Features = new ArrayList();
        }

        /// <summary>
        /// A row per geometry of the collection.
        /// </summary>
        public DataTableFeatureProvider(IGeometryCollection geometries) : this()
        {
            foreach (var geometry in geometries.Geometries)
            {
                Add(geometry);
            }
        }

        public virtual FeatureDataTable Table { get; private set; }

        /// <summary>
        /// Adds a row holding the geometry.
        /// </summary>
        public override IFeature Add(IGeometry geometry)
        {
            var row = Table.NewRow();
            row.Geometry = geometry;
            Table.Rows.Add(row);
            Features.Add(row);
            return row;
        }
    }
}
