/*
 * Keeps two cached levels of the picture: the map's own image from Render, and a composite bitmap
 * of that image with every enabled tool drawn over it. mapRenderRequired and imageRenderRequired
 * mark which level is stale. Map events, a timer that polls layers, resizes and Invalidate set
 * these flags, and OnPaint, Image and Refresh rebuild through RenderImage. The rendering flag
 * blocks re-entry and swallows change notices the map raises while it is drawn or resized. Tools
 * sit in a ToolList that binds each one to this control, and input goes, in list order and in
 * world coordinates, to the tools that are active or always active.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using log4net;
using ObraZo.Utils;
using ObraZo.Utils.Collections;
using SharpMap.Api;
using SharpMap.UI.Tools;
using SharpMap.UI.Tools.Decorations;

namespace SharpMap.UI.Forms
{
    /// <summary>
    /// Shows a map: draws it through <see cref="IMap.Render"/> (drawn anew when the map or its
    /// layers change) with what the tools draw over it, and hands the mouse and keys to the active
    /// tools (and to those always active). A right click shows the context menu items of the tools.
    /// The select tool is active at the start; the mouse wheel zooms and the middle button pans.
    /// </summary>
    public class MapControl : Control, IMapControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(MapControl));

        private IMap map;
        private readonly ToolList tools;
        private readonly SelectTool selectTool;
        private Bitmap image;
        /// <summary>
        /// Set when the map itself must be drawn again with Render; RenderImage then rebuilds the
        /// composite as well.
        /// </summary>
        private bool mapRenderRequired = true;
        /// <summary>
        /// Set when only the composite must be rebuilt, such as after a tool's drawing changed; the
        /// cached map image is then reused.
        /// </summary>
        private bool imageRenderRequired = true;
        /// <summary>
        /// True while RenderImage or OnResize runs; RenderImage returns at once and MapChanged
        /// ignores notices while it is set.
        /// </summary>
        private bool rendering;
        private readonly Timer refreshTimer;

        public event EventHandler<EventArgs<IMapTool>> ToolActivated;

        public MapControl()
        {
            // UserPaint and AllPaintingInWmPaint with double buffering let OnPaint draw everything
            // in one buffered step; ResizeRedraw repaints on every resize, and Selectable lets the
            // control take focus so keys reach the tools.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Color.White;

            // Tools exist before Map is set because the Map setter clears the select tool's
            // selection.
            tools = new ToolList(this);
            selectTool = new SelectTool { Name = "select" };
            tools.Add(selectTool);
            tools.Add(new PanZoomTool { Name = "pan/zoom" });
            tools.Add(new LegendTool { Name = "legend", Visible = false });

            Map = new Map(ClientSize);
            ActivateTool(selectTool);

            // layers drawn in the background (grids, point clouds) ask to be drawn again when done
            refreshTimer = new Timer { Interval = 300 };
            // Ticks on the UI thread; a redraw is asked for only while no draw is running and some
            // visible layer still reports RenderRequired.
            refreshTimer.Tick += (s, e) =>
                                     {
                                         if (map != null && !rendering && map.GetAllLayers(true).Any(l => l.Visible && l.RenderRequired))
                                         {
                                             MapChanged();
                                         }
                                     };
            refreshTimer.Start();
        }

        public virtual IMap Map
        {
            get { return map; }
            set
            {
                // Setting the same map again does nothing, so its events are never subscribed
                // twice.
                if (map == value)
                {
                    return;
                }
                if (map != null)
                {
                    UnsubscribeMapEvents(map);
                }
                map = value;
                if (map != null)
                {
                    // A zero size, as before layout, is not passed to the map; RenderImage sizes
                    // it later.
                    if (ClientSize.Width > 0 && ClientSize.Height > 0)
                    {
                        map.Size = ClientSize;
                    }
                    SubscribeMapEvents(map);
                }
                if (selectTool != null)
                {
                    // The selection belongs to the previous map, so it is emptied.
                    selectTool.Clear();
                }
                MapChanged();
            }
        }

        public IList<IMapTool> Tools
        {
            get { return tools; }
        }

        public SelectTool SelectTool
        {
            get { return selectTool; }
        }

        public IEnumerable<IFeature> SelectedFeatures
        {
            get { return selectTool.Selection; }
            set
            {
                // Setting replaces the selection; null just clears it.
                selectTool.Clear();
                if (value != null)
                {
                    selectTool.AddSelection(value);
                }
            }
        }

        /// <summary>
        /// The image shown: the map image with what the tools draw over it.
        /// </summary>
        public Image Image
        {
            get
            {
                // Reading Image draws synchronously on the caller's thread whenever anything is
                // stale.
                if (image == null || mapRenderRequired || imageRenderRequired)
                {
                    RenderImage();
                }
                return image;
            }
        }

        public void ActivateTool(IMapTool tool)
        {
            if (tool == null)
            {
                return;
            }
            // A tool that is not yet listed is added first, which binds it to this control.
            if (!tools.Contains(tool))
            {
                tools.Add(tool);
            }

            // Copied with ToList because deactivating a tool may change the list; tools marked
            // AlwaysActive stay active.
            foreach (var other in tools.Where(t => t != tool && t.IsActive && !t.AlwaysActive).ToList())
            {
                other.IsActive = false;
            }
            tool.IsActive = true;

            // Every tool, active or not, is told which tool became active once all states are
            // settled.
            foreach (var t in tools.ToList())
            {
                t.ActiveToolChanged(tool);
            }

            if (ToolActivated != null)
            {
                ToolActivated(this, new EventArgs<IMapTool>(tool));
            }
            Invalidate();
        }

        public T GetToolByType<T>() where T : class
        {
            return tools.OfType<T>().FirstOrDefault();
        }

        public IMapTool GetToolByName(string toolName)
        {
            return tools.FirstOrDefault(t => t.Name == toolName);
        }

        /// <summary>
        /// Draws the map anew and shows it.
        /// </summary>
        public override void Refresh()
        {
            // Forces the map itself to be drawn, then base.Refresh paints at once; the composite
            // is already fresh, so OnPaint only copies it.
            mapRenderRequired = true;
            RenderImage();
            base.Refresh();
        }

        /// <summary>
        /// Shows the control anew (what the tools draw); the map is drawn anew only when it changed.
        /// </summary>
        public new void Invalidate()
        {
            // This hides Control.Invalidate rather than overriding it, so a call made through a
            // Control reference skips this flag.
            imageRenderRequired = true;
            // From another thread the repaint is posted to the UI thread, while the flag is set at
            // once.
            if (InvokeRequired && IsHandleCreated)
            {
                BeginInvoke(new Action(() => base.Invalidate()));
                return;
            }
            base.Invalidate();
        }

        #region rendering

        private void RenderImage()
        {
            // Re-entry, such as a paint raised from inside Render, is ignored.
            if (rendering)
            {
                return;
            }
            var size = ClientSize;
            // A minimized or unsized control draws nothing and keeps its flags, so drawing happens
            // on the next paint at a real size.
            if (size.Width <= 0 || size.Height <= 0)
            {
                return;
            }

            rendering = true;
            try
            {
                Image mapImage = null;
                if (map != null)
                {
                    // The map is resized here while rendering is set, so the size change it
                    // reports does not reach MapChanged.
                    if (map.Size != size)
                    {
                        map.Size = size;
                        mapRenderRequired = true;
                    }
                    // The cached map image is reused only when nothing asked for a new map render.
                    mapImage = mapRenderRequired || map.Image == null ? map.Render() : map.Image;
                }
                // Cleared even without a map, so the next paint does not try again.
                mapRenderRequired = false;

                var newImage = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
                using (var g = Graphics.FromImage(newImage))
                {
                    g.Clear(BackColor);
                    if (mapImage != null)
                    {
                        g.DrawImageUnscaled(mapImage, 0, 0);
                    }
                    if (map != null)
                    {
                        // With a map, enabled tools draw in list order, later ones over earlier
                        // ones; a tool that throws is logged and skipped so the rest still draw.
                        foreach (var tool in tools.Where(t => t.Enabled).ToList())
                        {
                            try
                            {
                                tool.Render(g, map);
                            }
                            catch (Exception e)
                            {
                                log.ErrorFormat("Map tool {0} could not draw: {1}", tool, e.Message);
                            }
                        }
                    }
                }

                // the previous image is left to the collector: Image may have handed it out (an
                // export of the map shows its save dialog while the control draws anew)
                image = newImage;
                imageRenderRequired = false;
            }
            finally
            {
                // Cleared even when Render throws, which lets the exception reach the caller,
                // usually OnPaint.
                rendering = false;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The size test also catches resizes with no map, where OnResize sets no flag.
            if (image == null || mapRenderRequired || imageRenderRequired || image.Size != ClientSize)
            {
                RenderImage();
            }
            if (image != null)
            {
                e.Graphics.DrawImageUnscaled(image, 0, 0);
            }
            else
            {
                // Nothing could be drawn at a zero size, so only the background shows.
                e.Graphics.Clear(BackColor);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // the whole control is drawn in OnPaint
        }

        protected override void OnResize(EventArgs e)
        {
            if (map != null && ClientSize.Width > 0 && ClientSize.Height > 0)
            {
                // rendering is set only to silence MapChanged while the map reports its new size;
                // the redraw is then asked for directly.
                rendering = true;
                try
                {
                    map.Size = ClientSize;
                }
                finally
                {
                    rendering = false;
                }
                mapRenderRequired = true;
            }
            base.OnResize(e);
        }

        private void SubscribeMapEvents(IMap subscribed)
        {
            // If the map itself raises collection changes those are used; otherwise its Layers
            // collection is watched instead.
            var propertyChanged = subscribed as INotifyPropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged.PropertyChanged += MapPropertyChanged;
            }
            var collectionChanged = subscribed as INotifyCollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged.CollectionChanged += MapCollectionChanged;
            }
            else if (subscribed.Layers != null)
            {
                subscribed.Layers.CollectionChanged += MapCollectionChanged;
            }
        }

        private void UnsubscribeMapEvents(IMap unsubscribed)
        {
            // Mirrors SubscribeMapEvents exactly, so the same handlers are removed and the map no
            // longer refers to the control.
            var propertyChanged = unsubscribed as INotifyPropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged.PropertyChanged -= MapPropertyChanged;
            }
            var collectionChanged = unsubscribed as INotifyCollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged.CollectionChanged -= MapCollectionChanged;
            }
            else if (unsubscribed.Layers != null)
            {
                unsubscribed.Layers.CollectionChanged -= MapCollectionChanged;
            }
        }

        private void MapPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MapChanged();
        }

        private void MapCollectionChanged(object sender, NotifyCollectionChangingEventArgs e)
        {
            // A removed feature may be selected, so the select tool refreshes its selection before
            // the redraw.
            if (e.Action == NotifyCollectionChangeAction.Remove && e.Item is IFeature)
            {
                selectTool.RefreshSelection();
            }
            MapChanged();
        }

        /// <summary>
        /// The map or one of its layers changed: the map is drawn anew when the control is shown next.
        /// Changes made while the map is drawn (layers clearing their render flags) are its own.
        /// </summary>
        private void MapChanged()
        {
            if (rendering)
            {
                return;
            }
            mapRenderRequired = true;
            Invalidate();
        }

        #endregion

        #region mouse and keys

        private IEnumerable<IMapTool> ReceivingTools
        {
            // A snapshot, so a tool that activates another tool or changes the list while handling
            // input does not break the loop.
            get { return tools.Where(t => (t.IsActive || t.AlwaysActive) && t.Enabled).ToList(); }
        }

        private Coordinate ToWorld(Point location)
        {
            // Needs a map; every caller checks for one first.
            return map.ImageToWorld(new PointF(location.X, location.Y));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Taking focus on a click lets key events reach the tools.
            if (!Focused && CanFocus)
            {
                Focus();
            }
            // The right button is left to OnMouseUp, which shows the context menu instead of
            // passing the release to the tools.
            if (map == null || e.Button == MouseButtons.Right)
            {
                return;
            }
            var worldPosition = ToWorld(e.Location);
            foreach (var tool in ReceivingTools)
            {
                tool.OnMouseDown(worldPosition, e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (map == null)
            {
                return;
            }
            var worldPosition = ToWorld(e.Location);
            foreach (var tool in ReceivingTools)
            {
                tool.OnMouseMove(worldPosition, e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (map == null)
            {
                return;
            }
            if (e.Button == MouseButtons.Right)
            {
                ShowContextMenu(e.Location);
                return;
            }
            var worldPosition = ToWorld(e.Location);
            foreach (var tool in ReceivingTools)
            {
                tool.OnMouseUp(worldPosition, e);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (map == null)
            {
                return;
            }
            foreach (var tool in ReceivingTools)
            {
                // Double clicks pass the control and the raw event, not a world position.
                tool.OnMouseDoubleClick(this, e);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (map == null)
            {
                return;
            }
            var worldPosition = ToWorld(e.Location);
            foreach (var tool in ReceivingTools)
            {
                tool.OnMouseWheel(worldPosition, e);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Keys reach the tools even without a map.
            foreach (var tool in ReceivingTools)
            {
                tool.OnKeyDown(e);
            }
        }

        /// <summary>
        /// keyData includes modifiers, so only the bare keys match, Delete among them; otherwise
        /// the form handles them as dialog keys before KeyDown is raised.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            // arrow keys and escape reach the tools too
            return keyData == Keys.Escape || keyData == Keys.Delete || keyData == Keys.Left || keyData == Keys.Right ||
                   keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        /// <summary>
        /// The context menu items of the tools at the world position: ordered by priority, groups of
        /// one priority parted by separators.
        /// </summary>
        public IEnumerable<ToolStripItem> GetContextMenuItems(Coordinate worldPosition)
        {
            // Missing lists, null items and items without a MenuItem are dropped; OrderBy is
            // stable, so equal priorities keep tool order and then item order. The body runs
            // lazily each time the result is enumerated.
            var items = ReceivingTools.SelectMany(t => t.GetContextMenuItems(worldPosition) ?? Enumerable.Empty<MapToolContextMenuItem>())
                                      .Where(i => i != null && i.MenuItem != null)
                                      .OrderBy(i => i.Priority)
                                      .ToList();
            int? lastPriority = null;
            foreach (var item in items)
            {
                // Example: priorities 1, 1, 3 yield item, item, separator, item; no separator
                // leads or trails.
                if (lastPriority != null && lastPriority != item.Priority)
                {
                    yield return new ToolStripSeparator();
                }
                lastPriority = item.Priority;
                yield return item.MenuItem;
            }
        }

        private void ShowContextMenu(Point location)
        {
            // Enumerated once with ToArray, so the tools build their items a single time.
            var items = GetContextMenuItems(ToWorld(location)).ToArray();
            if (items.Length == 0)
            {
                return;
            }
            var menu = new ContextMenuStrip();
            menu.Items.AddRange(items);
            // Disposal, which also disposes the items in the menu, is posted so it runs after the
            // menu has finished closing.
            menu.Closed += (s, e) => BeginInvoke(new Action(menu.Dispose));
            menu.Show(this, location);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer goes first, so no tick can ask a disposed control to redraw.
                refreshTimer.Dispose();
                if (map != null)
                {
                    // Only the handlers are removed; the map itself is not disposed here.
                    UnsubscribeMapEvents(map);
                }
                // Tools that are IDisposable are disposed with the control; others are left as
                // they are.
                foreach (var tool in tools.OfType<IDisposable>())
                {
                    tool.Dispose();
                }
                if (image != null)
                {
                    image.Dispose();
                    image = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tools of the control: an added tool gets the control, a removed one loses it.
        /// </summary>
        private class ToolList : Collection<IMapTool>
        {
            private readonly MapControl mapControl;

            public ToolList(MapControl mapControl)
            {
                this.mapControl = mapControl;
            }

            /// <summary>
            /// The tool is in the list before it gets the control and a repaint is asked for.
            /// </summary>
            protected override void InsertItem(int index, IMapTool item)
            {
                base.InsertItem(index, item);
                item.MapControl = mapControl;
                mapControl.Invalidate();
            }

            protected override void SetItem(int index, IMapTool item)
            {
                // The replaced tool is detached first, which also asks for a repaint.
                Detach(this[index]);
                base.SetItem(index, item);
                item.MapControl = mapControl;
            }

            protected override void RemoveItem(int index)
            {
                var item = this[index];
                base.RemoveItem(index);
                Detach(item);
            }

            protected override void ClearItems()
            {
                // Copied before clearing so every former tool can still be detached.
                var items = this.ToList();
                base.ClearItems();
                foreach (var item in items)
                {
                    Detach(item);
                }
            }

            private void Detach(IMapTool item)
            {
                // A tool leaving the list is made inactive.
                if (item.IsActive)
                {
                    item.IsActive = false;
                }
                // The control is cleared only if the tool still points here, so a tool moved to
                // another control keeps its new one.
                if (item.MapControl == mapControl)
                {
                    item.MapControl = null;
                }
                mapControl.Invalidate();
            }
        }
    }
}
