/*
 * Adapts the grid-based layer to unstructured grids. Subclasses supply the grid through GetGrid;
 * it is wrapped for rendering and also supplies the layer's coordinate system, which is null when
 * there is no grid.
 */
using GeoAPI.Extensions.CoordinateSystems;
using NetTopologySuite.Extensions.Grids;
using SharpMap.Rendering;

namespace SharpMap.Layers
{
    public abstract class UnstructuredBaseLayer: GridBaseLayer
    {
        protected abstract UnstructuredGrid GetGrid();

        protected override IRenderableGrid GetRenderableGrid()
        {
            return new UnstructuredRenderableGrid(GetGrid());
        }

        public override ICoordinateSystem CoordinateSystem
        {
            get
            {
                var unstructuredGrid = GetGrid();
                return unstructuredGrid == null ? null : unstructuredGrid.CoordinateSystem;
            }
        }

        protected UnstructuredBaseLayer()
        { 
        }
    }
}
