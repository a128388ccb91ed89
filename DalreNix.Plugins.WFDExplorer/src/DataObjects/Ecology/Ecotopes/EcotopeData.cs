using System;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Data;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network.Nodes;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes
{
    /// <summary>
    /// Ecological Data for Ecotopes.
    /// </summary>
    [Entity]
    public class EcotopeData : Unique<long>, IEcologicalData, IDisposable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EcotopeData()
        {
            // The lists are created here and their setters are private, so they are never null and
            // subscribers can hold on to the same instances for the object's lifetime.
            EcotopeAreaDefinitions = new EventedList<EcotopeAreaDefinition>();
            EcotopeDataDefinitions = new EventedList<EcotopeDataDefinition>();

            // Every model data type starts as None, so no fish, abundance, phytobenthos,
            // macrophyte or benthic invertebrate data type is chosen until one is set explicitly.
            DataTypeFish = EcotopeDataDefinitionDataType.None;
            DataTypeAbundance = EcotopeDataDefinitionDataType.None;
            DataTypePhytobenthos = EcotopeDataDefinitionDataType.None;
            DataTypeMacrophytes = EcotopeDataDefinitionDataType.None;
            DataTypeBenthicInvertebrates = EcotopeDataDefinitionDataType.None;

            PhytoPlanktonDefinitions = new EventedList<PhytoPlanktonDefinition>();
            // The phytoplankton quantile defaults to Q90, matching the documented default of 90.
            PhytoPlanktonQuantileType = PhytoPlanktonQuantileType.Q90;
        }

        /// <summary>
        /// Reassigning the owning unit raises no property-changed event, so edits to this link are
        /// not seen by listeners the way edits to the other properties are.
        /// </summary>
        [NoNotifyPropertyChange]
        public SurfaceWaterUnit SurfaceWaterUnit
        {
            get;
            set;
        }

        /// <summary>
        /// List of data for EcotopeAreaDefinitions.
        /// </summary>
        public IEventedList<EcotopeAreaDefinition> EcotopeAreaDefinitions { get; private set; }

        /// <summary>
        /// List of data for EcotopeDataDefinitions.
        /// </summary>
        public IEventedList<EcotopeDataDefinition> EcotopeDataDefinitions { get; private set; }

        /// <summary>
        /// Choose between building model for fish or for something 
        /// else (not specifically described)
        /// </summary>
        public EcotopeDataDefinitionDataType DataTypeFish { get; set; }

        /// <summary>
        /// Abundance fish calculate total abundance based on the 
        /// amount of area of each ecotopesm, per waterboard.
        /// <see cref="EcotopeDataDefinitionDataType"/>
        /// </summary>
        public EcotopeDataDefinitionDataType DataTypeAbundance { get; set; }

        /// <summary>
        /// Select eiter ABC or ABCD. When selecting ABCD, there 
        /// are separate model for the Phytobenthic algea, 
        /// Macrophytes, and Benthic Invertebrates.
        /// 
        /// In ABC there is one model ABC that encompasses 
        /// Phytobenthic algea, Macrophytes, and Benthic 
        /// Invertebrates.
        /// </summary>
        public EcotopeDataDefinitionDataType DataTypePhytobenthos { get; set; }

        /// <summary>
        /// <see cref="DataTypePhytobenthos"/>
        /// </summary>
        public EcotopeDataDefinitionDataType DataTypeMacrophytes { get; set; }

        /// <summary>
        /// <see cref="DataTypePhytobenthos"/>
        /// </summary>
        public EcotopeDataDefinitionDataType DataTypeBenthicInvertebrates { get; set; }

        /// <summary>
        /// List of PhytoPlankton definitions.
        /// <see cref="PhytoPlanktonDefinitions"/>
        /// </summary>
        public IEventedList<PhytoPlanktonDefinition> PhytoPlanktonDefinitions { get; private set; }

        /// <summary>
        /// Quantiles for PhytoPlankton (q90 or q50): default 90.
        /// </summary>
        public PhytoPlanktonQuantileType PhytoPlanktonQuantileType { get; set; }

        #region IDisposable Members

        /// <summary>
        /// Dispose only clears the back-reference to the surface water unit; the evented lists are
        /// left as they are, so calling it twice does nothing more.
        /// </summary>
        public void Dispose()
        {
            SurfaceWaterUnit = null;
        }

        #endregion
    }
}
