/*
 * Shows a WFD project as a folder node with its own icon, refuses dragging and dropping, and
 * accepts a rename only when the new name is a valid file name.
 */
using ObraZo.Controls;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Shell.Gui.Swf;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;
using DalreNix.Plugins.ProjectExplorer.NodePresenters;
using ObraZo.Utils.IO;

namespace DalreNix.Plugins.WFDExplorer.NodePresenters
{
    public class WFDProjectNodePresenter : FolderNodePresenter
    {
        public WFDProjectNodePresenter(GuiPlugin guiPlugin) : base(guiPlugin) {}

        /// <summary>
        /// Narrows the node type this presenter handles to WFDProject.
        /// </summary>
        public override System.Type NodeTagType
        {
            get { return typeof(WFDProject); }
        }

        public override void UpdateNode(ITreeNode parentNode, ITreeNode node, Folder folder)
        {
            // The base update runs first, so the project icon replaces the folder icon it sets.
            base.UpdateNode(parentNode, node, folder);
            node.Image = Properties.Resources.WFDProject;
        }

        public override DragOperations CanDrag(Folder nodeData)
        {
            return DragOperations.None;
        }

        public override DragOperations CanDrop(object item, ITreeNode sourceNode, ITreeNode targetNode, DragOperations validOperations)
        {
            return DragOperations.None;
        }

        public override bool CanRenameNodeTo(ITreeNode node, string newName)
        {
            // A rejected name is logged as an error and the rename is refused; any name that
            // passes the file-name check is accepted.
            if (!FileUtils.IsValidFileName(newName))
            {
                log.ErrorFormat("The name {0} is not a valid model name. It contains invalid characters.", newName);
                return false;
            }

            return true;
        }
    }
}
