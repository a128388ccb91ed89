/*
 * Rule-based measure definitions exist in two layers: typed evented lists in the generic
 * interface, untyped IList views of the same members in the base.
 */
using System.Collections;
using ObraZo.Utils.Collections.Generic;

namespace DalreNix.Plugins.WFDExplorer.DataObjects.Measures
{
    /// <summary>
    /// The generic members hide the same-named base members, so implementers must supply both the
    /// typed and the untyped view.
    /// </summary>
    public interface IRuleMeasureDefinition<TObject, TRule> : IRuleMeasureDefinition where TRule : MeasureRule
    {
        IEventedList<TObject> SelectedObjects { get; }
        IEventedList<TRule> Rules { get; }
    }

    public interface IRuleMeasureDefinition : IMeasureDefinition
    {
        IList SelectedObjects { get; }
        IList Rules { get; }
    }
}
