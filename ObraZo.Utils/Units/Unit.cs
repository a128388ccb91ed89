using System;
using ObraZo.Utils.Data;

namespace ObraZo.Units
{
    /// <summary>
    /// The unit of measure of a variable's values, e.g. "m3/s". A unit is shown by its symbol.
    /// </summary>
    [Serializable]
    public class Unit : Unique<long>, ICloneable
    {
        public Unit() : this("")
        {
        }

        /// <summary>
        /// A unit named by its symbol.
        /// </summary>
        public Unit(string symbol)
        {
            Name = symbol;
            Symbol = symbol;
        }

        public virtual string Name { get; set; }

        public virtual string Symbol { get; set; }

        public virtual object Clone()
        {
            return new Unit { Name = Name, Symbol = Symbol };
        }

        public override string ToString()
        {
            return Symbol;
        }
    }
}
