/*
 * Draws the edges of a curvilinear or regular grid coverage as a map layer. Assigning
 * CurviLinearGrid subscribes the layer to the coverage's property and value events. A value change
 * only flags a redraw. A change to IsEditing or CoordinateSystem made outside editing drops the
 * cached renderable grid and envelope so that both are rebuilt. Rendering builds that grid lazily
 * through CurvilinearRenderableGrid.Create and passes its edges to a GridEdgeRenderer.
 */
using System.ComponentModel;
using System.Drawing;
using ObraZo.Utils.Editing;
using GeoAPI.Extensions.Coverages;
using SharpMap.Api;
using SharpMap.Rendering;

namespace SharpMap.Layers
{
    public class CurvilinearGridLayer : GridBaseLayer
    {
        private IRenderableGrid renderableGrid;

        private ICoverage curviLinearGrid;

        public ICoverage CurviLinearGrid
        {
            get
            {
                return curviLinearGrid;
            }
            set
            {
                // Handlers are removed from the previous coverage first, so a replaced coverage
                // stops raising events into this layer.
                if (curviLinearGrid != null)
                {
                    curviLinearGrid.PropertyChanged -= CurvilinearGridLayerPropertyChanged;
                    curviLinearGrid.ValuesChanged -= CurviLinearGridOnValuesChanged;
                }
                curviLinearGrid = value;
                if (curviLinearGrid != null)
                {
                    curviLinearGrid.PropertyChanged += CurvilinearGridLayerPropertyChanged;
                    curviLinearGrid.ValuesChanged += CurviLinearGridOnValuesChanged;
                }
            }
        }

        private void CurviLinearGridOnValuesChanged(object sender, ObraZo.Functions.FunctionValuesChangingEventArgs args)
        {
            RenderRequired = true;
        }

        public override void Dispose(bool disposeDataSource)
        {
            // Detaching here stops the coverage's events from reaching a disposed layer.
            if (curviLinearGrid != null)
            {
                curviLinearGrid.PropertyChanged -= CurvilinearGridLayerPropertyChanged;
                curviLinearGrid.ValuesChanged -= CurviLinearGridOnValuesChanged;
            }
            base.Dispose(disposeDataSource);
        }

        protected override IRenderableGrid GetRenderableGrid()
        {
            // The grid is cached until a property change clears it. With no coverage, Create
            // returns null, so nothing is cached and the call repeats on the next render.
            return renderableGrid ?? (renderableGrid = CurvilinearRenderableGrid.Create(CurviLinearGrid));
        }

        protected override void OnRenderCore(Graphics g, ITheme theme)
        {
            var maxNumberOfCellsToRender = -1;
            IRenderableGrid toBeRenderedGrid = GetOptimizeddGrid(GetRenderableGrid(), GridElementType.Edges, maxNumberOfCellsToRender);

            var gridEdgeRenderer = new GridEdgeRenderer();
            gridEdgeRenderer.Render(renderer, toBeRenderedGrid, PerformProjection);
        }

        private void CurvilinearGridLayerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //ignore parameter changes if being edited
            if (curviLinearGrid.IsEditing)
            {
                return;
            }

            if (e.PropertyName == "IsEditing" || e.PropertyName == "CoordinateSystem")
            {
                renderableGrid = null;
                envelope = null;
            }
        }
    }
}
