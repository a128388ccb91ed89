/*
 * Abstract base for measure definitions that pair a set of selected objects with a list of rules.
 * Both are exposed as typed evented lists and, through explicit interface members, as non-generic
 * IList. Clone makes a memberwise copy and then gives the copy its own lists. Selected objects go
 * into the new list as the same items, while each rule is cloned on its own.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using ObraZo.Utils.Reflection;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures
{
    [Entity]
    public abstract class RuleMeasureDefinition<TObject, TRule> : Unique<long>, IRuleMeasureDefinition<TObject, TRule>
        where TRule : MeasureRule
    {
        public abstract string VariableInfo { get; }

        public abstract string ObjectsInfo { get; }

        protected RuleMeasureDefinition()
        {
            SelectedObjects = new EventedList<TObject>();
            Rules = new EventedList<TRule>();
        }

        public string Name { get; set; }

        public string LongName { get; set; }

        public IEventedList<TObject> SelectedObjects { get; private set; }

        IList IRuleMeasureDefinition.SelectedObjects
        {
            get { return (IList)SelectedObjects; }
        }

        public IEventedList<TRule> Rules { get; private set; }

        IList IRuleMeasureDefinition.Rules
        {
            get { return (IList)Rules; }
        }

        public object Clone()
        {
            var result = TypeUtils.MemberwiseClone(this);
            // Without fresh lists, the memberwise copy would share list instances with the
            // original, so changes to either would appear in both.
            result.SelectedObjects = new EventedList<TObject>(SelectedObjects);
            result.Rules = new EventedList<TRule>(Rules.Select(r => r.Clone()).Cast<TRule>());
            return result;
        }
    }
}
