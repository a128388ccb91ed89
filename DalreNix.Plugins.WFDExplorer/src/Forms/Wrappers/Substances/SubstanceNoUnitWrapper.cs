using WFDExplorer.EcologyKnowledgeBase;

namespace DalreNix.Plugins.WFDExplorer.Forms.Wrappers.Substances
{
    /// <summary>
    /// Always shows the bare Name, whatever units the substance has.
    /// </summary>
    public class SubstanceNoUnitWrapper : SubstanceWrapperBase
    {
        public SubstanceNoUnitWrapper(ISubstance substance)
            : base(substance)
        {}

        protected override string LongName
        {
            get { return Substance.Name; }
        }

        /// <summary>
        /// Equal only to another no-unit wrapper whose substance is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            //By doing this, if the object is null, then this function handles it safely by returning false.
            if (!(obj is SubstanceNoUnitWrapper)) return false;

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
