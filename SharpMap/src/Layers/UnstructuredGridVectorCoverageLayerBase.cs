/*
 * Draws coverage values with two components as arrows from anchor points that subclasses supply,
 * one per grid element. The two components are read as x and y offsets. Their magnitudes pick the
 * color from the theme. VectorScale scales the offsets either as a divisor or to a fixed length,
 * depending on UseScaling. PrepareForRender caches the map origin and pixel size, which
 * WorldToPixel reads for every point, so it must run before RenderVectors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using NetTopologySuite.Extensions.Grids;
using GeoAPI.Geometries;
using ObraZo.Utils.ComponentModel;
using SharpMap.Api;
using ObraZo.Functions;

namespace SharpMap.Layers
{
    public abstract class UnstructuredGridVectorCoverageLayerBase : UnstructuredGridCoverageBaseLayer
    {
        private double vectorScale = 1;
        private bool useScaling = true;
        private float lineThickness = 5;
        
        /// <summary>
        /// Copied from the map on each render, so the per-point conversion does not query the map.
        /// </summary>
        private double worldLeft;
        private double worldTop;
        private double pixelWidth;
        private double pixelHeight;
        /// <summary>
        /// Reused buffer for conversions. PointF is a struct, so each WorldToPixel return is a
        /// copy, and start and end stay distinct.
        /// </summary>
        private PointF result;

        /// <summary>
        /// Must match the value count of each component, because RenderVectors indexes the values
        /// by point index.
        /// </summary>
        protected abstract int GetPointCount(UnstructuredGrid grid);

        protected abstract Coordinate GetPoint(UnstructuredGrid grid, int i);

        protected override void OnRenderCore(Graphics g, ITheme theme)
        {
            // Exactly two components, x and y, are required; other counts throw.
            if (coverage.Components.Count != 2)
            {
                throw new NotImplementedException();
            }

            PrepareForRender();
            RenderVectors(g);
        }

        protected override Type GetGeometryType()
        {
            return typeof(ILineString);
        }

        /// <summary>
        /// Enable vector scaling
        /// </summary>
        [PropertyGridAttribute]
        [Category("Vector rendering")]
        [DisplayName("Use scaling")]
        [Description("Enable/disable scaling of vectors according to value")]
        public bool UseScaling
        {
            get
            {
                return useScaling;
            }
            set
            {
                useScaling = value;
                RenderRequired = true;
            }
        }
        /// <summary>
        /// Changes the vector scale
        /// </summary>
        [PropertyGridAttribute]
        [Category("Vector rendering")]
        [DisplayName("Vector scale")]
        [Description("Scaling enabled : value of the quantity that represents one meter \r\nScaling disabled : length of the all vectors")]
        public double VectorScale
        {
            get
            {
                return vectorScale;
            }
            set
            {
                vectorScale = value;
                RenderRequired = true;
            }
        }
        /// <summary>
        /// Changes the thickness used for rendering the vectors
        /// </summary>
        [PropertyGridAttribute]
        [Category("Vector rendering")]
        [DisplayName("Line thickness")]
        [Description("Thickness used to draw the vectors")] 
        public float LineThickness
        {
            get
            {
                return lineThickness;
            }
            set
            {
                lineThickness = value;
                RenderRequired = true;
            }
        }

        /// <summary>
        /// Euclidean length per index; for example, x 3 and y 4 give 5. ys must have at least as
        /// many entries as xs.
        /// </summary>
        private static double[] CalculateMagnitudes(IList<double> xs, IList<double> ys)
        {
            var magnitudes = new double[xs.Count];
            for (var i = 0; i < xs.Count; i++)
            {
                magnitudes[i] = Math.Sqrt(Math.Pow(xs[i], 2) + Math.Pow(ys[i], 2));
            }
            return magnitudes;
        }

        protected override void GetMinMax(out double pMin, out double pMax)
        {
            if (coverage.Components.Count != 2)
            {
                base.GetMinMax(out pMin, out pMax);
            }
            else
            {
                // Bounds the largest magnitude using the largest absolute x and the largest
                // absolute y. For example, x in -3..2 and y in 1..4 give sqrt(9 + 16) = 5, with a
                // minimum of 0. The bound can exceed every actual vector length.
                var vx = Math.Max(Math.Abs((double)coverage.Components[0].MinValue),
                                  Math.Abs((double)coverage.Components[0].MaxValue));
                var vy = Math.Max(Math.Abs((double)coverage.Components[1].MinValue),
                                  Math.Abs((double)coverage.Components[1].MaxValue));
                pMin = 0;
                pMax = Math.Sqrt(Math.Pow(vx, 2) + Math.Pow(vy, 2));
            }
        }

        private void PrepareForRender()
        {
            var map = Map;
            worldLeft = map.WorldLeft;
            worldTop = map.WorldTop;
            pixelWidth = map.PixelWidth;
            pixelHeight = Map.PixelHeight;
            result = new PointF();
        }

        private PointF WorldToPixel(Coordinate world)
        {
            var point = PerformProjection(world);
            result.X = (float)((point.X - worldLeft) / pixelWidth);
            // Pixel rows grow downward, so y is measured from the top of the world extent. For
            // example, worldTop 100, y 90 and pixelHeight 2 give row 5.
            result.Y = (float)((worldTop - point.Y) / pixelHeight);
            return result;
        }

        protected virtual void RenderVectors(Graphics g)
        {
            // get first 2 components
            var values = GetCurrentValues(0);
            if (values.Count == 0)
            {
                return;
            }

            var values2 = GetCurrentValues(1);
            // Magnitudes are taken before scaling, so colors reflect the unscaled values.
            var magnitudes = CalculateMagnitudes(values, values2);

            if (UseScaling)
            {
                // With scaling on, VectorScale is the value that maps to one world unit; for
                // example, scale 2 turns a value of 6 into 3 units. A zero scale collapses every
                // vector to a dot instead of dividing by zero.
                if (VectorScale != 0)
                {
                    for (var i = 0; i < values.Count; i++)
                    {
                        values[i] = values[i]/VectorScale;
                        values2[i] = values2[i]/VectorScale;
                    }
                }
                else
                {
                    for (var i = 0; i < values.Count; i++)
                    {
                        values[i] = 0;
                        values2[i] = 0;
                    }
                }
            }
            else
            {
                for (var i = 0; i < values.Count; i++)
                {
                    // With scaling off, every vector is stretched to length VectorScale; for
                    // example, (3,4) with scale 10 becomes (6,8). Zero vectors stay zero.
                    var scaleFactor = magnitudes[i] == 0 ? 0 : VectorScale / magnitudes[i];
                    values[i] = values[i] * scaleFactor;
                    values2[i] = values2[i] * scaleFactor;
                }
            }
            var grid = coverage.Grid;

            var pointCount = GetPointCount(grid);

            for (var i = 0; i < pointCount; i ++)
            {
                var from = GetPoint(grid, i);
                var start = WorldToPixel(from);
                // Anchors more than 100000 pixels from the view origin on either axis are skipped.
                if (start.X < -100000 || start.X > 100000 || start.Y < -100000 || start.Y > 100000)
                {
                    continue;
                }

                var to = new Coordinate(from.X + values[i], from.Y + values2[i]);
                var end = WorldToPixel(to);

                var dx = Math.Abs(end.X - start.X);
                var dy = Math.Abs(end.Y - start.Y);

                // An arrow shorter than half a pixel on both axes is drawn as a filled circle of
                // diameter LineThickness, colored by magnitude, with its bounding box starting at
                // the anchor.
                if (dx < 0.5 && dy < 0.5)
                {
                    using (var brush = new SolidBrush(Theme.GetFillColor(magnitudes[i])))
                    {
                        g.FillEllipse(brush, start.X, start.Y, lineThickness, lineThickness);
                    }
                    continue;
                }

                // The ArrowAnchor end cap puts the arrowhead at the end point of the line.
                var pen = new Pen(Theme.GetFillColor(magnitudes[i]), LineThickness)
                              {
                                  EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor
                              };
                using (pen)
                {
                    g.DrawLine(pen, start, end);
                }
            }
        }
    }
}
