/*
 * Labels each TextDocumentFromFile tree node with the document's name and a fixed text-document
 * icon.
 */
using ObraZo.Controls;
using ObraZo.Controls.Swf.TreeViewControls;
using ObraZo.Utils;
using DalreNix.Plugins.CommonTools.Gui.Properties;

namespace DalreNix.Plugins.CommonTools.Gui.Forms
{
    public class TextDocumentFromFileNodePresenter : TreeViewNodePresenterBase<TextDocumentFromFile>
    {
        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, TextDocumentFromFile nodeData)
        {
            // nodeData is used without a null check, so a null document makes this throw.
            node.Text = nodeData.Name;
            node.Image = Resources.TextDocument;
        }
    }
}
