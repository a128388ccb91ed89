/*
 * Pairs a variable name with its values, each tagged by year and node.
 */
using System.Collections.Generic;

namespace DalreNix.Plugins.WFDExplorer.Importers.DataObjects
{
	public class ImportedEcologicalVariable
	{
		public string VariableName { get; set; }
		private List<ImportedEcologicalVariableValue> nodeValues = new List<ImportedEcologicalVariableValue>();
		public List<ImportedEcologicalVariableValue> VariableValues
		{
			// Starts as an empty list; the setter stores the given list itself, not a copy.
			get { return nodeValues; }
			set { nodeValues = value; }
		}
	}
}
