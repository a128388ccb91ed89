/*
 * One numbered class of a variable at a node, bounded by lower and upper limits.
 */
namespace DalreNix.Plugins.WFDExplorer.Importers.DataObjects
{
	public class ImportedMetric
	{
		public string NodeId { get; set; }  
		public string Variable { get; set; }    
		public int ClassNumber { get; set; } 
		public float LowerLimit { get; set; } 
		public float UpperLimit { get; set; }
	}
}
