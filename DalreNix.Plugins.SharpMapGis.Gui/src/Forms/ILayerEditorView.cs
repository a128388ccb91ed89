using System;
using System.Collections.Generic;
using ObraZo.Controls;
using GeoAPI.Extensions.Feature;
using SharpMap.Api.Layers;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms
{
    /// <summary>
    /// A view editing the data of a map layer beside the map (a table of a coverage, ...); its
    /// selection follows the map's and the other way round.
    /// </summary>
    public interface ILayerEditorView : IView
    {
        ILayer Layer { get; set; }

        IEnumerable<IFeature> SelectedFeatures { get; set; }

        event EventHandler SelectedFeaturesChanged;

        void OnActivated();

        void OnDeactivated();
    }
}
