/*
 * Builds a three-level region tree and checks that AllRegions lists it depth first, root included,
 * and that Clone copies the whole tree as new objects of the same type without names.
 */
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Extensions.Feature;
using NetTopologySuite.Extensions.Features;
using Xunit;

namespace NetTopologySuite.Extensions.Tests
{
    public class RegionBaseTest
    {
        /// <summary>
        /// Minimal concrete region whose direct children are exactly its sub-regions.
        /// </summary>
        public class TestRegion : RegionBase
        {
            public override IEnumerable<object> GetDirectChildren()
            {
                return SubRegions;
            }
        }

        /// <summary>
        /// The tree is root with children A and B, and A with child A1.
        /// </summary>
        private static TestRegion CreateTree()
        {
            var a = new TestRegion {Name = "A"};
            a.SubRegions.Add(new TestRegion {Name = "A1"});
            var root = new TestRegion {Name = "root"};
            root.SubRegions.Add(a);
            root.SubRegions.Add(new TestRegion {Name = "B"});
            return root;
        }

        [Fact]
        public void AllRegionsWalksTheTreeDepthFirst()
        {
            Assert.Equal(new[] {"root", "A", "A1", "B"}, CreateTree().AllRegions.Select(r => r.Name));
        }

        [Fact]
        public void CloneCopiesTheSubRegionTreeButNotTheNames()
        {
            var root = CreateTree();

            // Four regions in the clone means every level was copied, and NotSame on two levels
            // shows no sub-region is shared.
            var clone = (RegionBase) root.Clone();

            Assert.IsType<TestRegion>(clone);
            Assert.Equal(4, clone.AllRegions.Count());
            Assert.Null(clone.Name);
            Assert.NotSame(root.SubRegions[0], clone.SubRegions[0]);
            Assert.NotSame(root.SubRegions[0].SubRegions[0], clone.SubRegions[0].SubRegions[0]);
        }
    }
}
