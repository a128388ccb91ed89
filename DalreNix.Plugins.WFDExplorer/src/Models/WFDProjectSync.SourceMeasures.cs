using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Collections;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    public static partial class WFDProjectSync
    {
        /// <summary>
        /// Takes the point sources out of the point source measure definitions that select them.
        /// </summary>
        private static void RemovePointSourceMeasureDefinition(WFDProject wfdProject, IEnumerable<PointSource> pointSources)
        {
            var sources = pointSources.ToList();
            foreach (var measureDefinition in wfdProject.MeasureDefinitions.OfType<PointSourceMeasureDefinition>())
            {
                measureDefinition.SelectedObjects.RemoveAllWhere(sources.Contains);
            }
        }

        /// <summary>
        /// Takes the diffuse sources out of the diffuse source measure definitions that select them.
        /// </summary>
        private static void RemoveDiffuseSourceMeasureDefinitions(WFDProject wfdProject, IEnumerable<DiffuseSource> diffuseSources)
        {
            var sources = diffuseSources.ToList();
            foreach (var measureDefinition in wfdProject.MeasureDefinitions.OfType<DiffuseSourceMeasureDefinition>())
            {
                measureDefinition.SelectedObjects.RemoveAllWhere(sources.Contains);
            }
        }
    }
}
