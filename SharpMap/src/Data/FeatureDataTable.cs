using System;
using System.Data;
using System.Linq;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Features;

namespace SharpMap.Data
{
    /// <summary>
    /// A table of features: rows with a geometry and attribute columns.
    /// </summary>
    public class FeatureDataTable : DataTable
    {
        public FeatureDataTable()
        {
        }

        public new FeatureDataRow this[int index]
        {
            get { return (FeatureDataRow) Rows[index]; }
        }

        public new FeatureDataRow NewRow()
        {
            return (FeatureDataRow) base.NewRow();
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return new FeatureDataRow(builder);
        }

        protected override Type GetRowType()
        {
            return typeof(FeatureDataRow);
        }
    }

    /// <summary>
    /// A row of a feature table: a feature whose attributes are the values of its columns.
    /// </summary>
    public class FeatureDataRow : DataRow, IFeature
    {
        internal FeatureDataRow(DataRowBuilder builder) : base(builder)
        {
        }

        public virtual IGeometry Geometry { get; set; }

        /// <summary>
        /// The column values by column name (a copy); setting writes the values of the columns
        /// the table has.
        /// </summary>
        public virtual IFeatureAttributeCollection Attributes
        {
            get
            {
                var attributes = new DictionaryFeatureAttributeCollection();
                foreach (DataColumn column in Table.Columns)
                {
                    attributes[column.ColumnName] = this[column] == DBNull.Value ? null : this[column];
                }
                return attributes;
            }
            set
            {
                foreach (var attribute in value.Where(a => Table.Columns.Contains(a.Key)))
                {
                    this[attribute.Key] = attribute.Value ?? DBNull.Value;
                }
            }
        }

        /// <summary>
        /// A new row of the same table with the same values and a copy of the geometry (not
        /// added to the table).
        /// </summary>
        public virtual object Clone()
        {
            var clone = ((FeatureDataTable) Table).NewRow();
            clone.ItemArray = ItemArray;
            clone.Geometry = Geometry != null ? (IGeometry) Geometry.Clone() : null;
            return clone;
        }
    }
}
