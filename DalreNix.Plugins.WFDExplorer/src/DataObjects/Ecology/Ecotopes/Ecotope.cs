using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    /// <summary>
    /// Persistent ecotope; Name doubles as its identifier, and changes to the entity and its water
    /// types are reported through the aspects set up in InitializeAspects.
    /// </summary>
    [Entity]
    public class Ecotope : Unique<long>, INameable
    {
        /// <summary>
        /// Constructor called from NHibernate with no arguments
        /// </summary>
        public Ecotope() : this(null)
        {
            
        }

        /// <summary>
        /// Constructor for ecotope,
        /// after constructing you just need to add the watertypes belonging here one by one
        /// </summary>
        public Ecotope(IEventedList<EcotopeWaterType> initialWaterTypes)
        {
            // has this ugly line to to NHibernate using no constructors to create instance
            InitializeAspects();
	        
            //all ecotopes need water types
            WaterTypes = initialWaterTypes ?? new EventedList<EcotopeWaterType>(); 
        }


        public string Name { get; set; } //also used for ID 

        public string LongName { get; set; } //used for description

        /// <summary>
        /// Never null after construction: a null initial list is replaced by an empty one.
        /// </summary>
        public IEventedList<EcotopeWaterType> WaterTypes { get; private set; }
   
        public override string ToString()
        {
            // Returns null when Name has not been set.
            return Name; 
        }

        /// <summary>
        /// Called from the constructor, so overrides run before WaterTypes is assigned.
        /// </summary>
        protected virtual void InitializeAspects()
        {
        }
    }
}
