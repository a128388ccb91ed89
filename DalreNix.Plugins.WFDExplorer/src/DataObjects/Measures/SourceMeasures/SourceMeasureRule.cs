using ObraZo.Utils.Aop;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures.SourceMeasures
{
    /// <summary>
    /// Rule that should be applied to a given measure object
    /// </summary>
    [Entity]
    public class SourceMeasureRule : MeasureRule
    {
        public ISubstance Substance { get; set; }

        public override float ApplyRule(float value)
        {
            // Same percentage rule as the definition's reduction: Value 40 turns 50 into 30.
            return (1 - Value/100)*value;
        }

    }
}
