/*
 * Maps a measure definition to its MeasureType by checking its exact runtime type.
 */
using System;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.DecisionTreeMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.EmissionsOnPlotMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;

namespace DalreNix.Plugins.WFDExplorer.Extensions
{
    public static class IMeasureExtentions
    {
        public static MeasureType GetMeasureType(this IMeasureDefinition definition)
        {
            // Types are compared exactly, so a subclass of a listed definition does not match. It
            // falls back to MeasureCollection, as does any unlisted type. A null definition throws
            // at GetType.
            Type type = definition.GetType();
            if (type == typeof (MeasureCollection)) return MeasureType.MeasureCollection;
            if (type == typeof (EcologicalMeasureDefinition)) return MeasureType.EcologicalMeasure;
            if (type == typeof (PointSourceMeasureDefinition)) return MeasureType.PointSourceMeasure;
            if (type == typeof (DiffuseSourceMeasureDefinition)) return MeasureType.DiffuseSourceMeasure;
            if (type == typeof (EmissionsOnPlotMeasureDefinition)) return MeasureType.EmissionsOnPlotMeasure;
            return MeasureType.MeasureCollection;
        }
    }
}
