using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using NetTopologySuite.Utilities;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Layers;
using SharpMap.Rendering;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;

namespace DalreNix.Plugins.WFDExplorer.Forms.Tools
{
    /// <summary>
    /// Renders line features with an arrow at their centroid pointing from start to end.
    /// </summary>
    public class WFDLinkRenderer : IFeatureRenderer
    {
        /// <summary>
        /// Built once from the first feature's style and reused afterwards, so later changes to
        /// line colour or width do not change the arrow.
        /// </summary>
        private Bitmap pointSymbol = null;

        private void CreatePointStyle(Color pointColor, int pointSize)
        {
            var pointStyle = new VectorStyle
            {
                Fill = new SolidBrush(pointColor),
                EnableOutline = false,
                Outline = new Pen(Color.Transparent)
                {
                    Width = 0
                },
                ShapeSize = 12 + pointSize, // Symbol size
                Shape = ShapeType.Arrow
            };
            pointSymbol = pointStyle.Symbol;
        }

        #region IFeatureRenderer Members

        public bool Render(IFeature feature, Graphics g, ILayer layer)
        {
            VectorStyle style = (VectorStyle)((VectorLayer)layer).Style;
            // Throws unless the layer is a VectorLayer and the geometry is a line string;
            // multi-line features are not supported.
            ILineString geometry = (ILineString)GetRenderedFeatureGeometry(feature, layer);
            
            if (pointSymbol == null)
            {
                // Convert.ToInt32 rounds the width to the nearest whole number, with halves going
                // to even; for example, 2.5 becomes 2.
                CreatePointStyle(style.Line.Color, Convert.ToInt32(style.Line.Width));
            }

            VectorRenderingHelper.RenderGeometry(g, layer.Map, geometry, style, null, true);

            // dont render point if it is not in map box
            if (double.IsNaN(geometry.Centroid.X) || double.IsNaN(geometry.Centroid.Y))
            {
                return true;
            }

            // draw arrow as a symbol from the start node to the end node
            var angle = (float) (Radians.ToDegrees(Math.Atan2(geometry.EndPoint.X - geometry.StartPoint.X, 
                                                              geometry.EndPoint.Y - geometry.StartPoint.Y)));

            VectorRenderingHelper.DrawPoint(g, geometry.Centroid, pointSymbol, 1, new PointF(), (angle), layer.Map);


            return true;
        }

        public IGeometry GetRenderedFeatureGeometry(IFeature feature, ILayer layer)
        {
            return feature.Geometry;
        }

        public IEnumerable<IFeature> GetFeatures(IGeometry geometry, ILayer layer)
        {
            // Create envelope for geometry. Note that the geometry maybe just a point
            // Query the layer for the filteredFeatures in the view box
            return GetFeatures(geometry.EnvelopeInternal, layer);
        }

        public IEnumerable<IFeature> GetFeatures(Envelope box, ILayer layer)
        {
            // Compares only envelopes, so a feature whose bounding box touches the box is returned
            // even if its line does not.
            return layer.DataSource.Features.Cast<IFeature>().Where(feature => box.Intersects(GetRenderedFeatureGeometry(feature, layer).EnvelopeInternal)).ToList();
        }

        #endregion
    }
}
