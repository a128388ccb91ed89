/*
 * Ecological variable that also carries substance settings: waste-load unit, an optional decay
 * rate with its temperature coefficient, and a reference concentration. The range and format
 * checks are inherited unchanged. Equality and hashing pass straight to the base type, so the
 * extra fields never affect whether two instances match.
 */
using System;
using WFDExplorer.EcologyKnowledgeBase;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Aop.NotifyPropertyChange;

namespace WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects
{
    public class EcologicalSubstanceVariable : EcologicalVariable, ISubstance
    {
        #region Fields
        private string wasteLoadUnit;
        private bool useDecay;
        private float decay;
        private float temperatureCoefficient;
        private float referenceConcentration;
        #endregion

        #region Properties

        [NoNotifyPropertyChange]
        public int CalculationId { get; set; }

        public string WasteLoadUnit
        {
            get { return wasteLoadUnit; }
            set { wasteLoadUnit = value; }
        }

        public bool UseDecay
        {
            get { return useDecay; }
            set { useDecay = value; }
        }

        public float Decay
        {
            get { return decay; }
            set { decay = value; }
        }

        public float TemperatureCoefficient
        {
            get { return temperatureCoefficient; }
            set { temperatureCoefficient = value; }
        }

        public float ReferenceConcentration
        {
            get { return referenceConcentration; }
            set { referenceConcentration = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The argument is cast to IWFDVariable first, so any object not of that interface reaches
        /// the base comparison as null.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj as IWFDVariable);
        }

        /// <summary>
        /// Delegates to the base so the hash agrees with the base equality used by Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
            
        }

        #endregion
    }
}
