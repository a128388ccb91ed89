/*
 * Read-only column descriptors for the ecological table. The abstract base binds every descriptor
 * to the row class, reports read-only, and ignores reset and set. Four subclasses read the row's
 * Id, Name, WaterType and Year. The last one reads the row's value for one ecological variable as
 * a float column, and the binding list creates one of these per supported variable.
 */
using System;
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.DecisionTrees;
using DalreNix.Plugins.WFDExplorer.Properties;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.NetworkTreeViewItemView.WrapperObjects
{
    internal abstract class EcologicalVariableWrappersBindingListPropertyDescriptor : PropertyDescriptor
    {
        protected EcologicalVariableWrappersBindingListPropertyDescriptor(string name, Attribute[] attrs)
            : base(name, attrs)
        {
        }

        /// <summary>
        /// Reset is refused and SetValue below ignores its value, which matches IsReadOnly
        /// returning true, so an edit in the grid changes nothing.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
        }

        /// <summary>
        /// False tells serializers and designers that no value of these columns needs saving.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        #region Inherited functions

        public override Type ComponentType
        {
            get { return typeof(EcologicalVariablesWrapperBindingListRow); }
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        #endregion
    }

    internal class IdPropertyDescriptor : EcologicalVariableWrappersBindingListPropertyDescriptor
    {
        /// <summary>
        /// The name and the display name come from separate resource strings, so the key a column
        /// is known by can differ from its caption.
        /// </summary>
        public IdPropertyDescriptor() : base(Resources.IdPropertyDescriptor_Id, null)
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException if the component is not an ecological row.
        /// </summary>
        public override object GetValue(object component)
        {
            return ((EcologicalVariablesWrapperBindingListRow)component).Id;
        }

        #region Inherited

        public override Type PropertyType
        {
            get { return typeof(string); }
        }

        public override string DisplayName
        {
            get { return Resources.IdPropertyDescriptor_DisplayName; }
        }

        #endregion
    }

    internal class NamePropertyDescriptor : EcologicalVariableWrappersBindingListPropertyDescriptor
    {
        public NamePropertyDescriptor() : base(Resources.NamePropertyDescriptor_Name, null)
        {
        }

        public override object GetValue(object component)
        {
            return ((EcologicalVariablesWrapperBindingListRow) component).Name;
        }

        #region Inherited

        public override Type PropertyType
        {
            get { return typeof(string); }
        }

        public override string DisplayName
        {
            get { return Resources.NamePropertyDescriptor_DisplayName; }
        }

        #endregion
    }

    internal class WaterTypePropertyDescriptor : EcologicalVariableWrappersBindingListPropertyDescriptor
    {
        public WaterTypePropertyDescriptor() : base(Resources.WaterTypePropertyDescriptor_WaterType, null)
        {
        }

        public override object GetValue(object component)
        {
            return ((EcologicalVariablesWrapperBindingListRow) component).WaterType;
        }

        #region Inherited

        /// <summary>
        /// Id, name and water type are string columns; Year below is the only int column.
        /// </summary>
        public override Type PropertyType
        {
            get { return typeof(string); }
        }

        public override string DisplayName
        {
            get { return Resources.WaterTypePropertyDescriptor_DisplayName; }
        }

        #endregion
    }

    internal class YearPropertyDescriptor : EcologicalVariableWrappersBindingListPropertyDescriptor
    {
        public YearPropertyDescriptor() : base(Resources.YearPropertyDescriptor_Year, null)
        {
        }

        public override object GetValue(object component)
        {
            return ((EcologicalVariablesWrapperBindingListRow)component).Year;
        }

        #region Inherited

        public override Type PropertyType
        {
            get { return typeof(int); }
        }

        public override string DisplayName
        {
            get { return Resources.YearPropertyDescriptor_DisplayName; }
        }

        #endregion
    }
    
    /// <summary>
    /// Gets no DisplayName override, so its caption is the name passed in, which the binding list
    /// builds from the variable's ToString.
    /// </summary>
    internal class EcologicalVariablePropertyDescriptor : EcologicalVariableWrappersBindingListPropertyDescriptor
    {
        /// <summary>
        /// The variable this column reads, passed as the key to the row's GetColumnValue.
        /// </summary>
        private readonly IEcologicalVariable ecologicalVariable;

        public EcologicalVariablePropertyDescriptor(IEcologicalVariable ecologicalVariable, string displayName) 
            : base(displayName, null)
        {
            this.ecologicalVariable = ecologicalVariable;
        }

        #region Inherited functions

        public override object GetValue(object component)
        {
            // The row returns float.NaN for units whose calculation method is not the regional
            // knowledge rules.
            return ((EcologicalVariablesWrapperBindingListRow) component).GetColumnValue(ecologicalVariable);
        }

        public override Type PropertyType
        {
            get { return typeof (float); }
        }

        #endregion
    }
}
