/*
 * Models a surface water unit as a source node in the network. It carries its water body, WFD
 * water type, ecology calculation method, ecological data and polygon geometry. The constructor
 * fills in defaults, so a new unit has a type, a calculation method and a data container before
 * anything else is set.
 */
using GeoAPI.Geometries;
using Mono.Addins;
using NetTopologySuite.Extensions.Networks;
using System.Xml.Serialization;
using ObraZo.Units;
using ObraZo.Utils.Data;
using ObraZo.Utils.Editing;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.Properties;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes
{
	public class SurfaceWaterUnit : SourceNode
	{
	    /// <summary>
	    /// Defaults are a resource tag, a new water type named from a resource string, the regional
	    /// knowledge rules method and an empty decision tree data object.
	    /// </summary>
	    public SurfaceWaterUnit()
	    {
	        Tag = Resources.Default_tag_for_surface_water_units;
            WFDType = new WaterType { Name =  Resources.SurfaceWaterUnit_WFDType_M1};
	        EcologyCalculationMethod = EcologyCalculationMethod.RegionalKnowledgeRules;
            EcologicalData = new DecisionTreeData();
	    }

				public WaterBody WaterBody { get; set; }

				/// <summary>
				/// Returns "" instead of null when no water body is assigned.
				/// </summary>
				public string WaterBodyName
				{
						get { return WaterBody != null ? WaterBody.Name : ""; }
				}

				public IWaterType WFDType { get; set; }

				/// <summary>
				/// Returns "" when no water type is set, like WaterBodyName.
				/// </summary>
				public string WFDTypeName
				{
						get { return WFDType != null ? WFDType.Name : ""; }
				}

				public EcologyCalculationMethod EcologyCalculationMethod { get; set; }

				public IEcologicalData EcologicalData { get; set; }

				public IGeometry PolygonGeometry { get; set; }

				/// <summary>
				/// Read from a resource string, not stored per instance.
				/// </summary>
				public override string TypeName
				{
						get { return Resources.SurfaceWaterUnit_TypeName_Surface_water_unit; }
		}
	}
}
