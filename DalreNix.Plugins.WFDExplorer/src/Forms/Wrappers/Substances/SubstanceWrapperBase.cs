/*
 * Base for display wrappers around an ISubstance: each subclass chooses the text, while equality
 * and hashing follow the wrapped substance.
 */
using System;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.Wrappers.Substances
{
    public abstract class SubstanceWrapperBase
    {
        protected SubstanceWrapperBase(ISubstance substance)
        {
            Substance = substance;
        }

        public ISubstance Substance { get; private set; }

        public override string ToString()
        {
            // A null substance shows as an empty string, so LongName is only evaluated when a
            // substance is present.
            return Substance == null ? "" : LongName;
        }

        protected abstract String LongName { get; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;

            //By doing this, if the object is null, then this function handles it safely by returning false.
            if (!(obj is SubstanceWrapperBase)) return false;

            // The static Equals counts two null substances as equal and otherwise calls the
            // substance's own Equals.
            return Equals(Substance, ((SubstanceWrapperBase) obj).Substance);
        }

        public override int GetHashCode()
        {
            return Substance == null ? 0 : Substance.GetHashCode();
        }
    }
}
