/*
 * A feature coverage that maps each network feature to one double value, and that records which
 * WFD variable those values represent. Both constructors end in the named one, which sets the
 * default theme. That constructor also adds exactly one feature argument and one double component.
 * Assigning WFDVariable copies the variable's name and unit onto that component. Child enumeration
 * adds the coverage's features after the base class's children.
 */
using System.Collections.Generic;
using ObraZo.Functions.Generic;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Workflow;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.WFDExplorer.Properties;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Coverages;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;
using ObraZo.Units;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Models.Output
{
    [Entity(FireOnCollectionChange = false)]
    public class WFDNetworkCoverage : FeatureCoverage, IWFDNetworkCoverage
    {
        public WFDNetworkCoverage()
            : this("WFD network feature coverage")
        {
        }
        
        /// <summary>
        /// The double component added here becomes Components[0], which ResultVariable reads by
        /// index and casts. Inserting another component ahead of it would make that cast fail or
        /// return the wrong variable.
        /// </summary>
        public WFDNetworkCoverage(string name) : base(name)
        {
            ThemeType = WFDNetworkCoverageThemeType.NaturalMetric;

            Arguments.Add(new Variable<IFeature> { Name = Resources.WFDNetworkCoverage_Node });
            Components.Add(new Variable<double> { Name = Resources.WFDNetworkCoverage_Value});
        }

        /// <summary>
        /// Backing field for WFDVariable. The setter also updates the result component, so assign
        /// through the property rather than to this field.
        /// </summary>
        private IWFDVariable wfdVariable;

        /// <summary>
        /// Variable for network coverage
        /// </summary>
        public IWFDVariable WFDVariable
        {
            get
            {
                return wfdVariable;
            }
            set
            {
                wfdVariable = value;
                // Assigning null stores null but returns early, so the result component keeps the
                // name and unit from the previous variable.
                if (wfdVariable == null) return;
                ResultVariable.Name = string.Format(Resources.WFDNetworkCoverage_Variable, wfdVariable.Name);
                // A new Unit object is created on each assignment, and only its symbol is taken
                // from the variable's unit string.
                ResultVariable.Unit = new Unit() { Symbol = wfdVariable.Unit };
            }
        }

        public WFDNetworkCoverageThemeType ThemeType { get; set; }

        public Variable<double> ResultVariable
        {
            get { return (Variable<double>)Components[0]; }
        }

        /// <summary>
        /// The base class's children are yielded first, followed by every entry in Features, so a
        /// walk over the children reaches the individual features too.
        /// </summary>
        public override IEnumerable<object> GetDirectChildren()
        {
            foreach (var item in base.GetDirectChildren())
            {
                yield return item;
            }

            foreach (var feature in Features)
            {
                yield return feature;
            }
        }
    }
}
