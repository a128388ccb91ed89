/*
 * Holds one EcologicalFunction for decision-tree data, and two persistence properties choose which
 * form gets stored. When the function has values, the whole function is saved and the variables
 * list reads null. When it has none, only its ecological variables are saved. On load, a non-null
 * function replaces the default one, and a variables list is written into argument 1 only while
 * that argument is still empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Functions;
using ObraZo.Functions.Filters;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;
using EVar = WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects.EcologicalVariable;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees
{
    [Entity]
    public class DecisionTreeData : Unique<long>, IEcologicalData
    {
        private EcologicalFunction _ecologicalFunction;

        public EcologicalFunction EcologicalFunction
        {
            get
            {
                return _ecologicalFunction;
            }
            private set
            {
                _ecologicalFunction = value;
            }
        }

        public DecisionTreeData()
        {
            // The function is never null, so the SaveLoad getters can call GetValues on it without
            // a check.
            EcologicalFunction = new EcologicalFunction();
        }

        protected EcologicalFunction SaveLoadEcologicalFunction
        {
            get
            {
                // Returns null when the function has no values, so an empty function is not
                // stored.
                return EcologicalFunction.GetValues().Count != 0 ? EcologicalFunction : null;
            }
            set
            {
                if (value != null)
                {
                    EcologicalFunction = value;
                }
            }
        }

        internal IList<EVar> SaveLoadEcologicalVariables
        {
            get
            {
                // This is the inverse of SaveLoadEcologicalFunction's condition, so at most one of
                // the two getters returns non-null.
                return EcologicalFunction.GetValues().Count != 0
                           ? null
                           : EcologicalFunction.EcologicalVariables.Cast<EVar>().ToList();
            }
            set
            {
                #region Update Ecological Function
                // The empty check skips the insert when argument 1 already has values, which
                // avoids adding the loaded variables twice.
                if (value != null && EcologicalFunction.Arguments[1].Values.Count == 0)
                {
                    EcologicalFunction.Arguments[1].Values.InsertAt(0, 0, value.Count, (IList)value);
                }
                #endregion
            }
        }
    }
}
