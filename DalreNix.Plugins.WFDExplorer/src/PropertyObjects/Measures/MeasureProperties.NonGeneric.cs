/*
 * Property-grid view of an IMeasureDefinition. Id and Name read and write the definition's Name
 * and LongName directly, while Objects and Variables show its summary strings read-only.
 * PropertySorter orders the four properties by PropertyOrder.
 */
using System.ComponentModel;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Measures;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Measures
{
    [TypeConverter(typeof(PropertySorter))]
    [DisplayName("Measure")]
    public class MeasureProperties
    {
        private readonly IMeasureDefinition measureDefinition;

        public MeasureProperties(IMeasureDefinition measureDefinition)
        {
            this.measureDefinition = measureDefinition;
        }

        /// <summary>
        /// Shown as "Id" although it maps to the definition's Name; the grid label and the member
        /// name differ on purpose of display only.
        /// </summary>
        [PropertyOrder(1)]
        [Description("The short name (abbreviation) of the measure")]
        [DisplayName("Id")]
        [Category("General")]
        public string Name
        {
            get { return measureDefinition.Name; }
            // Writes straight through to the definition; no check or copy happens here.
            set { measureDefinition.Name = value; }
        }

        [DisplayName("Name")]
        [PropertyOrder(2)]
        [Category("General")]
        [Description("The full name of the measure")]
        public string LongName
        {
            get { return measureDefinition.LongName; }
            set { measureDefinition.LongName = value; }
        }

        [DisplayName("Objects")]
        [Category("General")]
        [PropertyOrder(3)]
        [Description("Objects selected for the measure")]
        public string ObjectsInfo
        {
            // No setter, so the grid offers this value read-only; the text comes entirely from the
            // definition.
            get { return measureDefinition.ObjectsInfo; }
        }

        [Category("General")]
        [Description("Variables selected for the measure")]
        [PropertyOrder(4)]
        [DisplayName("Variables")]
        public string VariableInfo
        {
            get { return measureDefinition.VariableInfo; }
        }

        /// <summary>
        /// Uses the short name, the same value the grid shows as Id, as the object's text.
        /// </summary>
        public override string ToString()
        {
            return measureDefinition.Name;
        }
    }
}
