using GeoAPI.Extensions.Feature;
using SharpMap.Api.Layers;

namespace SharpMap.Api.Editors
{
    /// <summary>
    /// Changes one feature of a layer as the user edits it in the map.
    /// </summary>
    public interface IFeatureInteractor
    {
        ILayer Layer { get; }

        IFeature SourceFeature { get; }

        /// <summary>
        /// The feature may be moved.
        /// </summary>
        bool AllowMove();

        /// <summary>
        /// The feature may be deleted.
        /// </summary>
        bool AllowDeletion();

        /// <summary>
        /// Starts an edit (a move) of the feature.
        /// </summary>
        void Start();

        /// <summary>
        /// Moves the feature while it is edited (world units of the map).
        /// </summary>
        void MoveTracker(double deltaX, double deltaY);

        /// <summary>
        /// Ends the edit: the moved geometry (snapped by the snap rules) is set on the feature.
        /// </summary>
        void Stop();

        /// <summary>
        /// Ends the edit leaving the feature as it was.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Deletes the feature from its layer.
        /// </summary>
        void Delete();
    }
}
