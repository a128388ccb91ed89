using System.Linq;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using ObraZo.Utils.Editing;
using SharpMap.Api.Editors;
using SharpMap.Api.Layers;
using SharpMap.Styles;

namespace SharpMap.Editors.Interactors
{
    /// <summary>
    /// Edits a feature of a layer on the map: drags it (all its coordinates by the same distance)
    /// and deletes it from the layer's data source. The move is shown while dragging; cancelling
    /// puts the geometry back.
    /// </summary>
    public class FeatureInteractor : IFeatureInteractor
    {
        private IGeometry startGeometry;

        public FeatureInteractor(ILayer layer, IFeature feature, VectorStyle vectorStyle, IEditableObject editableObject)
        {
            Layer = layer;
            SourceFeature = feature;
            VectorStyle = vectorStyle;
            EditableObject = editableObject;
        }

        public ILayer Layer { get; private set; }

        public IFeature SourceFeature { get; private set; }

        public VectorStyle VectorStyle { get; private set; }

        /// <summary>
        /// Object whose edit (BeginEdit/EndEdit) a move or delete is; may be null.
        /// </summary>
        public IEditableObject EditableObject { get; set; }

        public bool AllowMove()
        {
            return !Layer.ReadOnly && AllowMoveCore();
        }

        public bool AllowDeletion()
        {
            return !Layer.ReadOnly && AllowDeletionCore();
        }

        public virtual void Start()
        {
            startGeometry = SourceFeature.Geometry == null ? null : (IGeometry) SourceFeature.Geometry.Clone();
        }

        public virtual void MoveTracker(double deltaX, double deltaY)
        {
            if (SourceFeature.Geometry == null)
            {
                return;
            }
            var geometry = (IGeometry) SourceFeature.Geometry.Clone();
            foreach (var coordinate in geometry.Coordinates)
            {
                coordinate.X += deltaX;
                coordinate.Y += deltaY;
            }
            SourceFeature.Geometry = geometry;
            Layer.RenderRequired = true;
        }

        public virtual void Stop()
        {
            if (EditableObject != null)
            {
                EditableObject.BeginEdit(new DefaultEditAction("Move " + SourceFeature));
            }
            OnMoved();
            if (EditableObject != null)
            {
                EditableObject.EndEdit();
            }
            startGeometry = null;
            Layer.RenderRequired = true;
        }

        public virtual void Cancel()
        {
            if (startGeometry != null)
            {
                SourceFeature.Geometry = startGeometry;
                startGeometry = null;
            }
            Layer.RenderRequired = true;
        }

        public virtual void Delete()
        {
            if (EditableObject != null)
            {
                EditableObject.BeginEdit(new DefaultEditAction("Delete " + SourceFeature));
            }
            OnDelete();
            if (EditableObject != null)
            {
                EditableObject.EndEdit();
            }
            Layer.RenderRequired = true;
        }

        protected virtual bool AllowMoveCore()
        {
            return true;
        }

        protected virtual bool AllowDeletionCore()
        {
            return true;
        }

        /// <summary>
        /// The feature was moved (its geometry set): a derived interactor updates what hangs on it.
        /// </summary>
        protected virtual void OnMoved()
        {
        }

        /// <summary>
        /// Removes the feature from the data source of the layer.
        /// </summary>
        protected virtual void OnDelete()
        {
            var features = Layer.DataSource.Features;
            if (features.Contains(SourceFeature))
            {
                features.Remove(SourceFeature);
            }
        }
    }
}
