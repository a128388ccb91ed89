/*
 * Shows one plugin as a fixed-height row with name, description, version text, image and an
 * enable/disable button. Setting Plugin or GuiPlugin calls UpdateInfo, which fills the labels,
 * replaces the cached bitmap and repaints the image box. The paint handler draws that bitmap with
 * full alpha when the plugin is active and faded when it is not. The button toggles activation,
 * through the DalreNixGui when the GuiPlugin's Gui is one, otherwise on the plugin itself, and
 * then refreshes the row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using log4net;
using DalreNix.Gui.Properties;

namespace DalreNix.Gui.Forms.PluginDialog
{
    public partial class PluginStatusControl : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (PluginStatusControl));

        private IPlugin plugin;
        /// <summary>
        /// Owned by this control: replaced on every UpdateInfo that has a plugin and disposed in
        /// Dispose.
        /// </summary>
        private Bitmap pluginBitmapImage;
        private GuiPlugin guiPlugin;

        /// <summary>
        /// With a null plugin, UpdateInfo returns at once, so the labels keep their resource text
        /// until Plugin is set.
        /// </summary>
        public PluginStatusControl() : this(null) {}

        public PluginStatusControl(IPlugin plugin)
        {
            this.plugin = plugin;

            // Must run before UpdateInfo, which writes to the labels and button created here.
            InitializeComponent();

            UpdateInfo();

            imageBox.Paint += imageBox_Paint;
        }

        public IPlugin Plugin
        {
            get { return plugin; }
            set
            {
                plugin = value;
                UpdateInfo();
            }
        }

        public GuiPlugin GuiPlugin
        {
            get { return guiPlugin; }
            set
            {
                guiPlugin = value;
                UpdateInfo();
            }
        }

        private void imageBox_Paint(object sender, PaintEventArgs e)
        {
            if (plugin == null)
            {
                return;
            }

            Graphics g = e.Graphics;
            g.Clear(Color.White);

            // Exploring ColorMatrix:
            var colorMatrix = new ColorMatrix();
            // RGB pass through unchanged; Matrix33 scales alpha, so an opaque pixel (alpha 255) of
            // an inactive plugin is drawn at about 84 over the white background.
            colorMatrix.Matrix00 = colorMatrix.Matrix11 = colorMatrix.Matrix22 = colorMatrix.Matrix44 = 1;
            colorMatrix.Matrix33 = plugin.IsActive ? 1 : 0.33f;

            var imageAttributes = new ImageAttributes();
            imageAttributes.SetColorMatrix(colorMatrix);

            if (pluginBitmapImage != null)
            {
                g.DrawImage(pluginBitmapImage,
                            new Rectangle(0, 0, pluginBitmapImage.Width, pluginBitmapImage.Height),
                            0, 0, pluginBitmapImage.Width, pluginBitmapImage.Height, GraphicsUnit.Pixel,
                            imageAttributes);
            }
        }

        private void UpdateInfo()
        {
            if (plugin == null)
            {
                return;
            }

            pluginName.Text = plugin.DisplayName;
            pluginDescription.Text = plugin.Description;
            pluginVersion.Text = string.Format("{0} (file version {1})", plugin.Version,
                                               plugin.FileFormatVersion);

            // The old bitmap is disposed before it is replaced so its GDI resources are not left
            // to the finalizer.
            if (pluginBitmapImage != null)
            {
                pluginBitmapImage.Dispose();
                pluginBitmapImage = null;
            }

            if (plugin.Image != null)
            {
                // A new Bitmap built from plugin.Image, so this control disposes only its own
                // bitmap.
                pluginBitmapImage = new Bitmap(plugin.Image);
            }
            else
            {
                log.DebugFormat(Resources.PluginStatusControl_UpdateInfo_Plugin__0__does_not_have_an_image_, plugin.DisplayName);
            }

            buttonEnable.Text = plugin.IsActive
                                    ? Resources.PluginStatusControl_UpdateInfo_Disable
                                    : Resources.PluginStatusControl_UpdateInfo_Enable;

            // Repaints at once so the alpha follows the current IsActive value.
            imageBox.Refresh();
        }

        private void buttonEnable_Click(object sender, EventArgs e)
        {
            if (plugin == null)
            {
                return;
            }

            // a gui plugin comes and goes with its views, property infos and ribbon in the gui
            var gui = guiPlugin != null ? guiPlugin.Gui as DalreNixGui : null;
            if (plugin.IsActive)
            {
                if (gui != null)
                {
                    gui.DeactivatePlugin(guiPlugin);
                }
                else
                {
                    plugin.Deactivate();
                }
                // Flips the button text and redraws the image for the new state.
                UpdateInfo();
            }
            else
            {
                if (gui != null)
                {
                    gui.ActivatePlugin(guiPlugin);
                }
                else
                {
                    plugin.Activate();
                }
                UpdateInfo();
            }
        }

        /// <summary>
        /// Releases the cached bitmap along with the designer components before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (pluginBitmapImage != null)
                {
                    pluginBitmapImage.Dispose();
                    pluginBitmapImage = null;
                }
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
