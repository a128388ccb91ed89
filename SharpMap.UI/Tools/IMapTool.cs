using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.UI.Forms;

namespace SharpMap.UI.Tools
{
    /// <summary>
    /// A tool of a map control: handles the mouse and keys while it is active (or always, when it
    /// is always active), draws on the map image and offers items for the map's context menu.
    /// Positions are in world (map) coordinates.
    /// </summary>
    public interface IMapTool
    {
        IMapControl MapControl { get; set; }

        IMap Map { get; }

        string Name { get; set; }

        bool IsActive { get; set; }

        /// <summary>
        /// A disabled tool gets no mouse or keys and offers no menu items.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Gets the mouse and keys whatever tool is active; not deactivated by other tools.
        /// </summary>
        bool AlwaysActive { get; }

        /// <summary>
        /// True while the tool is in the middle of an action (dragging, drawing).
        /// </summary>
        bool IsBusy { get; }

        /// <summary>
        /// The layers of the map the tool works on (those its layer filter accepts).
        /// </summary>
        IEnumerable<ILayer> Layers { get; }

        void OnMouseDown(Coordinate worldPosition, MouseEventArgs e);

        void OnMouseMove(Coordinate worldPosition, MouseEventArgs e);

        void OnMouseUp(Coordinate worldPosition, MouseEventArgs e);

        void OnMouseWheel(Coordinate worldPosition, MouseEventArgs e);

        void OnMouseDoubleClick(object sender, MouseEventArgs e);

        void OnKeyDown(KeyEventArgs e);

        /// <summary>
        /// Draws what the tool shows over the map image.
        /// </summary>
        void Render(Graphics graphics, IMap map);

        IEnumerable<MapToolContextMenuItem> GetContextMenuItems(Coordinate worldPosition);

        /// <summary>
        /// Runs the tool's action (for tools that do one thing when started).
        /// </summary>
        void Execute();

        /// <summary>
        /// Stops the action in progress.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Called on every tool when a tool was activated.
        /// </summary>
        void ActiveToolChanged(IMapTool newTool);
    }
}
