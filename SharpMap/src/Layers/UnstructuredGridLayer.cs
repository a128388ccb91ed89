/*
 * Draws the edges of the unstructured grid held in Grid. Setting the grid clears the inherited
 * envelope field, takes over the grid's name unless the name is fixed, and flags the layer for
 * redraw. Drawing takes the base layer's renderable grid, optimizes it for edges, and hands it to
 * a new edge renderer.
 */
using System.Drawing;
using NetTopologySuite.Extensions.Grids;
using SharpMap.Api;
using SharpMap.Rendering;

namespace SharpMap.Layers
{
    /// <summary>
    /// Draws the edges of an unstructured grid.
    /// </summary>
    public class UnstructuredGridLayer : UnstructuredBaseLayer
    {
        private UnstructuredGrid grid;

        public UnstructuredGridLayer()
        {
            Name = "grid";
        }

        public virtual UnstructuredGrid Grid
        {
            get { return grid; }
            set
            {
                grid = value;
                envelope = null;
                if (grid != null && !NameIsReadOnly)
                {
                    Name = grid.Name;
                }
                RenderRequired = true;
            }
        }

        protected override UnstructuredGrid GetGrid()
        {
            return grid;
        }

        protected override void OnRenderCore(Graphics g, ITheme theme)
        {
            new GridEdgeRenderer().Render(renderer, GetOptimizeddGrid(GetRenderableGrid(), GridElementType.Edges), PerformProjection);
        }
    }
}
