using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using log4net;
using SharpMap.Api;
using SharpMap.Api.Layers;

namespace SharpMap.Rendering
{
    /// <summary>
    /// Draws a layer in the background: the drawing goes into an offscreen image on a worker
    /// thread, and when it is done the layer asks for a new rendering, which puts the image into
    /// the map. Drawn synchronously when asynchronous rendering is off.
    /// </summary>
    public class AsyncOffscreenRenderer : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AsyncOffscreenRenderer));

        /// <summary>
        /// The drawing of the layer with the theme and style to use.
        /// </summary>
        public delegate void RenderDelegate(Graphics g, IMap map, ITheme theme, IStyle style);

        private readonly ILayer layer;
        private readonly object syncRoot = new object();
        private Bitmap finishedImage;
        private string finishedView;
        private bool finishedNotDrawn;
        private int generation;

        public AsyncOffscreenRenderer(ILayer layer)
        {
            this.layer = layer;
        }

        public void OnRender(Graphics g, IMap map, RenderDelegate render, IStyle style, bool asynchronous)
        {
            var theme = layer.Theme != null ? (ITheme) layer.Theme.Clone() : null;
            if (!asynchronous)
            {
                render(g, map, theme, style);
                return;
            }

            var view = GetViewKey(map);
            int renderGeneration;
            lock (syncRoot)
            {
                if (finishedImage != null && finishedView == view)
                {
                    g.DrawImageUnscaled(finishedImage, 0, 0);
                    if (finishedNotDrawn)
                    {
                        // the rendering asked for after the background drawing: it is done
                        finishedNotDrawn = false;
                        return;
                    }
                }
                renderGeneration = ++generation;
            }

            var size = map.Size;
            ThreadPool.QueueUserWorkItem(state => RenderInBackground(map, size, view, render, theme, style, renderGeneration));
        }

        public void Dispose()
        {
            lock (syncRoot)
            {
                generation++;
                if (finishedImage != null)
                {
                    finishedImage.Dispose();
                    finishedImage = null;
                }
            }
        }

        private void RenderInBackground(IMap map, Size size, string view, RenderDelegate render, ITheme theme, IStyle style, int renderGeneration)
        {
            if (size.Width <= 0 || size.Height <= 0)
            {
                return;
            }
            var image = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            try
            {
                using (var g = Graphics.FromImage(image))
                {
                    g.Clear(Color.Transparent);
                    render(g, map, theme, style);
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Background rendering of layer {0} failed: {1}", layer.Name, e.Message);
                image.Dispose();
                return;
            }

            lock (syncRoot)
            {
                // a newer drawing was asked for, the view changed meanwhile, or the layer asks to
                // be drawn anew (its data changed while this one was drawn): the next one shows it
                if (renderGeneration != generation || GetViewKey(map) != view || layer.RenderRequired)
                {
                    image.Dispose();
                    return;
                }
                if (finishedImage != null)
                {
                    finishedImage.Dispose();
                }
                finishedImage = image;
                finishedView = view;
                finishedNotDrawn = true;
            }
            layer.RenderRequired = true;
        }

        private static string GetViewKey(IMap map)
        {
            return string.Format("{0}|{1}|{2}|{3}", map.Size, map.WorldLeft, map.WorldTop, map.Zoom);
        }
    }
}
