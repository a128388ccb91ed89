/*
 * Kinds of measure, from a measure collection to ecological, point source, diffuse source and
 * plot-emission measures, each with description text.
 */
using System.ComponentModel;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures
{
    public enum MeasureType
    {
        [Description("Measure collection")]
        MeasureCollection,
        [Description("Ecological measure")]
        EcologicalMeasure,
        [Description("Point source measure")]
        PointSourceMeasure,
        [Description("Diffuse source measure")]
        DiffuseSourceMeasure,
        [Description("Emissions on plot measure")]
        EmissionsOnPlotMeasure,
    }
}
