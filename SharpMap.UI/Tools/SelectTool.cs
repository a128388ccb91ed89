/*
 * Keeps a selection of features picked on the map and lets the user drag or delete them through
 * feature interactors. Three collections stay in step: selection holds the features in selection
 * order, selectedLayers the layer each came from, and interactors the editors created for those on
 * editable layers. Only AddToSelection, RemoveFromSelection and ClearWithoutEvent change them. A
 * mouse press either starts a drag on an already selected feature or changes the selection; moves
 * feed the drag to its interactor, and the release ends it and refreshes the selection. Public
 * changes raise SelectionChanged once per action through OnSelectionChanged, which also redraws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GeoAPI.Extensions.Feature;
using GeoAPI.Geometries;
using NetTopologySuite.Extensions.Geometries;
using SharpMap.Api;
using SharpMap.Api.Editors;
using SharpMap.Api.Layers;
using SharpMap.Layers;
using SharpMap.Rendering;
using SharpMap.UI.Mapping;

namespace SharpMap.UI.Tools
{
    /// <summary>
    /// Selects features of the visible, selectable layers by clicking them (with Ctrl the clicked
    /// feature is added to or taken from the selection). A selected feature whose layer has a
    /// feature editor is edited through its interactor: dragged with the mouse, deleted with the
    /// Delete key. The selection is drawn over the map.
    /// </summary>
    public class SelectTool : MapTool
    {
        private readonly List<IFeature> selection = new List<IFeature>();
        /// <summary>
        /// May map a feature to null when it was added without a layer or none was found for it.
        /// </summary>
        private readonly Dictionary<IFeature, ILayer> selectedLayers = new Dictionary<IFeature, ILayer>();
        private readonly List<IFeatureInteractor> interactors = new List<IFeatureInteractor>();
        /// <summary>
        /// Non-null only between a press that started a drag and its release or Cancel. dragStart
        /// tells a click from a drag, and dragLast is used to send increments.
        /// </summary>
        private IFeatureInteractor draggedInteractor;
        private Coordinate dragStart;
        private Coordinate dragLast;

        public SelectTool()
        {
            Name = "select";
            Tolerance = 4;
            CanSelect = true;
            CanDelete = true;
            CanMove = true;
        }

        /// <summary>
        /// Features may be selected by clicking them.
        /// </summary>
        public bool CanSelect { get; set; }

        /// <summary>
        /// Selected features may be deleted (with the Delete key).
        /// </summary>
        public bool CanDelete { get; set; }

        /// <summary>
        /// Selected features may be dragged to another place.
        /// </summary>
        public bool CanMove { get; set; }

        public event EventHandler SelectionChanged;

        /// <summary>
        /// Distance in pixels within which a click hits a feature.
        /// </summary>
        public int Tolerance { get; set; }

        public IEnumerable<IFeature> Selection
        {
            get { return selection; }
        }

        /// <summary>
        /// The interactors of the selected features that have one.
        /// </summary>
        public IEnumerable<IFeatureInteractor> SelectedFeatureInteractors
        {
            get { return interactors; }
        }

        public void Clear()
        {
            // No event is raised when nothing was selected.
            if (selection.Count == 0)
            {
                return;
            }
            ClearWithoutEvent();
            OnSelectionChanged();
        }

        /// <summary>
        /// Adds the features to the selection (each selected in the first layer of the map that holds it).
        /// </summary>
        public void AddSelection(IEnumerable<IFeature> features)
        {
            var added = false;
            // ToList reads the input once. Each added feature is in selection before the next
            // check, so a feature listed twice is added only once. One event covers the whole
            // batch, and none is raised if nothing new was added.
            foreach (var feature in features.ToList())
            {
                if (feature == null || selection.Contains(feature))
                {
                    continue;
                }
                // FindLayer may give null; the feature is then selected without a layer and
                // without an interactor.
                var layer = FindLayer(feature);
                AddToSelection(feature, layer);
                added = true;
            }
            if (added)
            {
                OnSelectionChanged();
            }
        }

        public void AddSelection(ILayer layer, IFeature feature)
        {
            if (feature == null || selection.Contains(feature))
            {
                return;
            }
            // Unlike the batch overload, the given layer is used as is, without checking that it
            // holds the feature.
            AddToSelection(feature, layer);
            OnSelectionChanged();
        }

        /// <summary>
        /// Drops the selected features that are no longer in their layer, and draws the selection anew.
        /// </summary>
        public void RefreshSelection()
        {
            // Collected into a list first, because RemoveFromSelection changes the list being
            // enumerated.
            var removed = selection.Where(f => !IsInLayer(f)).ToList();
            foreach (var feature in removed)
            {
                RemoveFromSelection(feature);
            }
            if (removed.Count > 0)
            {
                OnSelectionChanged();
            }
            // Redraws even when nothing was removed, so changed geometry is shown again.
            Invalidate();
        }

        /// <summary>
        /// The features of the selectable, visible layers within <see cref="Tolerance"/> pixels of
        /// the position, with their layers; the top layer first.
        /// </summary>
        public IEnumerable<KeyValuePair<ILayer, IFeature>> FindFeatures(Coordinate worldPosition)
        {
            if (Map == null)
            {
                return Enumerable.Empty<KeyValuePair<ILayer, IFeature>>();
            }
            // The search square reaches marge = ImageToWorld(Tolerance) to each side of the point.
            // Example: a marge of 2 around (100, 50) gives the envelope 98..102 by 48..52.
            var marge = ImageToWorld(Tolerance);
            var box = new Envelope(worldPosition.X - marge, worldPosition.X + marge, worldPosition.Y - marge, worldPosition.Y + marge);
            var boxGeometry = GeometryHelper.ToPolygon(box);

            // GetFeatures(box) narrows the candidates, and Hits then tests each map geometry
            // against the square. ToList evaluates the query once, so callers can enumerate the
            // result repeatedly.
            return Map.GetAllLayers(false)
                      .Where(l => l.Visible && l.Selectable && IsShown(l))
                      .SelectMany(l => l.GetFeatures(box)
                                        .Where(f => Hits(l, f, boxGeometry))
                                        .Select(f => new KeyValuePair<ILayer, IFeature>(l, f)))
                      .ToList();
        }

        public override void OnMouseDown(Coordinate worldPosition, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || Map == null || !CanSelect)
            {
                return;
            }

            var hit = FindFeatures(worldPosition).ToList();

            // pressing on a selected feature that can be moved starts dragging it
            var hitSelected = hit.FirstOrDefault(h => selection.Contains(h.Value));
            // Holding Ctrl skips dragging, so a selected feature can be toggled off instead.
            if (hitSelected.Value != null && (Control.ModifierKeys & Keys.Control) == 0)
            {
                if (!CanMove)
                {
                    return;
                }
                // Only the first interactor of that feature that allows moving is used. When there
                // is none, the press does nothing and the selection stays as it is.
                draggedInteractor = interactors.FirstOrDefault(i => i.SourceFeature == hitSelected.Value && i.AllowMove());
                if (draggedInteractor != null)
                {
                    draggedInteractor.Start();
                    dragStart = worldPosition;
                    dragLast = worldPosition;
                    // IsBusy stays true until the release or Cancel.
                    IsBusy = true;
                }
                return;
            }

            if ((Control.ModifierKeys & Keys.Control) != 0)
            {
                if (hit.Count == 0)
                {
                    return;
                }
                // With Ctrl, only the top hit is toggled; features beneath it are left alone.
                var first = hit[0];
                if (selection.Contains(first.Value))
                {
                    RemoveFromSelection(first.Value);
                }
                else
                {
                    AddToSelection(first.Value, first.Key);
                }
                OnSelectionChanged();
                return;
            }

            // A plain click replaces the selection with the top hit, or clears it when nothing is
            // hit; the event is raised in both cases.
            ClearWithoutEvent();
            if (hit.Count > 0)
            {
                AddToSelection(hit[0].Value, hit[0].Key);
            }
            OnSelectionChanged();
        }

        public override void OnMouseMove(Coordinate worldPosition, MouseEventArgs e)
        {
            if (draggedInteractor == null || e.Button != MouseButtons.Left)
            {
                return;
            }
            // The interactor gets the increment since the last move, not the total. Example: a
            // press at (10, 10) followed by moves to (12, 10) and then (15, 11) sends (2, 0) and
            // then (3, 1).
            draggedInteractor.MoveTracker(worldPosition.X - dragLast.X, worldPosition.Y - dragLast.Y);
            dragLast = worldPosition;
            Invalidate();
        }

        public override void OnMouseUp(Coordinate worldPosition, MouseEventArgs e)
        {
            if (draggedInteractor == null)
            {
                return;
            }
            // Cleared before Stop or Cancel, so a later move no longer drags.
            var interactor = draggedInteractor;
            draggedInteractor = null;
            IsBusy = false;
            // A release exactly where the press happened counts as a click, so the tracker changes
            // are undone instead of kept.
            if (dragStart.X == worldPosition.X && dragStart.Y == worldPosition.Y)
            {
                interactor.Cancel();
            }
            else
            {
                interactor.Stop();
            }
            // Stop may have changed or removed features. The refresh drops those no longer in
            // their layers and redraws.
            RefreshSelection();
        }

        public override void OnKeyDown(KeyEventArgs e)
        {
            // Keys act only while the tool is active.
            if (!IsActive)
            {
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                // Cancel runs first, so a drag in progress is undone before its interactor is
                // cleared along with the selection.
                Cancel();
                Clear();
                return;
            }
            if (e.KeyCode == Keys.Delete)
            {
                DeleteSelection();
            }
        }

        /// <summary>
        /// Deletes the selected features whose interactors allow it.
        /// </summary>
        public void DeleteSelection()
        {
            // Interactors exist only for selected features on editable layers, so features without
            // one are never deleted here.
            var deletable = interactors.Where(i => i.AllowDeletion()).ToList();
            if (!CanDelete || deletable.Count == 0)
            {
                return;
            }
            foreach (var interactor in deletable)
            {
                interactor.Delete();
            }
            // Deleted features are no longer in their layer, so the refresh removes them from the
            // selection and raises the event.
            RefreshSelection();
        }

        public override void Cancel()
        {
            // Undoes the tracker changes of a drag in progress.
            if (draggedInteractor != null)
            {
                draggedInteractor.Cancel();
                draggedInteractor = null;
            }
            base.Cancel();
            Invalidate();
        }

        public override void Render(Graphics graphics, IMap map)
        {
            if (selection.Count == 0)
            {
                return;
            }
            // Semi-transparent magenta: the outline has alpha 220 and is 3 pixels wide, and the
            // fill has alpha 60.
            using (var pen = new Pen(Color.FromArgb(220, Color.Magenta), 3))
            using (var fill = new SolidBrush(Color.FromArgb(60, Color.Magenta)))
            {
                foreach (var feature in selection)
                {
                    ILayer layer;
                    // A feature without a recorded layer leaves layer null, and GetMapGeometry
                    // receives it as is.
                    selectedLayers.TryGetValue(feature, out layer);
                    var geometry = MapGeometries.GetMapGeometry(layer, feature);
                    if (geometry == null)
                    {
                        continue;
                    }
                    MapGeometries.Draw(graphics, map, geometry, pen, fill);
                    MapGeometries.DrawTrackers(graphics, map, geometry);
                }
            }
        }

        protected override void OnActiveChanged()
        {
            base.OnActiveChanged();
            Invalidate();
        }

        private void OnSelectionChanged()
        {
            // The redraw is requested before the handlers run.
            Invalidate();
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        private void AddToSelection(IFeature feature, ILayer layer)
        {
            selection.Add(feature);
            selectedLayers[feature] = layer;
            // An interactor is created only for a known, writable layer with a feature editor; the
            // feature is selected either way.
            if (layer != null && layer.FeatureEditor != null && !layer.ReadOnly)
            {
                var interactor = layer.FeatureEditor.CreateInteractor(layer, feature);
                if (interactor != null)
                {
                    interactors.Add(interactor);
                }
            }
        }

        private void RemoveFromSelection(IFeature feature)
        {
            selection.Remove(feature);
            selectedLayers.Remove(feature);
            // Drops every interactor of the feature, not only the first.
            interactors.RemoveAll(i => i.SourceFeature == feature);
        }

        private void ClearWithoutEvent()
        {
            selection.Clear();
            selectedLayers.Clear();
            interactors.Clear();
        }

        private ILayer FindLayer(IFeature feature)
        {
            if (Map == null)
            {
                return null;
            }
            // Returns the first layer whose data source holds the feature, in the order given by
            // GetAllLayers(false).
            return Map.GetAllLayers(false).FirstOrDefault(l => l.DataSource != null && l.DataSource.Contains(feature));
        }

        private bool IsInLayer(IFeature feature)
        {
            ILayer layer;
            if (!selectedLayers.TryGetValue(feature, out layer) || layer == null)
            {
                // With no recorded layer, the feature counts as present when any layer of the map
                // holds it.
                return FindLayer(feature) != null;
            }
            // A layer without a data source is taken to still hold the feature.
            return layer.DataSource == null || layer.DataSource.Contains(feature);
        }

        private static bool IsShown(ILayer layer)
        {
            // a layer inside a hidden group layer is not shown
            var map = layer.Map;
            if (map == null)
            {
                return true;
            }
            // Only group layers that list this layer directly in Layers are checked.
            return !map.GetAllLayers(true).OfType<IGroupLayer>().Any(g => !g.Visible && g.Layers.Contains(layer));
        }

        private static bool Hits(ILayer layer, IFeature feature, IGeometry box)
        {
            var geometry = MapGeometries.GetMapGeometry(layer, feature);
            // A feature without a map geometry is never hit.
            return geometry != null && geometry.Intersects(box);
        }
    }
}
