/*
 * A source node whose constructor presets its tag to a resource default and whose type name is
 * read from resources.
 */
using DalreNix.Plugins.WFDExplorer.Properties;
using ObraZo.Utils.Aop;
using PostSharp.Aspects;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes
{
    public class DrainageBasin : SourceNode
    {
        public DrainageBasin()
        {
            Tag = Resources.Default_tag_for_drainage_basins;
        }
        public override string TypeName
        {
            get { return Resources.DrainageBasin_TypeName_Drainage_basin; }
        }
    }
}
