using System.Collections.Generic;
using ObraZo.Utils;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Editing;

namespace GeoAPI.Extensions.Feature
{
    /// <summary>
    /// An area that holds its data and may be divided into sub-regions.
    /// </summary>
    public interface IRegion : IComplexFeature, INameable, IItemContainer, IEditableObject
    {
        IEventedList<IRegion> SubRegions { get; set; }

        /// <summary>
        /// This region and all regions below it.
        /// </summary>
        IEnumerable<IRegion> AllRegions { get; }

        IRegion Parent { get; set; }
    }
}
