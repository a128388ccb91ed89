/*
 * Draws a single component of coverage values along grid edges, using one line renderer created at
 * construction. Rendering fetches the values for the current time and draws nothing when there are
 * none.
 */
using System;
using System.Drawing;
using GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Rendering;

namespace SharpMap.Layers
{
    public class UnstructuredGridEdgeCoverageLayer : UnstructuredGridCoverageBaseLayer
    {
        private readonly GridEdgeLineCoverageRenderer coverageRenderer;

        public UnstructuredGridEdgeCoverageLayer()
        {
            coverageRenderer = new GridEdgeLineCoverageRenderer();
        }
        protected override Type GetGeometryType()
        {
            return typeof(IPolygon);
        }

        protected override void OnRenderCore(Graphics g, ITheme theme)
        {
            var values = GetCurrentValues(0);

            if (values.Count == 0)
            {
                return;
            }

            RenderValues(coverageRenderer, theme, values);
        }
    }
}
