/*
 * Renders the folder node that holds a function's variable list, labelled as arguments or
 * variables, and offers the variables as its children.
 */
using System.Collections;
using System.Drawing;
using ObraZo.Controls;
using ObraZo.Functions;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using ObraZo.Utils.Collections.Generic;
using DalreNix.Plugins.CommonTools.Gui.Properties;

namespace DalreNix.Plugins.CommonTools.Gui.Forms.Functions
{
    public class VariablesFolderTreeViewNodePresenter : TreeViewNodePresenterBaseForPluginGui<IEventedList<IVariable>>
    {
        public VariablesFolderTreeViewNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin){}

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, IEventedList<IVariable> variables)
        {
            // The parent node's Tag must be a Function, otherwise this cast throws.
            var function = (Function)parentNode.Tag;
            
            // Reference comparison: only the exact Arguments list of the parent function gets the
            // arguments label, and any other list gets the variables label.
            node.Text = (variables == function.Arguments) ? Resources.VariablesFolderTreeViewNodePresenter_UpdateNode_Arguments : Resources.VariablesFolderTreeViewNodePresenter_UpdateNode_Variables;
            node.Image = Resources.Folder;
        }

        public override IEnumerable GetChildNodeObjects(IEventedList<IVariable> parentNodeData, ITreeNode node)
        {
            // The list itself is returned as the child collection, giving one child node per
            // variable.
            return parentNodeData;
        }
    }
}
