/*
 * Exposes one column of a FunctionBindingListRow to data binding. The column index, type and
 * read-only flag are fixed at construction, and GetValue and SetValue read and write the row's
 * indexer at that index.
 */
using System;
using System.ComponentModel;

namespace ObraZo.Functions.Binding
{
    /// <summary>
    /// A column of a FunctionBindingList: an argument or component of the function.
    /// </summary>
    public class FunctionBindingListPropertyDescriptor : PropertyDescriptor
    {
        private readonly int columnIndex;
        private readonly Type propertyType;
        private readonly bool isReadOnly;

        /// <summary>
        /// No attributes are passed to the base descriptor.
        /// </summary>
        public FunctionBindingListPropertyDescriptor(string name, int columnIndex, Type propertyType, bool isReadOnly) : base(name, null)
        {
            this.columnIndex = columnIndex;
            this.propertyType = propertyType;
            this.isReadOnly = isReadOnly;
        }

        public int ColumnIndex
        {
            get { return columnIndex; }
        }

        public override Type ComponentType
        {
            get { return typeof(FunctionBindingListRow); }
        }

        public override bool IsReadOnly
        {
            get { return isReadOnly; }
        }

        public override Type PropertyType
        {
            get { return propertyType; }
        }

        public override object GetValue(object component)
        {
            // Any component that is not a FunctionBindingListRow makes the cast throw.
            return ((FunctionBindingListRow) component)[columnIndex];
        }

        public override void SetValue(object component, object value)
        {
            ((FunctionBindingListRow) component)[columnIndex] = value;
        }

        public override bool CanResetValue(object component)
        {
            // Values can't be reset and are never marked for serialization, so ResetValue does
            // nothing.
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
