/*
 * Holds one imported ecotope record; every field, the value included, stays text, so nothing here
 * checks or parses numbers.
 */
namespace DalreNix.Plugins.WFDExplorer.Importers.DataObjects
{
	public class ImportedEcotopeData
	{
		public string SwuId { get; set; }

		public string EcotopeId { get; set; }

		public string Metric { get; set; }

		public string SubMetric { get; set; }

		public string Type { get; set; }

		public string Species { get; set; }

		public string Value { get; set; }

		public string Code { get; set; }

		public string CodeValue { get; set; }
	}
}
