/*
 * A function of two arguments, year and ecological variable, with a single float component. Years
 * and EcologicalVariables expose the argument value lists, and the indexer replaces a missing
 * value with a settable error value.
 */
using System.Collections.Generic;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees
{
    public class EcologicalFunction : Function
    {
        public EcologicalFunction()
        {
            Name = "Ecological data";
            // The argument order fixes the indexer order as this[year, variable].
            Arguments.Add(new Variable<int>());
            Arguments.Add(new Variable<IEcologicalVariable>());
            Components.Add(new Variable<float>());
            // Returned by the getter in place of null, so it has to stay distinguishable from real
            // data values.
            ErrorReturnValueOnInvalidArgumentValues = -998f;
        }

        public float ErrorReturnValueOnInvalidArgumentValues { get; set; }

        public IEnumerable<int> Years
        {
            get { return ((Variable<int>)Arguments[0]).Values; }
        }

        public IMultiDimensionalArray<IEcologicalVariable> EcologicalVariables
        {
            get { return ((Variable<IEcologicalVariable>)Arguments[1]).Values; }
        }

        public void Add(int year, IEcologicalVariable ecologicalVariable, float value)
        {
            this[year, ecologicalVariable] = value;
        }
        #region Implementation of IFunction

        /// <summary>
        /// Reads never yield null: a null from the base becomes
        /// ErrorReturnValueOnInvalidArgumentValues. Writes pass straight through to the base.
        /// </summary>
        public override object this[params object[] argumentValues]
        {
            get 
            {     
                object value = base[argumentValues];
                if (value == null)
                {
                    value = ErrorReturnValueOnInvalidArgumentValues;
                }

                return value;
            
            }
            set { base[argumentValues] = value; }
        }

        #endregion
    }
}
