using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GeoAPI.Extensions.Feature;
using ObraZo.Utils;
using SharpMap.Api;
using SharpMap.UI.Tools;

namespace SharpMap.UI.Forms
{
    /// <summary>
    /// A control showing a map, with the map tools that handle its mouse and keys.
    /// </summary>
    public interface IMapControl
    {
        IMap Map { get; set; }

        /// <summary>
        /// The tools of the control; the active ones (and those always active) get the mouse and keys.
        /// </summary>
        IList<IMapTool> Tools { get; }

        /// <summary>
        /// The tool selecting features; always in <see cref="Tools"/>.
        /// </summary>
        SelectTool SelectTool { get; }

        /// <summary>
        /// The features selected in the map.
        /// </summary>
        IEnumerable<IFeature> SelectedFeatures { get; set; }

        /// <summary>
        /// The image shown: the map with what the tools draw on it.
        /// </summary>
        Image Image { get; }

        Cursor Cursor { get; set; }

        Size Size { get; set; }

        /// <summary>
        /// Raised after a tool was activated (the tools deactivated by it are no longer active).
        /// </summary>
        event EventHandler<EventArgs<IMapTool>> ToolActivated;

        /// <summary>
        /// Activates the tool and deactivates the other tools that are not always active.
        /// </summary>
        void ActivateTool(IMapTool tool);

        T GetToolByType<T>() where T : class;

        IMapTool GetToolByName(string toolName);

        /// <summary>
        /// Redraws the map now.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Redraws the control with the map image it has (after a tool changed what it draws).
        /// </summary>
        void Invalidate();

        Point PointToScreen(Point p);
    }
}
