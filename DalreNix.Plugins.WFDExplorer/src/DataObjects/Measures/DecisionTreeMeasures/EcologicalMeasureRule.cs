using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.EmissionsOnPlots;
using log4net;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures.DecisionTreeMeasures
{
    /// <summary>
    ///  Decision tree rule for measures, that applies an ecological measure result to a (child) water quality rule
    /// </summary>
    [Entity]
    public class EcologicalMeasureRule:MeasureRule
    {

        private IEcologicalVariable ecologicalVariable;
        private bool isPercentage;
        public IEcologicalVariable EcologicalVariable
        {
            get { return ecologicalVariable; }
            set { ecologicalVariable = value; }
        }

        
        //where the measure result is a percentage reduction, rather than an absolute value, the value of the child node needs to be caluclated by multiplying the emission or load by value/100
        public bool IsPercentage
        {
            get { return isPercentage; }
            set { isPercentage = value; }
        }

        public override float ApplyRule(float value)
        {
            // The group is compared exactly and case-sensitively with "Chemical"; a missing
            // variable counts as not chemical.
            var isChemical = (EcologicalVariable != null && EcologicalVariable.Group == "Chemical");
            if(IsPercentage)
            {
                //note: only applied for chemical variables
                if(isChemical)
                {
                    // Value is a reduction percentage: Value 20 on an input of 50 gives 0.8 * 50 =
                    // 40. Values above 100 give a negative result.
                    return (1 - (Value / 100f)) * value;
                }
            }
            // Non-chemical variables and non-percentage rules ignore the input and return the
            // measure value as an absolute result.
            return Value;
        }

    }
}
