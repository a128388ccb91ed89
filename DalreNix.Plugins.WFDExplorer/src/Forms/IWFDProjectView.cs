using System;
using ObraZo.Controls;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;

namespace DalreNix.Plugins.WFDExplorer.Forms
{
    /// <summary>
    /// Interface for a view with a WFD project set.
    /// </summary>
    public interface IWFDProjectView : IView, IDisposable
    {
        /// <summary>
        /// WFD project to show.
        /// </summary>
        IWFDProject WFDProject { get; set; }
    }
}
