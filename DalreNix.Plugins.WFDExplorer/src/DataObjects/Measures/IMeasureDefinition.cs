/*
 * Common contract for measure definitions: long identity, a name, cloning, a settable long name
 * and two read-only info texts.
 */
using System;
using ObraZo.Utils;
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures
{
    public interface IMeasureDefinition : IUnique<long>, INameable, ICloneable
    {
        string LongName { get; set; }
        string VariableInfo { get; }
        string ObjectsInfo { get; }
    }
}
