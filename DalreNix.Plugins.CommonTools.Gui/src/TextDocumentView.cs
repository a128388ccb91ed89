/*
 * Shows a TextDocument in a docked multiline monospace text box and writes every edit straight
 * back to the document's Content. The document arrives through Data, which also sets whether the
 * box can be edited: a null or read-only document leaves it read-only.
 */
using System.Drawing;
using System.Windows.Forms;
using ObraZo.Controls;
using ObraZo.Utils;

namespace DalreNix.Plugins.CommonTools.Gui.Forms
{
    /// <summary>
    /// Text editor of a text document; a read-only document is shown only.
    /// </summary>
    public class TextDocumentView : UserControl, IView
    {
        private readonly TextBox textBox;
        private TextDocument textDocument;

        public TextDocumentView()
        {
            textBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9) };
            // Runs on every change of the box text, whether typed or set by the Data setter. An
            // empty view and a read-only document are never written to.
            textBox.TextChanged += (s, e) =>
                                       {
                                           if (textDocument != null && !textDocument.ReadOnly)
                                           {
                                               textDocument.Content = textBox.Text;
                                           }
                                       };
            Controls.Add(textBox);
        }

        public object Data
        {
            get { return textDocument; }
            set
            {
                textDocument = (TextDocument) value;
                // Setting the text fires TextChanged after textDocument already holds the new
                // document. So the content is written back to that same document, never to the
                // previous one.
                textBox.Text = textDocument != null ? textDocument.Content : "";
                textBox.ReadOnly = textDocument == null || textDocument.ReadOnly;
            }
        }

        public Image Image { get; set; }

        public ViewInfo ViewInfo { get; set; }

        public void EnsureVisible(object item)
        {
        }
    }
}
