/*
 * Property-grid view of a diffuse source, inheriting the emission type and emissions display from
 * the shared source view.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Emissions
{
    [DisplayName("Diffuse source")]
    public class DiffuseSourceProperties : ISourceProperties<DiffuseSource>
    {
        public override string ToString()
        {
            // Empty label when no emission type is set.
            return data.SourceEmissionType != null ? data.SourceEmissionType.UniqueDescription : "";
        }
    }
}
