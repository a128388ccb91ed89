/*
 * Exposes the Year of an EcologicalFunctionBindingListRow as an editable int column to
 * System.ComponentModel data binding. Binding code passes a row as the component to GetValue and
 * SetValue, and both cast it to EcologicalFunctionBindingListRow, so any other component type
 * throws InvalidCastException.
 */
using System;
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Binding
{
    public class EcologicalFunctionBindingListYearPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The property name comes from a resource string, and no attributes are supplied.
        /// </summary>
        public EcologicalFunctionBindingListYearPropertyDescriptor() : base(Resources.EcologicalFunctionBindingListYearPropertyDescriptor_Year, null)
        { }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override object GetValue(object component)
        {
            var row = (EcologicalFunctionBindingListRow)component;
            return row.Year;
        }

        public override void ResetValue(object component)
        { }

        public override void SetValue(object component, object value)
        {
            var row = (EcologicalFunctionBindingListRow)component;
            // Convert.ToInt32 accepts strings or other numerics from edit controls: "2015" becomes
            // 2015, and null becomes 0. A non-numeric string throws FormatException.
            row.Year = Convert.ToInt32(value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get
            {
                return typeof(EcologicalFunctionBindingListRow);
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return typeof(int);
            }
        }

        public override String DisplayName
        {
            get
            {
                // The display name uses a separate resource from the property name given to the
                // base constructor.
                return Resources.EcologicalFunctionBindingListYearPropertyDescriptor_DisplayName;
            }
        }
    }
}
