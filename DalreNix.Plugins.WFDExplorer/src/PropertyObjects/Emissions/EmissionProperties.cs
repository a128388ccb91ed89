/*
 * Wraps an Emission for the property grid and passes edits of value, removal efficiency, period
 * and year straight to it, so its change events fire.
 */
using System.ComponentModel;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Emissions
{
    [DisplayName("Emission")]
    public class EmissionProperties : ObjectProperties<Emission>
    {
        [DisplayName("Substance")]
        [Description("Substance name")]
        [Category("General")]
        [PropertyOrder(1)]
        public string SubstanceName
        {
            // There is no setter, so the substance can't be edited in the grid.
            get { return data.Substance; }
        }

        [DisplayName("Value")]
        [Description("Emission value")]
        [Category("General")]
        [PropertyOrder(2)]
        public float Value
        {
            get { return data.Value; }
            set { data.Value = value; }
        }

        [DisplayName("Removal efficiency")]
        [Description("Removal efficiency")]
        [Category("General")]
        [PropertyOrder(3)]
        public float RemovalEfficiency
        {
            get { return data.RemovalEfficiency; }
            // Emission keeps whole hundredths of a percent and truncates, so entering 12.349 reads
            // back as 12.34.
            set { data.RemovalEfficiency = value; }
        }

        [DisplayName("Period")]
        [Description("Time period of emission")]
        [Category("General")]
        [PropertyOrder(4)]
        public int Period
        {
            get { return data.Period; }
            // Emission stores the period in a byte, so values above 255 wrap: 256 becomes 0.
            set { data.Period = value; }
        }

        [DisplayName("Year")]
        [Description("Year of emission")]
        [Category("General")]
        [PropertyOrder(5)]
        public int Year
        {
            get { return data.Year; }
            set { data.Year = value; }
        }

        public override string ToString()
        {

            // The label uses the effective value after removal, in two significant digits: 1234
            // with 50 percent removal gives 617, shown as 6.2E+02.
            return data.EffectiveValue.ToString("G2") + " " + SubstanceName +
                   " (P:" + Period + " Y:" + Year + ")";
        }
    }
}
