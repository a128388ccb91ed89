/*
 * A temperature value for one year and period; holds data only.
 */
namespace DalreNix.Plugins.WFDExplorer.Importers.DataObjects
{
	public class ImportedTemperature
	{
		public float Value { get; set; }
		public int Year { get; set; }
		public int Period { get; set; }
	}
}
