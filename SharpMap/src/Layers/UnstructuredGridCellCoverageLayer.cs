/*
 * Renders a coverage with one component on grid cells, using a renderer chosen from the render
 * mode. Setting RenderMode replaces the renderer and flags a redraw. Rendering reads the values
 * for the current time and passes them, with the chosen renderer, to the shared RenderValues path.
 * Nothing is drawn when there are no values.
 */
using System;
using System.Drawing;
using ObraZo.Utils.ComponentModel;
using GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Rendering;

namespace SharpMap.Layers
{
    public class UnstructuredGridCellCoverageLayer : UnstructuredGridCoverageBaseLayer
    {
        private RenderModeCell renderMode;
        private IGridCoverageRenderer coverageRenderer;

        public UnstructuredGridCellCoverageLayer()
        {
            // Assigned through the property rather than the field, so that coverageRenderer is
            // created before the first render.
            RenderMode = RenderModeCell.Flat;
        }
                
        [PropertyGridAttribute]
        public RenderModeCell RenderMode
        {
            get { return renderMode; }
            set
            {
                renderMode = value;
                switch (renderMode)
                {
                    case RenderModeCell.Point:
                        coverageRenderer = new GridCellPointCoverageRenderer();
                        break;
                    case RenderModeCell.Flat:
                        coverageRenderer = new GridCellFlatCoverageRenderer();
                        break;
                    case RenderModeCell.Smooth:
                        coverageRenderer = new GridCellSmoothCoverageRenderer();
                        break;
                    case RenderModeCell.ColoredNumbers:
                        // ColoredNumbers and MonoNumbers use the same label renderer on cells and
                        // differ only in this boolean argument.
                        coverageRenderer = new GridLabelCoverageRenderer(GridElementType.Cells, true);
                        break;
                    case RenderModeCell.MonoNumbers:
                        coverageRenderer = new GridLabelCoverageRenderer(GridElementType.Cells, false);
                        break;
                    default:
                        // Any value outside the five handled modes throws; renderMode has already
                        // been stored by then.
                        throw new ArgumentOutOfRangeException("value");
                }
                RenderRequired = true;
            }
        }

        protected override Type GetGeometryType()
        {
            return typeof(IPolygon);
        }

        protected override void OnRenderCore(Graphics g, ITheme theme)
        {
            // Only coverages with exactly one component are drawn here; any other count throws.
            if (coverage.Components.Count != 1)
            {
                throw new NotImplementedException();
            }
            
            var values = GetCurrentValues(0);

            // An empty value list, for example a time with no data, skips drawing without error.
            if (values.Count == 0)
            {
                return;
            }

            RenderValues(coverageRenderer, theme, values);
        }
    }
}
