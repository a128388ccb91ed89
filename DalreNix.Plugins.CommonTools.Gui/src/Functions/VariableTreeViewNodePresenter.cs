/*
 * Renders IVariable tree nodes with the variable's name as text and an icon chosen by whether the
 * variable is independent, and refuses renaming.
 */
using System.Drawing;
using ObraZo.Controls;
using ObraZo.Functions;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using ObraZo.Utils;
using DalreNix.Plugins.CommonTools.Gui.Properties;

namespace DalreNix.Plugins.CommonTools.Gui.Forms.Functions
{
    public class VariableTreeViewNodePresenter : TreeViewNodePresenterBaseForPluginGui<IVariable>
    {
        /// <summary>
        /// Both icons are read from resources once and shared by every node.
        /// </summary>
        private static readonly Bitmap FunctionArgumentIcon = Resources.FunctionArgument;
        private static readonly Bitmap FunctionComponentIcon = Resources.FunctionComponent;

        public VariableTreeViewNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin){}

        public override bool CanRenameNode(ITreeNode node)
        {
            return false;
        }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, IVariable variable)
        {
            // The variable must also implement INameable, otherwise this cast throws.
            node.Text = ((INameable)variable).Name;
            node.Image = variable.IsIndependent ? FunctionArgumentIcon : FunctionComponentIcon;
        }
    }
}
