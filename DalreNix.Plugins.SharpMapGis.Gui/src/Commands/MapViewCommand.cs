using ObraZo.Controls;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.SharpMapGis.Forms;
using SharpMap.UI.Tools;

namespace DalreNix.Plugins.SharpMapGis.Gui.Commands
{
    /// <summary>
    /// A command acting on the focused map view (the active view, or the map view inside it), of
    /// the gui it is given, else of the GIS gui plugin's gui.
    /// </summary>
    public abstract class MapViewCommand : Command, IGuiCommand
    {
        private IGui gui;

        public IGui Gui
        {
            get { return gui ?? (SharpMapGisGuiPlugin.Instance != null ? SharpMapGisGuiPlugin.Instance.Gui : null); }
            set { gui = value; }
        }

        public MapView MapView
        {
            get { return Gui.GetFocusedMapView(); }
        }

        /// <summary>
        /// The map tool the command switches on; none for commands that do their work at once.
        /// </summary>
        protected virtual IMapTool MapTool
        {
            get { return null; }
        }

        public override bool Enabled
        {
            get { return MapView != null; }
        }

        /// <summary>
        /// Checked while the command's tool is active.
        /// </summary>
        public override bool Checked
        {
            get { return MapTool != null && MapTool.IsActive; }
        }

        protected override void OnExecute(params object[] arguments)
        {
        }
    }
}
