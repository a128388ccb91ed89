using System;
using ObraZo.Utils.Editing;

namespace ObraZo.Utils.Aop
{
    /// <summary>
    /// A property set or method of an editable object that is one edit: unless an edit is under
    /// way already, it runs between BeginEdit (an edit action named after the member) and
    /// EndEdit, so listeners see IsEditing go on and off around it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public class EditActionAttribute : Attribute
    {
        /// <summary>
        /// Woven before the member's body; returns whether an edit was begun here.
        /// </summary>
        public static bool BeginEditAction(object instance, string memberName)
        {
            var editableObject = instance as IEditableObject;
            if (editableObject == null || editableObject.IsEditing)
            {
                return false;
            }

            editableObject.BeginEdit(new DefaultEditAction(memberName));
            return true;
        }

        /// <summary>
        /// Woven after the member's body (also when it throws): ends the edit begun by
        /// BeginEditAction.
        /// </summary>
        public static void EndEditAction(object instance, bool editBegun)
        {
            if (editBegun)
            {
                ((IEditableObject) instance).EndEdit();
            }
        }
    }
}
