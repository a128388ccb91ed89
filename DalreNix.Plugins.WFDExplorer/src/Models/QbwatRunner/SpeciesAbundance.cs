namespace DalreNix.Plugins.WFDExplorer.Models.QbwatRunner
{
	using global::WFDExplorer.EcologyKnowledgeBase;

	/// <summary>
	/// Species abundance class, implements ISpeciesAbundance
	/// 
	/// <example> SpeciesAbundance class explicitly used in qbwat input
	/// 
	/// var sample = new QbwatSample();
	/// sample.SpeciesAbundances.Add(new SpeciesAbundance());
	/// qbwatInput.Samples.Add(sample);
	/// </example>
	/// </summary>
	public class SpeciesAbundance : ISpeciesAbundance
	{
		#region ISpeciesAbundance Members

		public string MainName { get; set; }

		/// <summary>
		/// Species name
		/// </summary>
		public string SpeciesName { get; set; }

		/// <summary>
		/// Ext
		/// </summary>
		public string Ext { get; set; }

		public string Unt { get; set; }

		/// <summary>
		/// Abundance
		/// </summary>
		public float Abundance { get; set; }

		/// <summary>
		/// default constructor
		/// </summary>
		public SpeciesAbundance()
		{
			// Text fields start as empty strings rather than null.
			MainName = "";
			SpeciesName = "";
			Ext = "";
			Unt = "";
			// NaN marks an abundance that was never set, so it stays apart from a real zero; test
			// with float.IsNaN, since NaN never equals itself.
			Abundance = float.NaN;
		}

		#endregion
	}
}
