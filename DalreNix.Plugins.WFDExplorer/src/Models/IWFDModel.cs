/*
 * A disposable model bound to one WFD project that exposes its input and output coverages as
 * read-only sequences.
 */
using System;
using System.Collections.Generic;
using GeoAPI.Extensions.Coverages;
using DalreNix.Plugins.WFDExplorer.DataObjects.Project;

namespace DalreNix.Plugins.WFDExplorer.Models
{
    public interface IWFDModel : IDisposable
    {
        IWFDProject WFDProject { get; }

        IEnumerable<ICoverage> InputCoverages { get; }

        IEnumerable<ICoverage> OutputCoverages { get; }
    }
}
