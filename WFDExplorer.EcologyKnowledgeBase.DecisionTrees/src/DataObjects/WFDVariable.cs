/*
 * Defines an abstract variable whose identity, equality, hashing, ordering and text form all rest
 * on its Name, while subclasses decide which float values are valid. Property-change notification
 * is handed off to a separate object. The constructor creates a per-instance credentials token and
 * asks the CPPCAspectsNotifyPropertyChange aspect to build that object, and HasParent and the
 * PropertyChanging and PropertyChanged events forward to it. The composed-implementation and
 * protected-interface accessors check a caller's credentials against the token before returning or
 * replacing the object. InitializeAspects repeats this setup, producing a fresh token and a fresh
 * object.
 */
using System;
using ObraZo.Utils.Data;
using ObraZo.Utils;
using PostSharp.Laos;
using ObraZo.Utils.Aop;

namespace WFDExplorer.EcologyKnowledgeBase.DecisionTrees.DataObjects
{
    /// <summary>
    /// Base class for a variable
    /// </summary>
    [Entity]
    [AddNotifyPropertyChangeInterface]
    public abstract class WFDVariable : Unique<long>, IWFDVariable, INotifyPropertyChange, IComposed<INotifyPropertyChange>,
        IProtectedInterface<ObraZo.Utils.Aop.NotifyPropertyChange.IFirePropertyChange>
    {
        /// <summary>
        /// Gets or sets the variable name
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets the variable display name
        /// </summary>
        /// <remarks>Used for displaying in the tree view control</remarks>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets a description of the variable
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the unit of the variable
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// Gets or sets the variable format
        /// </summary>
        /// <remarks>Used for displaying the variable value according to a specific format</remarks>
        public string Format { get; set; }

        /// <summary>
        /// Checks if a variable value is valid
        /// </summary>
        /// <param name="value">The value to check</param>
        /// <returns>True if the value is valid</returns>
        public abstract bool IsValid(float value);

        #region Equality members

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Any IWFDVariable is accepted, so a variable of another implementing class with the
            // same name compares equal.
            if (!(obj is IWFDVariable)) return false;
            return Equals((IWFDVariable) obj);
        }

        public bool Equals(IWFDVariable other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Static object.Equals makes two variables whose names are both null equal, and
            // compares non-null names with ordinal, case-sensitive string equality.
            return Equals(other.Name, Name);
        }

        /// <summary>
        /// Because right is typed object, comparing a variable with a string goes through
        /// Equals(object) and yields false, since a string is not an IWFDVariable.
        /// </summary>
        public static bool operator ==(WFDVariable left, object right)
        {
            if (ReferenceEquals(null, left) && ReferenceEquals(null, right))
            {
                return true; // null == null should be true
            }
            if (ReferenceEquals(null, left))
            {
                return false;
            }
            if (ReferenceEquals(null, right))
            {
                return false;
            }
            return left.Equals(right);
        }

        public static bool operator !=(WFDVariable left, object right)
        {
            return !(left == right);
        }

        public override int GetHashCode()
        {
            // Hashing only Name keeps equal variables on equal hashes, and a null name gives 0,
            // matching Equals treating two null names as equal. Name should therefore stay
            // unchanged while the variable is a key in a hashed collection.
            return Name == null ? 0 : Name.GetHashCode();
        }

        #endregion Equality members

        #region IComparable<IWFDVariable> Members

        public int CompareTo(object obj)
        {
            // An argument that is not an IWFDVariable becomes null before reaching the typed
            // overload.
            return CompareTo(obj as IWFDVariable);
        }

        public int CompareTo(IWFDVariable other)
        {
            // This is a culture-sensitive name comparison, so its notion of sameness can differ
            // from the ordinal check in Equals.
            return Name.CompareTo(other.Name);
        }

        #endregion

        public override string ToString()
        {
            // For example, Name "Temperature" with Unit "K" gives "Temperature [K]"; a null or
            // empty unit returns the bare Name.
            if (!String.IsNullOrEmpty(Unit))
            {
                return String.Format("{0} [{1}]", Name, Unit);
            }

            return Name;
        }

        #region PostSharp Aspect Code Simulation

        /// <summary>
        /// Runs before any subclass constructor body, so event subscriptions and HasParent work as
        /// soon as a subclass instance exists.
        /// </summary>
        protected WFDVariable()
        {
            InitializeInterfaces();
        }

        [NonSerialized]
        private InstanceCredentials _InstanceCredentials;

        protected InstanceCredentials GetInstanceCredentials()
        {
            return this._InstanceCredentials;
        }

        /// <summary>
        /// Holds every PropertyChanging and PropertyChanged subscription and the HasParent value;
        /// swapping it through SetImplementation leaves handlers on the previous object behind.
        /// </summary>
        private INotifyPropertyChange _Implementation2;

        bool ObraZo.Utils.INotifyPropertyChange.HasParent
        {
            [System.Diagnostics.DebuggerNonUserCode][ExcludeAspects]
            get
            {
                return this._Implementation2.HasParent;
            }
            [System.Diagnostics.DebuggerNonUserCode][ExcludeAspects]
            set
            {
                this._Implementation2.HasParent = value;
            }
        }

        [field: System.NonSerializedAttribute()]
        event System.ComponentModel.PropertyChangingEventHandler System.ComponentModel.INotifyPropertyChanging.PropertyChanging
        {
            [System.Diagnostics.DebuggerNonUserCode][ExcludeAspects]
            add
            {
                this._Implementation2.PropertyChanging += value;
            }
            [System.Diagnostics.DebuggerNonUserCode][ExcludeAspects]
            remove
            {
                this._Implementation2.PropertyChanging -= value;
            }
        }

        [field: System.NonSerializedAttribute()]
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            [System.Diagnostics.DebuggerNonUserCode][ExcludeAspects]
            add
            {
                this._Implementation2.PropertyChanged += value;
            }
            [System.Diagnostics.DebuggerNonUserCode][ExcludeAspects]
            remove
            {
                this._Implementation2.PropertyChanged -= value;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        INotifyPropertyChange IComposed<INotifyPropertyChange>.GetImplementation(InstanceCredentials credentials)
        {
            this._InstanceCredentials.AssertEquals(credentials);
            return this._Implementation2;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        void IComposed<INotifyPropertyChange>.SetImplementation(InstanceCredentials credentials, INotifyPropertyChange implementation)
        {
            this._InstanceCredentials.AssertEquals(credentials);
            this._Implementation2 = implementation;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        ObraZo.Utils.Aop.NotifyPropertyChange.IFirePropertyChange IProtectedInterface<ObraZo.Utils.Aop.NotifyPropertyChange.IFirePropertyChange>.GetInterface(
            InstanceCredentials credentials)
        {
            this._InstanceCredentials.AssertEquals(credentials);
            // The cast requires the notification object to also implement IFirePropertyChange.
            return (ObraZo.Utils.Aop.NotifyPropertyChange.IFirePropertyChange) this._Implementation2;
        }

        private void InitializeInterfaces()
        {
            // The token is created first because the event args passed to
            // CreateImplementationObject read it through GetInstanceCredentials.
            this._InstanceCredentials = InstanceCredentials.MakeNew();
            this._Implementation2 = (INotifyPropertyChange) CPPCAspectsNotifyPropertyChange.Instance.CreateImplementationObject(
                new InstanceBoundLaosEventArgs(this)
                    {InstanceCredentials = GetInstanceCredentials()});
        }

        #endregion

        /// <summary>
        /// Calling this again replaces both the token and the notification object, so existing
        /// handlers are detached and previously issued credentials no longer pass the checks.
        /// </summary>
        protected virtual void InitializeAspects()
        {
            InitializeInterfaces();
        }
    }
}
