/*
 * Displays a substance as its name followed by its waste-load unit in brackets, and is equal only
 * to wrappers of this kind over an equal substance.
 */
using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.Wrappers.Substances
{
    public class SubstanceWasteLoadWrapper : SubstanceWrapperBase
    {
        public SubstanceWasteLoadWrapper(ISubstance substance)
            : base(substance)
        {}

        protected override string LongName
        {
            get
            {
                // Uses WasteLoadUnit, not Unit: with WasteLoadUnit "kg/d" the text is "Name
                // [kg/d]", and a null or empty unit gives the name alone.
                return string.IsNullOrEmpty(Substance.WasteLoadUnit) ? Substance.Name :
                    string.Format("{0} [{1}]", Substance.Name, Substance.WasteLoadUnit);
            }
        }

        public override bool Equals(object obj)
        {
            //By doing this, if the object is null, then this function handles it safely by returning false.
            if (!(obj is SubstanceWasteLoadWrapper)) return false;

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Matches the base hash, so equal substances hash alike whichever wrapper kind holds
            // them.
            return base.GetHashCode();
        }
    }
}
