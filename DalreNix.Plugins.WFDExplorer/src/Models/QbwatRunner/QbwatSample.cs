namespace DalreNix.Plugins.WFDExplorer.Models.QbwatRunner
{
	using System.Collections.Generic;
	using global::WFDExplorer.EcologyKnowledgeBase;

	/// <summary>
	/// Qbwat sample class, implements ISampleInput
	/// 
	/// <example> sample class explicitly used in qbwat input
	/// var sample = new QbwatSample();
	/// sample.SpeciesAbundances.Add(new SpeciesAbundance());
	/// qbwatInput.Samples.Add(sample);
	/// </example>
	/// </summary>
	public class QbwatSample : ISampleInput
	{
		#region ISampleInput Members

		/// <summary>
		/// Default constructor
		/// </summary>
		public QbwatSample()
		{
			// Both lists start empty rather than null, so callers can add to them at once; the
			// setters still allow replacing them, including with null.
			SpeciesAbundances = new List<ISpeciesAbundance>();
			// Uses the same element type as the species list; the two lists are kept apart only by
			// which property holds them.
			ValuesAbundances = new List<ISpeciesAbundance>();
		}

		/// <summary>
		/// Sample name
		/// </summary>
		public string SampleName { get; set; }

		/// <summary>
		/// Measure point name
		/// </summary>
		public string MeasurePointName { get; set; }

		/// <summary>
		/// Type, AType and Zone are set only by callers; they stay null unless assigned.
		/// </summary>
		public string Type { get; set; }

		public string AType { get; set; }

		public string Zone { get; set; }

		/// <summary>
		/// Species list
		/// </summary>
		public IList<ISpeciesAbundance> SpeciesAbundances { get; set; }

		/// <summary>
		/// Values list
		/// </summary>
		public IList<ISpeciesAbundance> ValuesAbundances { get; set; }
		#endregion
	}
}
