/*
 * Read-only property-grid view of a measure cost report. It shows the report type through its enum
 * description and the rate as a percentage.
 */
using System.ComponentModel;
using DalreNix.Plugins.WFDExplorer.DataObjects.MeasureCosts;
using ObraZo.Shell.Gui;
using ObraZo.Utils;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.MeasureCosts
{
    [DisplayName("Measure costs")]
    public class MeasureCostReportProperties : ObjectProperties<MeasureCostReport>
    {
        /// <summary>
        /// Needed to make this object appear as an empty group
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get { return ""; }
        }

        [Description("The measure cost report type (individual measures or measure collections)")]
        [Category("General")]
        [PropertyOrder(1)]
        [DisplayName("Report type")]
        [TypeConverter(typeof(EnumDescriptionAttributeTypeConverter))]
        public MeasureCostReportType MeasureCostReportType
        {
            get { return data.MeasureCostReportType; }
        }

        [Description("The rate that is applied during calculation of the measure cost report results")]
        [PropertyOrder(2)]
        [Category("General")]
        [DisplayName("Rate")]
        public float Rate
        {
            // The rate is stored as a fraction and shown as a percent, so 0.04 displays as 4,
            // subject to float rounding. There is no setter.
            get { return data.Rate * 100.0f; }
        }
        
        public override string ToString()
        {
            return "";
        }
    }
}
