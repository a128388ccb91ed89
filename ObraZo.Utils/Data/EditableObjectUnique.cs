using System;
using System.ComponentModel;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Editing;

namespace ObraZo.Utils.Data
{
    /// <summary>
    /// Base class of the entities that are changed in edits (IEditableObject). It is an entity:
    /// the derived classes are woven like any [Entity] class and use the aspect held here. The
    /// aspect code is written out here, the way the weaver adds it to an entity class.
    /// </summary>
    [Entity]
    [Serializable]
    public abstract class EditableObjectUnique<T> : Unique<T>, ObraZo.Utils.Editing.IEditableObject, INotifyPropertyChange, INotifyCollectionChange
    {
        private bool isEditing;
        private IEditAction currentEditAction;
        private int editLevel;

        /// <summary>
        /// Raised as a property change at the start and at the end of an edit; during the change
        /// at the end CurrentEditAction still holds the edit that ends.
        /// </summary>
        public virtual bool IsEditing
        {
            get { return isEditing; }
            protected set
            {
                __GetAspect().FirePropertyChanging("IsEditing");
                isEditing = value;
                __GetAspect().FirePropertyChanged("IsEditing", value);
            }
        }

        public virtual IEditAction CurrentEditAction
        {
            get { return currentEditAction; }
        }

        public virtual void BeginEdit(IEditAction action)
        {
            editLevel++;
            if (editLevel > 1)
            {
                return;
            }
            currentEditAction = action;
            IsEditing = true;
        }

        public virtual void EndEdit()
        {
            if (editLevel == 0)
            {
                return;
            }
            editLevel--;
            if (editLevel > 0)
            {
                return;
            }
            IsEditing = false;
            currentEditAction = null;
        }

        #region aop

        [NonSerialized]
        private EntityAttribute __aspect;

        /// <summary>
        /// The entity aspect of this object, made on first use (also for a clone or a
        /// deserialized object, whose copied reference belongs to another object).
        /// </summary>
        protected EntityAttribute __GetAspect()
        {
            if (__aspect == null || !ReferenceEquals(__aspect.Instance, this))
            {
                __aspect = EntityAttribute.CreateAspect(this);
            }
            return __aspect;
        }

        public virtual event PropertyChangingEventHandler PropertyChanging { add { __GetAspect().PropertyChanging += value; } remove { __GetAspect().PropertyChanging -= value; } }
        public virtual event PropertyChangedEventHandler PropertyChanged { add { __GetAspect().PropertyChanged += value; } remove { __GetAspect().PropertyChanged -= value; } }
        public virtual event NotifyCollectionChangingEventHandler CollectionChanging { add { __GetAspect().CollectionChanging += value; } remove { __GetAspect().CollectionChanging -= value; } }
        public virtual event NotifyCollectionChangedEventHandler CollectionChanged { add { __GetAspect().CollectionChanged += value; } remove { __GetAspect().CollectionChanged -= value; } }
        bool INotifyPropertyChange.HasParent { get { return ((INotifyPropertyChange) __GetAspect()).HasParent; } set { ((INotifyPropertyChange) __GetAspect()).HasParent = value; } }
        bool INotifyCollectionChange.SkipChildItemEventBubbling { get { return ((INotifyCollectionChange) __GetAspect()).SkipChildItemEventBubbling; } set { ((INotifyCollectionChange) __GetAspect()).SkipChildItemEventBubbling = value; } }

        #endregion
    }
}
