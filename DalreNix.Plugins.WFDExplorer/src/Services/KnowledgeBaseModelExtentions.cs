using System.Collections.Generic;
using System.Linq;
using WFDExplorer.EcologyKnowledgeBase;
namespace DalreNix.Plugins.WFDExplorer.Services
{
    /// <summary>
    /// Extensions to <see cref="IKnowledgeBaseModel"/>
    /// </summary>
    public static class KnowledgeBaseModelExtentions
    {
        /// <summary>
        /// Gets all supported substances from the knowledge base model
        /// </summary>
        /// <param name="knowledgeBaseModel"></param>
        /// <param name="withWaterSubstance"></param>
        /// <returns></returns>
        public static IEnumerable<ISubstance> GetAllSubstances(this IKnowledgeBaseModel knowledgeBaseModel, bool withWaterSubstance = true)
        {
            // A null model yields an empty sequence rather than an exception.
            if (knowledgeBaseModel == null)
            {
                return Enumerable.Empty<ISubstance>();
            }

            var supportedSubstances = new List<ISubstance>();
            if (withWaterSubstance)
            {
                // The water substance, when requested, always comes first, followed by the control
                // variables that are substances.
                supportedSubstances.Add(knowledgeBaseModel.WaterSubstance);
            }

            supportedSubstances.AddRange(knowledgeBaseModel.SupportedControlVariables.OfType<ISubstance>());

            return supportedSubstances;
        }
    }
}
