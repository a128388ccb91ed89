using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using SharpMap.Api.Layers;

namespace SharpMap.UI.Tools
{
    /// <summary>
    /// Draws a new arrow (a line from a start point to an end point, two clicks) and adds it to the
    /// first layer the layer filter accepts; both ends snap by the layer's snap rules, so an arrow
    /// can be made to run from one feature to another.
    /// </summary>
    public class NewArrowLineTool : NewLineTool
    {
        public NewArrowLineTool(Func<ILayer, bool> layerFilter, string name) : base(layerFilter, name)
        {
            MaxPoints = 2;
        }

        protected override Pen CreateDrawingPen()
        {
            var pen = base.CreateDrawingPen();
            pen.CustomEndCap = new AdjustableArrowCap(4, 4);
            return pen;
        }
    }
}
