using System;
using ObraZo.Utils.Data;
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.SubstancesAndProcesses
{
    /// <summary>
    /// A substance and a tag. 
    /// A substance is a SOBEK model substance such as Cl or NH4 and a tag indicates whether this is a boundary,
    /// spatial boundary or internal. 
    /// This enables the distinction between a substance occurring in a hydromodel 'hydromodel1' and 
    /// a boundary with the same substance in another hydromodel 'hydromodel2'
    /// If the substance tag pair occurs only once in the entire network, then this is an internal substance.
    /// </summary>
    public class SubstanceTagPair : Unique<long>,IComparable<SubstanceTagPair>,IComparable
    {
        public ISubstance Substance { get; set; }
        public string Tag { get; set; }

        public bool Equals(SubstanceTagPair other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Tag comparison ignores case; a null Tag on either pair is allowed.
            return Equals(other.Substance, Substance) && string.Equals(other.Tag, Tag, StringComparison.CurrentCultureIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type check, so a subclass instance never equals a SubstanceTagPair.
            if (obj.GetType() != typeof (SubstanceTagPair)) return false;
            return Equals((SubstanceTagPair) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The hash uses a case-insensitive Tag hash, matching Equals, so pairs
                // whose tags differ only in case hash the same.
                return ((Substance != null ? Substance.GetHashCode() : 0)*397) ^ (Tag != null ? StringComparer.CurrentCultureIgnoreCase.GetHashCode(Tag) : 0);
            }
        }

        public int CompareTo(SubstanceTagPair other)
        {
            if (other == null)
            {
                return -1;
            }
            // A null Substance on this side always sorts first, even against an equal pair.
            var comparable = Substance != null ? Substance.CompareTo(other.Substance) : -1;
            if (comparable == 0)
            {
                // Case-insensitive tie-break on Tag; a null Tag on this side gives -1.
                comparable = Tag != null ? String.Compare(Tag,other.Tag,true) : -1;
            }
            return comparable;
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as SubstanceTagPair);
        }
    }
}
