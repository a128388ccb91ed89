/*
 * Names and describes a source emission type; visible within this assembly only.
 */
namespace DalreNix.Plugins.WFDExplorer.Importers.DataObjects
{
	internal class ImportedSourceEmissionType
	{
		public string Name { get; set; }

		public string Description { get; set; }
	}
}
