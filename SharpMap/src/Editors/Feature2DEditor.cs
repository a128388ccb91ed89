using ObraZo.Utils.Editing;

namespace SharpMap.Editors
{
    /// <summary>
    /// Editor of two-dimensional features (shapes drawn on the map, such as the masks of spatial
    /// operations); edits go through the given object's edit actions, when given.
    /// </summary>
    public class Feature2DEditor : FeatureEditor
    {
        public Feature2DEditor(IEditableObject editableObject)
        {
            EditableObject = editableObject;
        }

        public virtual IEditableObject EditableObject { get; private set; }
    }
}
