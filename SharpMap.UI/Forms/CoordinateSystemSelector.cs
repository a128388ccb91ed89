/*
 * Lists the given coordinate systems, each wrapped in an Item that the ListBox shows by its ToText
 * form, and narrows the list as the user types. Every change of the filter text rebuilds the list
 * from the full set. That drops the selection, so SelectedCoordinateSystem returns null until an
 * item is picked again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GeoAPI.Extensions.CoordinateSystems;

namespace SharpMap.UI.Forms
{
    /// <summary>
    /// A list of coordinate systems with a filter box (on name or EPSG code).
    /// </summary>
    public class CoordinateSystemSelector : UserControl
    {
        private readonly IList<ICoordinateSystem> coordinateSystems;
        private readonly TextBox filterBox;
        private readonly ListBox listBox;

        public CoordinateSystemSelector(IList<ICoordinateSystem> coordinateSystems)
        {
            this.coordinateSystems = coordinateSystems;
            filterBox = new TextBox { Dock = DockStyle.Top };
            listBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            // The filling list is added before the top filter box, so docking places the box first
            // and the list takes the remaining space.
            Controls.Add(listBox);
            Controls.Add(filterBox);
            filterBox.TextChanged += (s, e) => Fill();
            Fill();
        }

        public ICoordinateSystem SelectedCoordinateSystem
        {
            get { return listBox.SelectedItem is Item ? ((Item) listBox.SelectedItem).CoordinateSystem : null; }
            set
            {
                // A match is the same system or one with the same positive authority code, so an
                // equal EPSG system from another source is found; null, or a value absent from the
                // current filtered list, clears the selection.
                var item = listBox.Items.OfType<Item>().FirstOrDefault(i => Equals(i.CoordinateSystem, value) || (value != null && i.CoordinateSystem.AuthorityCode == value.AuthorityCode && value.AuthorityCode > 0));
                listBox.SelectedItem = item;
            }
        }

        private void Fill()
        {
            // Case-insensitive substring test on the shown text: the filter " 4326 " becomes
            // "4326" and keeps any entry ending in (EPSG:4326).
            var filter = filterBox.Text.Trim().ToLowerInvariant();
            listBox.BeginUpdate();
            listBox.Items.Clear();
            foreach (var coordinateSystem in coordinateSystems)
            {
                var item = new Item(coordinateSystem);
                if (filter.Length == 0 || item.ToString().ToLowerInvariant().Contains(filter))
                {
                    listBox.Items.Add(item);
                }
            }
            listBox.EndUpdate();
        }

        private class Item
        {
            public Item(ICoordinateSystem coordinateSystem)
            {
                CoordinateSystem = coordinateSystem;
            }

            public ICoordinateSystem CoordinateSystem { get; private set; }

            public override string ToString()
            {
                return CoordinateSystemStringTypeConverter.ToText(CoordinateSystem);
            }
        }
    }
}
