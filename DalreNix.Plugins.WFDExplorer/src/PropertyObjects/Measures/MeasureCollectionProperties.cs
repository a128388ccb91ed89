/*
 * Property-grid view of a measure collection that lists each contained definition as an expandable
 * sub-item and uses the collection's long name as its caption.
 */
using System.ComponentModel;
using System.Linq;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;
using DalreNix.Plugins.WFDExplorer.PropertyObjects.Converters;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Measures
{
    /// <summary>
    /// Properties class for <see cref="MeasureCollection"/>
    /// </summary>
    [DisplayName("Measure collection")]
    public class MeasureCollectionProperties: MeasureProperties<MeasureCollection>
    {

        [Description("Measures")]
        [PropertyOrderAttribute(5)]
        [Category("General")]
        [DisplayName("Measures")]
        [TypeConverter(typeof(ExpandableArrayConverter))]
        public MeasureProperties<IMeasureDefinition>[] Measures
        {
            // Each read builds new wrappers around the same definitions, so edits made through a
            // wrapper change the definition itself.
            get { return data.Definitions.Select(m => new MeasureProperties<IMeasureDefinition>() {Data = m}).ToArray();}
        }

        public override string ToString()
        {
            return data.LongName;
        }

    }
}
