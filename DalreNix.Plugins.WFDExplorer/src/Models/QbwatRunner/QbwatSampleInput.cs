/*
 * Holds a Qbwat type and a sample list; the list starts empty for callers to fill.
 */
namespace DalreNix.Plugins.WFDExplorer.Models.QbwatRunner
{
	using System.Collections.Generic;
	using global::WFDExplorer.EcologyKnowledgeBase;

	public class QbwatSampleInput : IQbwatSampleInput
	{
		public QbwatSampleInput()
		{
			Samples = new List<ISampleInput>();
		}

		#region IQbwatSampleInput Members

		public QbwatType QbwatType { get; set; }

		/// <summary>
		/// The private setter keeps the constructor's list, so callers add samples rather than
		/// replace it.
		/// </summary>
		public IList<ISampleInput> Samples { get; private set; }

		#endregion
	}
}
