/*
 * Links a sub-area to a node, with a fraction for that link.
 */
namespace DalreNix.Plugins.WFDExplorer.Importers.DataObjects
{
	public class ImportedSubAreaNodeRelation
	{
		public string SubAreaId { get; set; }
		public string NodeId { get; set; }
		public float Fraction { get; set; }
	}
}
