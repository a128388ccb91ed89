/*
 * Holds a set of period definitions together with the type they follow, identified through the
 * long-keyed Unique base; a new set starts with the quarter periods built by
 * PeriodDefinitionFactory.
 */
using System.Collections.Generic;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.WFDExplorer.Services;
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Periods
{
	public class PeriodDefinitionSet : Unique<long>
	{
		public PeriodDefinitionSet()
		{
			PeriodDefinitionType = PeriodDefinitionType.Quarters;
			PeriodDefinitions = PeriodDefinitionFactory.PredefinedPeriods(PeriodDefinitionType.Quarters);
		}

		/// <summary>
		/// List of <see cref="PeriodDefinition"/> defining the periods.
		/// </summary>
		public IEventedList<PeriodDefinition> PeriodDefinitions { get; set; }

		/// <summary>
		/// Both properties are plain auto-properties, so setting PeriodDefinitionType does not
		/// rebuild PeriodDefinitions; a caller changing one must update the other itself.
		/// </summary>
		public PeriodDefinitionType PeriodDefinitionType { get; set; }
	}
}
