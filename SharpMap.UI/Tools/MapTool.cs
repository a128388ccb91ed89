using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GeoAPI.Geometries;
using SharpMap.Api;
using SharpMap.Api.Layers;
using SharpMap.UI.Forms;

namespace SharpMap.UI.Tools
{
    /// <summary>
    /// Base of the map tools: does nothing with the mouse and keys; derived tools handle what they
    /// need.
    /// </summary>
    public abstract class MapTool : IMapTool
    {
        private IMapControl mapControl;
        private bool isActive;

        protected MapTool()
        {
        }

        protected MapTool(Func<ILayer, bool> layerFilter)
        {
            LayerFilter = layerFilter;
        }

        public virtual IMapControl MapControl
        {
            get { return mapControl; }
            set { mapControl = value; }
        }

        public virtual IMap Map
        {
            get { return MapControl != null ? MapControl.Map : null; }
        }

        public virtual string Name { get; set; }

        public virtual bool IsActive
        {
            get { return isActive; }
            set
            {
                if (isActive == value)
                {
                    return;
                }
                isActive = value;
                OnActiveChanged();
            }
        }

        public virtual bool Enabled
        {
            get { return true; }
        }

        public virtual bool AlwaysActive
        {
            get { return false; }
        }

        public virtual bool IsBusy { get; protected set; }

        /// <summary>
        /// Chooses the layers of the map the tool works on; all layers when not set.
        /// </summary>
        public Func<ILayer, bool> LayerFilter { get; set; }

        public virtual IEnumerable<ILayer> Layers
        {
            get
            {
                if (Map == null)
                {
                    return Enumerable.Empty<ILayer>();
                }
                var layers = Map.GetAllLayers(false);
                return LayerFilter != null ? layers.Where(LayerFilter) : layers;
            }
        }

        public virtual void OnMouseDown(Coordinate worldPosition, MouseEventArgs e)
        {
        }

        public virtual void OnMouseMove(Coordinate worldPosition, MouseEventArgs e)
        {
        }

        public virtual void OnMouseUp(Coordinate worldPosition, MouseEventArgs e)
        {
        }

        public virtual void OnMouseWheel(Coordinate worldPosition, MouseEventArgs e)
        {
        }

        public virtual void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
        }

        public virtual void Render(Graphics graphics, IMap map)
        {
        }

        public virtual IEnumerable<MapToolContextMenuItem> GetContextMenuItems(Coordinate worldPosition)
        {
            return Enumerable.Empty<MapToolContextMenuItem>();
        }

        public virtual void Execute()
        {
        }

        public virtual void Cancel()
        {
            IsBusy = false;
        }

        public virtual void ActiveToolChanged(IMapTool newTool)
        {
        }

        /// <summary>
        /// Called when the tool was activated or deactivated; a deactivated tool stops what it does.
        /// </summary>
        protected virtual void OnActiveChanged()
        {
            if (!isActive && IsBusy)
            {
                Cancel();
            }
        }

        /// <summary>
        /// The size of a number of screen pixels in world units.
        /// </summary>
        protected double ImageToWorld(float pixels)
        {
            return Map != null ? pixels * Map.PixelWidth : pixels;
        }

        /// <summary>
        /// Redraws the control so what the tool draws shows.
        /// </summary>
        protected void Invalidate()
        {
            if (MapControl != null)
            {
                MapControl.Invalidate();
            }
        }

        public override string ToString()
        {
            return Name ?? GetType().Name;
        }
    }
}
