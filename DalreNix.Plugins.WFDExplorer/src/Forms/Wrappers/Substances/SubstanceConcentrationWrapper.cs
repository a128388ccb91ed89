/*
 * Displays a substance as its name followed by its concentration unit in brackets, and is equal
 * only to wrappers of this kind over an equal substance.
 */
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.Wrappers.Substances
{
    public class SubstanceConcentrationWrapper : SubstanceWrapperBase
    {
        public SubstanceConcentrationWrapper(ISubstance substance)
            : base(substance)
        {}

        protected override string LongName
        {
            get
            {
                // Name "N" with Unit "mg/l" gives "N [mg/l]"; a null or empty unit gives the name
                // alone.
                return string.IsNullOrEmpty(Substance.Unit) ? Substance.Name :
                           string.Format("{0} [{1}]", Substance.Name, Substance.Unit);
            }
        }

        public override bool Equals(object obj)
        {
            //By doing this, if the object is null, then this function handles it safely by returning false.
            if (!(obj is SubstanceConcentrationWrapper)) return false;

            // Wrappers of other kinds over the same substance are never equal to this one.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
