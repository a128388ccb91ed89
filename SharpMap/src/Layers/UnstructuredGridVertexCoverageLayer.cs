using System;
using System.Drawing;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Grids;
using ObraZo.Utils.ComponentModel;
using SharpMap.Api;
using SharpMap.Rendering;

namespace SharpMap.Layers
{
    /// <summary>
    /// Draws the values at the vertices of an unstructured grid, in the style picked by
    /// RenderMode.
    /// </summary>
    public class UnstructuredGridVertexCoverageLayer : UnstructuredGridCoverageBaseLayer
    {
        private readonly GridVertexRenderer vertexRenderer = new GridVertexRenderer();

        [PropertyGrid]
        public RenderModeVertex RenderMode
        {
            get { return vertexRenderer.RenderModeVertex; }
            set
            {
                vertexRenderer.RenderModeVertex = value;
                RenderRequired = true;
            }
        }

        protected override Type GetGeometryType()
        {
            return typeof(IPoint);
        }

        protected override void OnRenderCore(Graphics g, ITheme theme)
        {
            var values = GetCurrentValues(0);
            if (values.Count == 0)
            {
                return;
            }
            RenderValues(vertexRenderer.CoverageRenderer, theme, values);
        }
    }

    /// <summary>
    /// Draws one vector per vertex of a two-component coverage.
    /// </summary>
    public class UnstructuredGridVertexvectorCoverageLayer : UnstructuredGridVectorCoverageLayerBase
    {
        protected override int GetPointCount(UnstructuredGrid grid)
        {
            return grid.Vertices.Count;
        }

        protected override Coordinate GetPoint(UnstructuredGrid grid, int i)
        {
            return grid.Vertices[i];
        }
    }

    /// <summary>
    /// Shows the values at the points of a discrete grid point coverage.
    /// </summary>
    public class DiscreteGridPointCoverageLayer : CurvilinearVertexCoverageLayer
    {
    }
}
