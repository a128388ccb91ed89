/*
 * Source measure definition over point sources that turns improvements-only on by default and
 * summarises its selected sources by name.
 */
using System.Linq;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures
{
    /// <summary>
    /// Defines a measure with point sources
    /// </summary>
    public class PointSourceMeasureDefinition : SourceMeasureDefinition<Emissions.PointSource>
    {
        public PointSourceMeasureDefinition()
        {
            ApplyImprovementsOnly = true;
        }

        public override string ObjectsInfo
        {
            // Names A and B give "A, B"; an empty selection gives an empty string.
            get { return SelectedObjects.Aggregate("", (current, source) => current + source.Name + ", ").TrimEnd(' ', ','); }
        }
    }
}
