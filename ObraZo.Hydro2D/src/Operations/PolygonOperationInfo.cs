/*
 * A spatial operation whose Type is always "Polygon", named PolygonOperation and enabled on
 * construction. Its Clone defers to the base chain, which recreates this runtime type.
 */
using System;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using GeoAPI.Extensions.Feature;
using GisSharpBlog.NetTopologySuite.Geometries;

namespace ObraZo.Hydro2D.Operations
{
    [Entity]
    public class PolygonOperationInfo : SpatialOperationInfo
    {
        public PolygonOperationInfo()
        {
            Name = "PolygonOperation";
            Enabled = true;
        }

        public override string Type
        {
            get { return "Polygon"; }
        }

        public override object Clone()
        {
            return base.Clone();
        }
    }
}
