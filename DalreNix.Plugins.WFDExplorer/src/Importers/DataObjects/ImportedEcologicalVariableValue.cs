/*
 * One value of a variable, for a single year and node.
 */
namespace DalreNix.Plugins.WFDExplorer.Importers.DataObjects
{
	public class ImportedEcologicalVariableValue
	{
		public int Year { get; set; }
		public string NodeId { get; set; }
		public float Value { get; set; }
	}
}
