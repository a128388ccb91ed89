using System.Collections.Generic;

namespace WFDExplorer.EcologyKnowledgeBase
{
    /// <summary>
    /// Scores metrics of a water type from its control variables.
    /// </summary>
    public interface IKnowledgeBaseModel
    {
        /// <summary>
        /// The water (flow) substance
        /// </summary>
        ISubstance WaterSubstance { get; }

        IEnumerable<IEcologicalVariable> SupportedControlVariables { get; }

        IEnumerable<IEcologicalVariable> SupportedMetrics { get; }

        IEnumerable<IWaterType> SupportedWaterTypes { get; }

        /// <summary>
        /// The metric that holds the total score
        /// </summary>
        IEcologicalVariable TotalMetric { get; }

        /// <summary>
        /// Scores every metric for the water type from the given control variable values
        /// </summary>
        IDictionary<IEcologicalVariable, IEcoResult> CalculateMetrics(IWaterType waterType, IDictionary<IEcologicalVariable, float> controlVariables);

        IEnumerable<IEcologicalVariable> GetControlVariablesForWaterType(IWaterType waterType);

        bool IsControlVariableValid(string controlVariableName, float value);
    }
}
