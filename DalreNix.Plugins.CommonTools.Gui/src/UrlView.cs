/*
 * Shows a Url as an editable address line above an embedded web browser. Setting Data fills the
 * address line and opens the page. Pressing Enter writes the typed address into the Url's Path and
 * opens it again, so an edit changes the data object itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Utils;

namespace DalreNix.Plugins.CommonTools.Gui.Forms
{
    /// <summary>
    /// Browser of a web link: its address (editable) and the page.
    /// </summary>
    public class UrlView : UserControl, IView
    {
        private readonly TextBox addressTextBox;
        private readonly WebBrowser webBrowser;
        private Url url;

        public UrlView()
        {
            addressTextBox = new TextBox { Dock = DockStyle.Top };
            addressTextBox.KeyDown += (s, e) =>
                                          {
                                              // With no Url set, Enter does nothing, since no
                                              // object is there to take the typed address.
                                              if (e.KeyCode == Keys.Enter && url != null)
                                              {
                                                  url.Path = addressTextBox.Text;
                                                  Navigate();
                                              }
                                          };
            webBrowser = new WebBrowser { Dock = DockStyle.Fill };
            // The browser is added before the address box because WinForms docks the last added
            // control first. The box takes the top strip and the browser fills what is left.
            Controls.Add(webBrowser);
            Controls.Add(addressTextBox);
        }

        public object Data
        {
            get { return url; }
            set
            {
                url = (Url) value;
                addressTextBox.Text = url != null ? url.Path : "";
                Navigate();
            }
        }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        public void EnsureVisible(object item)
        {
        }

        private void Navigate()
        {
            // A null or empty path leaves the browser on the page it already shows.
            if (url != null && !string.IsNullOrEmpty(url.Path))
            {
                webBrowser.Navigate(url.Path);
            }
        }
    }
}
