/*
 * Shows coverage values at grid vertices, drawing through a GridVertexRenderer that starts in
 * point mode. RenderMode reads and writes that renderer's mode, and the Renderer override returns
 * the renderer's CoverageRenderer.
 */
using ObraZo.Utils.ComponentModel;
using GeoAPI.Extensions.Feature;
using SharpMap.Rendering;

namespace SharpMap.Layers
{
    public class CurvilinearVertexCoverageLayer : CurvilinearCoverageBaseLayer
    {
        private readonly GridVertexRenderer gridVertexRenderer;

        public CurvilinearVertexCoverageLayer()
        {
            gridVertexRenderer = new GridVertexRenderer {RenderModeVertex = RenderModeVertex.Point};
        }

        [PropertyGridAttribute]
        public RenderModeVertex RenderMode
        {
            get
            {
                return gridVertexRenderer.RenderModeVertex;
            }
            set
            {
                // Changing the mode flags a redraw so that the new mode is shown.
                gridVertexRenderer.RenderModeVertex = value;
                RenderRequired = true;
            }
        }

        protected override IGridCoverageRenderer Renderer
        {
            get
            {
                return gridVertexRenderer.CoverageRenderer;
            }
        }
    }
}
