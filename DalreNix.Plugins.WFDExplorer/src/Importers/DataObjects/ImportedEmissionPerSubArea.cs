/*
 * One emission figure for a sub-area, emission type, subset and variable, with its removal
 * efficiency, year and period; holds data only.
 */
namespace DalreNix.Plugins.WFDExplorer.Importers.DataObjects
{
	public class ImportedEmissionPerSubArea
	{
		public string SubAreaId { get; set; }

		public string EmissionType { get; set; }

		public string SubSetId { get; set; }

		public string VariableName { get; set; }

		public float Emission { get; set; }

		public float RemovalEfficiency { get; set; }

		public int Year { get; set; }

		public int Period { get; set; }
	}
}
