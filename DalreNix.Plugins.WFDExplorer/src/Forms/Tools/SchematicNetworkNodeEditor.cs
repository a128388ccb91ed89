/*
 * Node editor for schematic network features that hands its converter, layer, feature, style and
 * editable object straight to NodeEditor and changes only the deletion rule.
 */
using DalreNix.Plugins.NetworkEditor;
using DalreNix.Plugins.NetworkEditor.Editors;
using ObraZo.Utils.Editing;
using ObraZo.Controls;
using GeoAPI.Extensions.Feature;
using SharpMap.Layers;
using SharpMap.Styles;
using SharpMap.UI.Editors;

namespace DalreNix.Plugins.WFDExplorer.Forms.Tools
{
    public class SchematicNetworkNodeEditor : NodeEditor
    {
        public SchematicNetworkNodeEditor(ICoordinateConverter coordinateConverter, ILayer layer, IFeature feature, VectorStyle vectorStyle, IEditableObject editableObject) : base(coordinateConverter, layer, feature, vectorStyle, editableObject) { }

        /// <summary>
        /// Answers true unconditionally, so this editor's deletion check does not depend on the
        /// node being edited.
        /// </summary>
        protected override bool AllowDeletionCore()
        {
            return true;
        }
    }
}
