/*
 * Drives the layer properties dialog as a user would, to check the themes it gives a point layer.
 * Each test opens the dialog on the layer, sets the theme type, the number of classes and the
 * mode, and presses Generate and OK. It then reads the quantity intervals off the layer. A max
 * typed into the editor's grid must reach the layer and must survive reopening an auto-updated
 * layer. One test instead resolves the property object that the plugin offers for a polygon layer.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DalreNix.Plugins.SharpMapGis.Gui.Forms.LayerPropertiesEditor;
using DalreNix.Plugins.SharpMapGis.Gui.ObjectProperties;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Features;
using NetTopologySuite.Geometries;
using ObraZo.Shell.Gui;
using ObraZo.Utils.Collections.Generic;
using SharpMap.Data.Providers;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;
using Xunit;

namespace DalreNix.Plugins.SharpMapGis.Gui.Tests
{
    public class LayerPropertiesTest
    {
        [Fact]
        public void ThemeEditorOfTheLayerPropertiesGivesTheLayerAQuantityThemeOverTheRangeOfItsAttribute()
        {
            // The depths run from 0 to 9 and three classes are asked for, so the first class must
            // start at the minimum 0 and the last must end at the maximum 9.
            var layer = CreatePointLayerWithDepths(0, 3, 6, 9);
            using (var dialog = new LayerPropertiesEditorDialog { Layer = layer })
            {
                dialog.Show();
                Assert.Equal("depth", Controls.Find<ComboBox>(dialog, c => c.Name == "comboBoxAttributes").Text);
                // The combo box holding the theme types is found by its items, not by its name.
                Controls.Find<ComboBox>(dialog, c => c.Items.Contains(ThemeType.Quantity)).SelectedItem = ThemeType.Quantity;
                Controls.Find<NumericUpDown>(dialog, n => n.Name == "classes").Value = 3;
                Controls.Click(dialog, "Generate");
                Controls.Click(dialog, "OK");
            }

            var theme = Assert.IsType<QuantityTheme>(layer.Theme);
            Assert.Equal("depth", theme.AttributeName);
            var items = theme.ThemeItems.Cast<QuantityThemeItem>().ToList();
            Assert.Equal(3, items.Count);
            Assert.Equal(0.0, items.First().Interval.Min);
            Assert.Equal(9.0, items.Last().Interval.Max);
        }

        [Fact]
        public void HistogramModeOfTheThemeEditorPutsTheSortedValuesIntoItsClasses()
        {
            // Sorted, the depths are 1, 3, 5, 7, 9. Two histogram classes are expected to split at
            // the middle value 5, giving 1 to 5 and 5 to 9.
            var layer = CreatePointLayerWithDepths(5, 1, 9, 3, 7);
            using (var dialog = new LayerPropertiesEditorDialog { Layer = layer })
            {
                dialog.Show();
                Controls.Find<ComboBox>(dialog, c => c.Items.Contains(ThemeType.Quantity)).SelectedItem = ThemeType.Quantity;
                Controls.Find<NumericUpDown>(dialog, n => n.Name == "classes").Value = 2;
                Controls.Find<ComboBox>(dialog, c => c.Items.Contains("Histogram")).SelectedItem = "Histogram";
                Controls.Click(dialog, "Generate");
                Controls.Click(dialog, "OK");
            }

            Assert.Equal(new[] { new[] { 1.0, 5.0 }, new[] { 5.0, 9.0 } }, GetQuantityIntervals(layer));
        }

        [Fact]
        public void AMaxEditedInTheThemeEditorsTableChangesTheBoundOfTheClass()
        {
            var layer = CreatePointLayerWithDepths(1, 2, 3, 4, 5, 6, 7, 8, 9);

            ApplyTwoHistogramClassesWithTheFirstMaxAt(layer, "4");

            // Histogram classes over 1 to 9 with the first max typed as 4: the first class ends at
            // 4 and the second keeps its min of 5.
            Assert.Equal(new[] { new[] { 1.0, 4.0 }, new[] { 5.0, 9.0 } }, GetQuantityIntervals(layer));
        }

        [Fact]
        public void ThemeEditorAppliedUnchangedKeepsTheEditedClassesOfAnAutoUpdatedLayer()
        {
            var layer = CreatePointLayerWithDepths(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12);
            // Auto update is switched on before editing, so the later unchanged OK runs against an
            // auto-updated layer.
            layer.AutoUpdateThemeOnDataSourceChanged = true;
            ApplyTwoHistogramClassesWithTheFirstMaxAt(layer, "4");
            var editedIntervals = GetQuantityIntervals(layer);

            using (var dialog = new LayerPropertiesEditorDialog { Layer = layer })
            {
                dialog.Show();
                Controls.Click(dialog, "OK");
            }

            // This first checks that the edit took effect, so the equality below compares edited
            // classes and not freshly generated ones.
            Assert.Equal(4.0, editedIntervals[0][1]);
            Assert.Equal(editedIntervals, GetQuantityIntervals(layer));
        }

        [Fact]
        public void PropertyGridShowsAPolygonLayerWithItsPolygonPanelThatSetsItsStyle()
        {
            var layer = new VectorLayer("areas") { Style = new VectorStyle { GeometryType = typeof(IPolygon) } };

            // The plugin's property infos decide which properties object wraps the layer. A style
            // with polygon geometry is expected to give the polygon panel.
            var properties = PropertyResolver.GetObjectProperties(new SharpMapGisGuiPlugin().GetPropertyInfos(), layer);

            var polygonProperties = Assert.IsType<VectorLayerPolygonProperties>(properties);
            polygonProperties.FillColor = Color.Orange;
            // Colours are compared as ARGB because Color equality also compares whether a colour
            // is a named known colour, and a brush colour need not keep that.
            Assert.Equal(Color.Orange.ToArgb(), ((SolidBrush) layer.Style.Fill).Color.ToArgb());
        }

        /// <summary>
        /// Generates two histogram classes and edits the max of the first row in the editor's grid
        /// before pressing OK. The max is passed as text, as a user would type it.
        /// </summary>
        private static void ApplyTwoHistogramClassesWithTheFirstMaxAt(VectorLayer layer, string max)
        {
            using (var dialog = new LayerPropertiesEditorDialog { Layer = layer })
            {
                dialog.Show();
                Controls.Find<ComboBox>(dialog, c => c.Items.Contains(ThemeType.Quantity)).SelectedItem = ThemeType.Quantity;
                Controls.Find<NumericUpDown>(dialog, n => n.Name == "classes").Value = 2;
                Controls.Find<ComboBox>(dialog, c => c.Items.Contains("Histogram")).SelectedItem = "Histogram";
                Controls.Click(dialog, "Generate");
                var grid = Controls.Find<DataGridView>(dialog, g => true);
                grid.CurrentCell = grid.Rows[0].Cells["MaxColumn"];
                // The edit goes through the editing control and EndEdit, so the grid commits the
                // value as it would a keyboard edit. DoEvents then handles the messages this
                // queued before OK is pressed.
                grid.BeginEdit(true);
                grid.EditingControl.Text = max;
                grid.EndEdit();
                Application.DoEvents();
                Controls.Click(dialog, "OK");
            }
        }

        private static double[][] GetQuantityIntervals(VectorLayer layer)
        {
            // Throws if the layer's theme is not a quantity theme. Each item gives a min and max
            // pair, in theme order.
            return ((QuantityTheme) layer.Theme).ThemeItems.Cast<QuantityThemeItem>().Select(i => new[] { i.Interval.Min, i.Interval.Max }).ToArray();
        }

        private static VectorLayer CreatePointLayerWithDepths(params double[] depths)
        {
            // Creates one point feature per depth, at x equal to its index and y 0, with the value
            // stored under the attribute name depth that the dialog offers.
            var features = new EventedList<IFeature>(depths.Select((d, i) => (IFeature) new Feature
                                                                                   {
                                                                                       Geometry = new NetTopologySuite.Geometries.Point(i, 0),
                                                                                       Attributes = new DictionaryFeatureAttributeCollection { { "depth", d } }
                                                                                   }));
            return new VectorLayer("wells")
                       {
                           DataSource = new FeatureCollection(features, typeof(Feature)),
                           Style = new VectorStyle { GeometryType = typeof(IPoint) }
                       };
        }
    }
}
