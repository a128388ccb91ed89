/*
 * Checks that an area's AllRegions lists the area and its nested sub-areas depth first, and that
 * adding a thin dam is reported through the area's CollectionChanged with the dam as item.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xunit;

namespace ObraZo.Hydro2D.Tests
{
    public class Area2DTest
    {
        [Fact]
        public void AllRegionsHoldsTheAreaAndItsSubAreasDepthFirst()
        {
            var sea = new Area2D {Name = "sea"};
            var harbour = new Area2D {Name = "harbour"};
            harbour.SubRegions.Add(new Area2D {Name = "dock"});
            sea.SubRegions.Add(harbour);
            sea.SubRegions.Add(new Area2D {Name = "estuary"});

            // dock, inside harbour, comes before estuary, a later child of sea.
            Assert.Equal(new[] {"sea", "harbour", "dock", "estuary"}, sea.AllRegions.Select(r => r.Name));
        }

        [Fact]
        public void AddingAFeatureIsReportedByTheArea()
        {
            var area = new Area2D();
            var changes = new List<object>();
            ((ObraZo.Utils.Collections.INotifyCollectionChange) area).CollectionChanged += (s, e) => changes.Add(e.Item);
            var thinDam = new Features.Feature2D {Name = "dam"};

            area.ThinDams.Add(thinDam);

            Assert.Equal(new object[] {thinDam}, changes);
        }
    }
}
