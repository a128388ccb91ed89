/*
 * Variable whose valid range comes from its legend items. MinValue and MaxValue are recomputed
 * from EcoLegend on each read, and IsValid checks a value against them. When Format is not "f",
 * the value must also be whole. The constructor starts the legend empty, so items must be added
 * before any range query is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WFDExplorer.EcologyKnowledgeBase;
using ObraZo.Utils.Data;
using ObraZo.Utils.Aop.NotifyPropertyChange;

namespace WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects
{
   
    public class EcologicalVariable : WFDVariable, IEcologicalVariable
    {
        #region Fields
        private string group;
        private string groupName;
        private string attributeName;
        private bool isMetric;
        private IList<IEcoLegendItem> ecoLegend;
        #endregion

        public EcologicalVariable() : base()
        {
            EcoLegend = new List<IEcoLegendItem>();
        }

        #region Properties

        public string Group
        {
            get { return group; }
            set { group = value; }
        }

        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        public string AttributeName
        {
            get { return attributeName; }
            set { attributeName = value; }
        }

        public bool IsMetric
        {
            get { return isMetric; }
            set { isMetric = value; }
        }

        /// <summary>
        /// A NaN bound on an item counts as unbounded. For items [NaN..2] and [2..5], MinValue is
        /// float.MinValue. Enumerable.Min throws InvalidOperationException while the legend is
        /// empty.
        /// </summary>
        public float MinValue
        {
            get { return EcoLegend.Min(eli => float.IsNaN(eli.Min) ? float.MinValue : eli.Min); }
        }

        /// <summary>
        /// Mirrors MinValue: a NaN upper bound becomes float.MaxValue, and an empty legend throws.
        /// </summary>
        public float MaxValue
        {
            get { return EcoLegend.Max(eli => float.IsNaN(eli.Max) ? float.MaxValue : eli.Max); }
        }

        public IList<IEcoLegendItem> EcoLegend
        {
            get { return ecoLegend; }
            private set { ecoLegend = value; }
        }

        
        /// <summary>
        /// A NaN value fails every comparison, so it is rejected. In non-"f" formats, 3.0 passes,
        /// while 3.5 fails because its IEEE remainder by 1 is -0.5.
        /// </summary>
        public override bool IsValid(float value)
        {
            if (Format == "f")
            {
                return
                    value >= MinValue && value <= MaxValue;
            }
            else
            {
                return
                    value >= MinValue && value <= MaxValue && Math.IEEERemainder(value, 1) == 0;
            }
        }

        #endregion

        #region Methods

        public override bool Equals(object obj)
        {
            return base.Equals(obj as IWFDVariable);
        }

        #endregion
        

    }
}
