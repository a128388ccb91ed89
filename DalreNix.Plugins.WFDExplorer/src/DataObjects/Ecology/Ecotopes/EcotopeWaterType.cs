/*
 * Water types identified by name and description, with a long id. Two subtypes add float settings
 * named NQ and PQ 75/90, either as one set or as Low and High sets, plus an EqrClassification
 * created when the object is built.
 */
using ObraZo.Utils.Data;
using WFDExplorer.EcologyKnowledgeBase;
using DalreNix.Plugins.WFDExplorer.DataObjects.Metrics;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    public class EcotopeWaterType : Unique<long>, IWaterType
    {
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Display text is Name alone, so it is null or empty until Name is set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

    }

    public class EcotopeWaterTypeChlorophyll : EcotopeWaterType
    {
        public EcotopeWaterTypeChlorophyll() : base()
        {
            // Created once here, and the setter is private, so callers change this instance's
            // ranges rather than replacing it.
            EqrClassification = new RangeClassification();
        }

        public float NQ75 { get; set; }
        public float NQ90 { get; set; }
        public float PQ75 { get; set; }
        public float PQ90 { get; set; }  
        public RangeClassification EqrClassification { get; private set; }
    }

    public class EcotopeWaterTypeChlorophyllTransparency : EcotopeWaterType
    {
        public EcotopeWaterTypeChlorophyllTransparency() : base()
        {
            EqrClassification = new RangeClassification();
        }

        /// <summary>
        /// The same four settings as the single-set subtype, held twice: once as Low and once as
        /// High.
        /// </summary>
        public float NQ75Low { get; set; }
        
        public float NQ90Low { get; set; }
        
        public float PQ75Low { get; set; }
        
        public float PQ90Low { get; set; }
                
        public float NQ75High { get; set; }
        
        public float NQ90High { get; set; }
        
        public float PQ75High { get; set; }
        
        public float PQ90High { get; set; }
        public RangeClassification EqrClassification { get; private set; }
    }
}
