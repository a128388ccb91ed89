/*
 * Tests an event-raising list. Handlers write every change notification into a text log, so the
 * assertions check the order of the notifications and which changes a CollectionChanging handler
 * can veto. Clear must report one removal per item. Property changes of an item must reach the
 * list's PropertyChanged only while bubbling is neither skipped, globally disabled, nor ended by
 * removing the item.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Collections;
using ObraZo.Utils.Collections.Generic;
using Xunit;

namespace ObraZo.Utils.Tests
{
    public class EventedListTest
    {
        [Fact]
        public void ChangesAreAnnouncedBeforeAndAfterAndCanBeCancelled()
        {
            var list = new EventedList<string> { "a" };
            var log = new List<string>();
            list.CollectionChanging += (s, e) =>
                                           {
                                               log.Add("changing " + e.Action + " " + e.Item + " " + e.Index);
                                               // Only the replacement by "keep" is cancelled. It
                                               // gets a changing entry but no changed entry, and
                                               // "a" stays at index 1, so the next replacement
                                               // reports "a" as OldItem.
                                               e.Cancel = Equals(e.Item, "keep");
                                           };
            list.CollectionChanged += (s, e) => log.Add("changed " + e.Action + " " + e.Item + " " + e.Index + " " + e.OldItem);

            list.Insert(0, "b");
            list[1] = "keep";
            list[1] = "c";
            list.Remove("b");

            // Trace: ["a"], then inserting "b" gives ["b","a"]. The "keep" replacement is vetoed,
            // "c" replaces "a", and removing "b" leaves ["c"].
            Assert.Equal(new[] { "c" }, list);
            Assert.Equal(new[]
                             {
                                 "changing Add b 0", "changed Add b 0 ",
                                 "changing Replace keep 1",
                                 "changing Replace c 1", "changed Replace c 1 a",
                                 "changing Remove b 0", "changed Remove b 0 "
                             }, log);
        }

        [Fact]
        public void ClearRemovesTheItemsOneByOneFromTheEnd()
        {
            var list = new EventedList<string>(new[] { "a", "b" });
            var log = new List<string>();
            list.CollectionChanged += (s, e) => log.Add(e.Action + " " + e.Item + " " + e.Index);

            list.Clear();

            Assert.Empty(list);
            // Items are removed from the last index down, so "b" at 1 is reported before "a" at 0.
            Assert.Equal(new[] { "Remove b 1", "Remove a 0" }, log);
        }

        [Fact]
        public void ItemChangesBubbleUnlessSkippedDisabledOrRemoved()
        {
            var plot = new Plot();
            var list = new EventedList<Plot> { plot };
            var senders = new List<object>();
            list.PropertyChanged += (s, e) => senders.Add(s);

            plot.Area = 1;
            Assert.Equal(new object[] { plot }, senders);
            Assert.True(((INotifyPropertyChange) plot).HasParent);

            list.SkipChildItemEventBubbling = true;
            plot.Area = 2;
            list.SkipChildItemEventBubbling = false;

            // BubblingEnabled is static and shared by every test in the process, so the finally
            // block restores it.
            EventSettings.BubblingEnabled = false;
            try
            {
                plot.Area = 3;
            }
            finally
            {
                EventSettings.BubblingEnabled = true;
            }

            list.Remove(plot);
            plot.Area = 4;

            // Only the change made before the three suppressions was recorded.
            Assert.Single(senders);
            Assert.False(((INotifyPropertyChange) plot).HasParent);
        }
    }
}
