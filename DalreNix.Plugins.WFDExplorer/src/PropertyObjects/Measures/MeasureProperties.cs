/*
 * Property-grid view of any measure definition, with editable short and long names and read-only
 * text describing the objects and variables selected for the measure. The properties are ordered
 * from 1 to 4 under General.
 */
using System.ComponentModel;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Measures
{
    /// <summary>
    /// Properties class for <see cref="IMeasureDefinition"/>
    /// </summary>
    [DisplayName("Measure")]
    public class MeasureProperties<T> : ObjectProperties<T> where T:IMeasureDefinition
    {
        /// <summary>
        /// The grid shows the definition's Name under the label Id, and its LongName under the
        /// label Name below.
        /// </summary>
        [Description("The short name (abbreviation) of the measure")]
        [DisplayName("Id")]
        [PropertyOrderAttribute(1)]
        [Category("General")]
        public string Name
        {
            get
            {
                return data.Name;
            }
            set
            {
                data.Name = value;
            }
        }

        [DisplayName("Name")]
        [Description("The full name of the measure")]
        [PropertyOrderAttribute(2)]
        [Category("General")]
        public string LongName
        {
            get
            {
                return data.LongName;
            }
            set
            {
                data.LongName = value;
            }
        }

        [DisplayName("Objects")]
        [PropertyOrderAttribute(3)]
        [Description("Objects selected for the measure")]
        [Category("General")]
        public string ObjectsInfo
        {
            // Read-only; the text comes as prepared by the definition.
            get { return data.ObjectsInfo; }
        }

        [Category("General")]
        [DisplayName("Variables")]
        [Description("Variables selected for the measure")]
        [PropertyOrderAttribute(4)]
        public string VariableInfo
        {
            get { return data.VariableInfo; }
        }

        /// <summary>
        /// The caption uses the short name, not the long one.
        /// </summary>
        public override string ToString()
        {
            return data.Name;
        }
    }
}
