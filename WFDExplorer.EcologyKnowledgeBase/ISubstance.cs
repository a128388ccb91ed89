namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// A substance the water quality model calculates, with its decay settings.
    /// </summary>
    public interface ISubstance : IWFDVariable
    {
        /// <summary>
        /// Index of the substance in the calculation engine
        /// </summary>
        int CalculationId { get; set; }

        string WasteLoadUnit { get; set; }

        bool UseDecay { get; set; }

        float Decay { get; set; }

        float TemperatureCoefficient { get; set; }

        float ReferenceConcentration { get; set; }
    }
}
