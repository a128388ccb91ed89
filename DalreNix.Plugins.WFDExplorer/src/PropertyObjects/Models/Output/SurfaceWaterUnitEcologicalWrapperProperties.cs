/*
 * Read-only property-grid view of a map-wrapped surface water unit, showing its id, its computed
 * value, the name of its WFD type and its geometry as text. None of the properties can be edited.
 */
using System.ComponentModel;
using ObraZo.Functions;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Input;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Models.Output
{
    /// <summary>
    /// Properties class for <see cref="SurfaceWaterUnitEcologicalWrapper"/>
    /// </summary>
    [DisplayName("Surface water unit")]
    public class SurfaceWaterUnitEcologicalWrapperProperties : ObjectProperties<SurfaceWaterUnitEcologicalWrapper>
    {
        [Category("General")]
        [Description("Id")]
        [PropertyOrderAttribute(1)]
        [DisplayName("Id")]
        public long Id
        {
            get { return data.Id; }
        }

        [PropertyOrderAttribute(2)]
        [DisplayName("Value")]
        [Description("Value")]
        [Category("General")]
        public float Value
        {
            // Recomputed on every read, so it can show the wrapper's negative sentinel values when
            // a result is invalid or data is missing.
            get { return data.Value; }
        }

        [Category("General")]
        [Description("WFD type")]
        [DisplayName("WFD type")]
        [PropertyOrderAttribute(3)]
        public string WaterType
        {
            get { return data.WaterType.Name; }

        }

        [Category("General")]
        [Description("Geometry")]
        [DisplayName("Geometry")]
        [PropertyOrderAttribute(4)]
        public string Geometry
        {
            // The geometry is shown as well-known text.
            get { return data.Geometry.AsText(); }
        }

        public override string ToString()
        {
            // The caption is left blank.
            return string.Empty;
        }
    }
}
