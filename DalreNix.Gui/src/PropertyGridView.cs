/*
 * Shows the properties of whatever the gui selects in a property grid. The constructor subscribes
 * to the gui's selection change, and each new selection is assigned to Data. Data resolves the
 * object's properties through the property infos, wraps them in a dynamic property bag and hands
 * that to the grid. Dispose removes the subscription, so a disposed view is no longer updated.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Shell.Gui;

namespace DalreNix.Gui.Forms
{
    /// <summary>
    /// Tool window with the properties of the gui's selection, shown through the registered
    /// property infos.
    /// </summary>
    public class PropertyGridView : UserControl, IView
    {
        private readonly IGui gui;
        private readonly IEnumerable<PropertyInfo> propertyInfos;
        private readonly PropertyGrid propertyGrid;
        private object data;

        public PropertyGridView(IGui gui, IEnumerable<PropertyInfo> propertyInfos)
        {
            this.gui = gui;
            this.propertyInfos = propertyInfos;
            propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, PropertySort = PropertySort.Categorized };
            Controls.Add(propertyGrid);
            Text = "Properties";
            // The view stays empty until the first selection change arrives. After that, every
            // change replaces Data.
            gui.SelectionChanged += GuiSelectionChanged;
        }

        public PropertyGrid PropertyGrid
        {
            get { return propertyGrid; }
        }

        /// <summary>
        /// The selected object; the grid shows its object properties (in their order, read-only where
        /// they say so).
        /// </summary>
        public object Data
        {
            get { return data; }
            set
            {
                data = value;
                // The infos passed in at construction decide which properties are shown for each
                // kind of object.
                var objectProperties = PropertyResolver.GetObjectProperties(propertyInfos, data);
                // When no object properties are resolved for the data, the grid is cleared rather
                // than showing the raw object.
                propertyGrid.SelectedObject = objectProperties != null ? new DynamicPropertyBag(objectProperties) : null;
            }
        }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        public void EnsureVisible(object item)
        {
        }

        private void GuiSelectionChanged(object sender, SelectedItemChangedEventArgs e)
        {
            Data = e.Item;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                gui.SelectionChanged -= GuiSelectionChanged;
            }
            base.Dispose(disposing);
        }
    }
}
