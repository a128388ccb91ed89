/*
 * Plain result record holding a score, a whole-number count and a deviation.
 */
namespace WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects
{
    public class EcoResult : IEcoResult
    {
        public float Score { get; set; }
        public int Number { get; set; }
        public float Dev { get; set; }
    }
}
