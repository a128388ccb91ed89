/*
 * Gives a diffuse source a unique name built only from its emission type, with no area in it, so
 * two diffuse sources of the same type get the same name.
 */
using ObraZo.Utils.Aop;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures;
using SharpMap.Api;
using SharpMap.CoordinateSystems;
using SharpMap.Data;
using SharpMap.Data.Providers;
using SharpMap.Rendering.Thematics;
using log4net;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Emissions
{
    /// <summary>
    /// A diffuse source, for example a landuse parcel
    /// </summary>
    [Entity]
    public class DiffuseSource : Source
    {
        public override string UniqueName
        {
            get
            {
                // Type name after a prefix: a type named "Manure" gives "ds_Manure", and with no
                // type set the result is just "ds_".
                return "ds_" + (SourceEmissionType != null ? SourceEmissionType.Name : "");
            }
        }
    }
}
