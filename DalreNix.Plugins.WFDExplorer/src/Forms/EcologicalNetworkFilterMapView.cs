/*
 * Shows one ecological network filter on a map inside a composite view. Assigning Data builds a
 * MapView with the filter's map layer, registers it as a child view and copies the filter's name
 * to Name and Text. The icon depends on whether the filter uses measures. Child view activation
 * and EnsureVisible do nothing.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Utils.Collections.Generic;
using ObraZo.Utils.Drawing;
using DalreNix.Plugins.SharpMapGis.Gui.Forms;
using DalreNix.Plugins.SharpMapGis.Forms;
using DalreNix.Plugins.WFDExplorer.DataObjects.Models.Input;
using SharpMap.UI.Tools.Decorations;
using DalreNix.Plugins.WFDExplorer.Properties;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public class EcologicalNetworkFilterMapView : UserControl, ICompositeView
    {
        /// <summary>
        /// InitializeMap adds a map view to this list on each non-null Data assignment.
        /// </summary>
        private readonly IEventedList<IView> childViews = new EventedList<IView>();
        private MapView mapView;
        private EcologicalNetworkFilter ecologicalNetworkFilter;
        private IContainer components;

        public EcologicalNetworkFilterMapView()
        {
            InitializeComponent();
        }

        public IEventedList<IView> ChildViews { get { return childViews; } }

        public bool HandlesChildViews { get { return true; } }
        public void ActivateChildView(IView childView) {}

        public object Data
        {
            get
            {
                return ecologicalNetworkFilter;
            }
            set
            {
                // A value of any other type makes the cast throw. Null is accepted and leaves the
                // view without a map.
                ecologicalNetworkFilter = (EcologicalNetworkFilter) value;
                if (ecologicalNetworkFilter == null) return;
                
                // The field must be set first, because InitializeMap reads the filter's MapLayer
                // and Name.
                InitializeMap();
                Name = ecologicalNetworkFilter.Name;
            }
        }

        public Image Image
        {
            get
            {
                // The plain leaf icon is used when there is no filter, or when the filter uses no
                // measures.
                if (ecologicalNetworkFilter == null || !ecologicalNetworkFilter.UsesMeasures())
                {
                    return Resources.leaf_layers;
                }
                else
                {
                    // Draws the wrench at its full size in the top-left corner of the leaf icon.
                    return Resources.leaf_layers.AddOverlayImage(Resources.wrenchOverlay, 0, 0, 
                        Resources.wrenchOverlay.Width, Resources.wrenchOverlay.Height);
                }
            }
            // Assignments are ignored, because the icon is always computed from the filter.
            set { }
        }

        public void EnsureVisible(object item) {}
        
        public ViewInfo ViewInfo { get; set; }

        bool IView.Visible
        {
            get { return Visible; }
        }

        private void InitializeMap()
        {
            // The map view fills the whole control and shows the legend tool.
            mapView = new MapView { Dock = DockStyle.Fill };
            childViews.Add(mapView);
            mapView.Map.Layers.Add(ecologicalNetworkFilter.MapLayer);
            mapView.MapControl.GetToolByType<LegendTool>().Visible = true;
            Controls.Add(mapView);
            
            Text = ecologicalNetworkFilter.Name;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container only on an explicit dispose, then defers
            // to the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
