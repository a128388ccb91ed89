/*
 * Draws flow-link values of an unstructured grid coverage as points or diamonds, chosen by
 * FlowLinkRenderMode. Rendering fetches the current values and requires exactly one value per flow
 * link. It then thins the links through GridSimplifier, using each link's projected center as a
 * zero-size box. The remaining indexes and values go to the selected renderer.
 */
using System;
using System.Drawing;
using ObraZo.Utils.ComponentModel;
using NetTopologySuite.Extensions.Grids;
using GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.Rendering;

namespace SharpMap.Layers
{
    public class UnstructuredGridFlowLinkCoverageLayer : UnstructuredGridCoverageBaseLayer
    {
        private FlowLinkRenderMode flowLinkRenderMode;
        private IFlowLinkRenderer coverageRenderer;

        public UnstructuredGridFlowLinkCoverageLayer()
        {
            // Assigned through the property so that coverageRenderer is created before the first
            // render.
            FlowLinkRenderMode = FlowLinkRenderMode.Diamond;
        }

        [PropertyGridAttribute]
        public FlowLinkRenderMode FlowLinkRenderMode
        {
            get { return flowLinkRenderMode; }
            set
            {
                flowLinkRenderMode = value;
                switch (flowLinkRenderMode)
                {
                    case FlowLinkRenderMode.Point:
                        coverageRenderer = new UnstructuredGridFlowLinkPointCoverageRenderer();
                        break;
                    case FlowLinkRenderMode.Diamond:
                        coverageRenderer = new UnstructuredGridFlowLinkDiamondCoverageRenderer();
                        break;
                    default:
                        // Only Point and Diamond are handled; any other mode throws after the
                        // field has been stored.
                        throw new ArgumentOutOfRangeException("value");
                }
                RenderRequired = true;
            }
        }

        protected override Type GetGeometryType()
        {
            return typeof(IPolygon);
        }

        /// <summary>
        /// Gives the simplifier the link's projected center as a rectangle of zero width and
        /// height, so only location counts, not extent.
        /// </summary>
        private RectangleF FlowLinkToBoundingBox(FlowLink flowLink)
        {
            var grid = coverage.Grid;
            var center = PerformProjection(flowLink.GetCenter(grid.Vertices));
            return new RectangleF((float) center.X, (float) center.Y, 0, 0);
        }

        protected override void OnRenderCore(Graphics g, ITheme theme)
        {
            var values = GetCurrentValues(0);

            
            if (values.Count == 0)
            {
                return;
            }

            // A mismatch would pair values with the wrong links, so rendering fails instead of
            // drawing.
            if (values.Count != coverage.Grid.FlowLinks.Count)
            {
                throw new InvalidOperationException("Flow link count not equal to number of values");
            }

            var grid = coverage.Grid;
            
            // values is passed by reference, so the simplifier can hand back a reduced list that
            // lines up with the returned indexes.
            var elementsToDrawIndexes = GridSimplifier.ReduceElementsAndValuesToRender(this,
                                                                                         grid.FlowLinks,
                                                                                         FlowLinkToBoundingBox,
                                                                                         true,
                                                                                         ref values);

            coverageRenderer.Render(renderer, PerformProjection, grid, theme, values, elementsToDrawIndexes);
        }
    }
}
