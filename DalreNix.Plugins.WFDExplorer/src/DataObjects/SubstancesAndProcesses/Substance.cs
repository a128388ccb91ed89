using System;
using ObraZo.Utils.Aop;
using WFDExplorer.EcologyKnowledgeBase;
using WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses
{
    /// <summary>
    /// Substance which can occur in the ecology knowledge base. 
    /// A substance can be a nutrient such as NH4, PO4, TotalN, TotalP, Oxy,
    /// but also a Chlorophyll or 
    /// Total Suspended Solids (and perhaps even more) which all can occur in a water body.
    /// </summary>
    [Entity]
    public class Substance : WFDVariable, ISubstance,IEquatable<IWFDVariable>, IComparable, IComparable<IWFDVariable>, IComparable<Substance>
    {
        /// <summary>
        /// Name of the substance used as reference in the form IDIVAR_NR
        /// </summary>
        public override string Name { get; set; }

        ///<summary>
        ///Index of the substance as it occurs in the calculation engine,
        ///used to retrieve the result after a calculation.
        ///</summary>
        [NoNotifyPropertyChange]
        public int CalculationId { get; set; }

        /// <summary>
        /// Substance unit
        /// </summary>
        public string WasteLoadUnit { get; set; }

        /// <summary>
        /// When true, use the specified decay percentage in decay
        /// </summary>
        public bool UseDecay { get; set; }

        /// <summary>
        /// Decay (%)
        /// </summary>
        public float Decay { get; set; }

        /// <summary>
        /// the influence of the temperature on the decay rates
        /// </summary>
        public float TemperatureCoefficient { get; set; }

        /// <summary>
        /// Reference concentration of the process given in the same units as the process.
        /// </summary>
        public float ReferenceConcentration { get; set; }
        #region Equatable

        /// <summary>
        /// Checks whether the value is too far away from the reference concentration.
        /// </summary>
        /// <param name="value">Value to check</param>
        /// <returns>True if value is valid, else false</returns>
        public override bool IsValid(float value)
        {
            // Valid range runs from half to five times the reference concentration, bounds
            // included; with reference 2.0, values 1.0 through 10.0 pass. A zero reference accepts
            // only 0, and a negative reference makes every value fail because the lower bound
            // exceeds the upper.
            return ((value >= 0.5 * ReferenceConcentration) && (value <= 5 * ReferenceConcentration));
        }

        /// <summary>
        /// Equality is delegated to the IWFDVariable comparison in the base class; any object that
        /// is not an IWFDVariable reaches it as null.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj as IWFDVariable);
        }

        /// <summary>
        /// Kept on the base hash so that it agrees with the base equality used by Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
        #region Comparing
        /// <summary>
        /// Orders by Name using the current culture's string comparison. A null name on either
        /// side, or a null other, gives -1, so such substances always sort before their counterpart
        /// and the order is not symmetric.
        /// </summary>
        public int CompareTo(Substance other)
        {
            if (Name != null && ((WFDVariable)other) != null && other.Name != null)
            {
                return Name.CompareTo(other.Name);
            }
            return -1;
        }
        #endregion
    }
}
