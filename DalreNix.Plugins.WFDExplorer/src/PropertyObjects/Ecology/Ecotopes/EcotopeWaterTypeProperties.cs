/*
 * Provides read-only property-grid views of ecotope water types. A generic class narrows the
 * shared water-type base so that its type argument must be an EcotopeWaterType, and it adds
 * nothing else. Two concrete views build on it and expose nitrogen and phosphorus 75th and 90th
 * quantiles from their own water-type class. One splits every quantile into a low-transparency and
 * a high-transparency value, eight properties in all, while the other has a single set of four.
 * Name, description and display text come from the base class.
 */
using System.ComponentModel;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using ObraZo.Utils.Aop;
using DalreNix.Plugins.CommonTools.Gui;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.Properties;
using DialogResult = System.Windows.Forms.DialogResult;
using Image = System.Drawing.Image;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.Ecotopes
{
    /// <summary>
    /// This class has no members; its only effect is the constraint on T, which the two views below
    /// fill with a specific ecotope water-type class.
    /// </summary>
    [DisplayName("Ecotopes water type")]
    public class EcotopeWaterTypeProperties<T> :
        WaterTypeBaseProperties<T> where T : EcotopeWaterType
    {
    }


    /// <summary>
    /// Orders 1 to 4 hold the low-transparency values, in the sequence N75, N90, P75, P90. Orders 5
    /// to 8 repeat that sequence for high transparency, so within "Quantiles" the grid groups the
    /// values by transparency level.
    /// </summary>
    [DisplayName("Ecotopes water type with transparency dependent chlorophyll")]
    public class EcotopeWaterTypeChlorophyllTransparencyProperties :
        EcotopeWaterTypeProperties<EcotopeWaterTypeChlorophyllTransparency>
    {
        [Category("Quantiles")]
        [Description("The 75th quantile N with low transparency")]
        [DisplayName("NQ75 low transparency")]
        [PropertyOrder(1)]
        public float NQ75Low
        {
            // None of these properties has a setter, so the quantiles can be read in the grid but
            // never edited through this view.
            get
            {
                return data.NQ75Low;
            }
        }

        [Category("Quantiles")]
        [Description("The 90th quantile N with low transparency")]
        [DisplayName("NQ90 low transparency")]
        [PropertyOrder(2)]
        public float NQ90Low
        {
            get
            {
                return data.NQ90Low;
            }
        }

        [Category("Quantiles")]
        [Description("The 75th quantile P with low transparency")]
        [DisplayName("PQ75 low transparency")]
        [PropertyOrder(3)]
        public float PQ75Low
        {
            get
            {
                return data.PQ75Low;
            }
        }

        [Category("Quantiles")]
        [Description("The 90th quantile P with low transparency")]
        [DisplayName("PQ90 low transparency")]
        [PropertyOrder(4)]
        public float PQ90Low
        {
            get
            {
                return data.PQ90Low;
            }
        }

        /// <summary>
        /// The high-transparency block starts at order 5, directly after the four low-transparency
        /// values.
        /// </summary>
        [Category("Quantiles")]
        [Description("The 75th quantile N with high transparency")]
        [DisplayName("NQ75 high transparency")]
        [PropertyOrder(5)]
        public float NQ75High
        {
            get
            {
                return data.NQ75High;
            }
        }

        [Category("Quantiles")]
        [Description("The 90th quantile N with high transparency")]
        [DisplayName("NQ90 high transparency")]
        [PropertyOrder(6)]
        public float NQ90High
        {
            get
            {
                return data.NQ90High;
            }
        }

        [Category("Quantiles")]
        [Description("The 75th quantile P with high transparency")]
        [DisplayName("PQ75 high transparency")]
        [PropertyOrder(7)]
        public float PQ75High
        {
            get
            {
                return data.PQ75High;
            }
        }

        [Category("Quantiles")]
        [Description("The 90th quantile P with high transparency")]
        [DisplayName("PQ90 high transparency")]
        [PropertyOrder(8)]
        public float PQ90High
        {
            get
            {
                return data.PQ90High;
            }
        }
    }


    /// <summary>
    /// Has the same four quantiles as each transparency block above, but without the low and high
    /// split, ordered 1 to 4.
    /// </summary>
    [DisplayName("Ecotopes water type with chlorophyll")]
    public class EcotopeWaterTypeChlorophyllProperties :
        EcotopeWaterTypeProperties<EcotopeWaterTypeChlorophyll>
    {
        [Category("Quantiles")]
        [Description("The 75th quantile N")]
        [DisplayName("NQ75")]
        [PropertyOrder(1)]
        public float NQ75
        {
            // Each getter returns the stored float as it is, with no rounding or unit conversion.
            get
            {
                return data.NQ75;
            }
        }

        [Category("Quantiles")]
        [Description("The 90th quantile N")]
        [DisplayName("NQ90")]
        [PropertyOrder(2)]
        public float NQ90
        {
            get
            {
                return data.NQ90;
            }
        }

        [Category("Quantiles")]
        [Description("The 75th quantile P")]
        [DisplayName("PQ75")]
        [PropertyOrder(3)]
        public float PQ75
        {
            get
            {
                return data.PQ75;
            }
        }

        [Category("Quantiles")]
        [Description("The 90th quantile P")]
        [DisplayName("PQ90")]
        [PropertyOrder(4)]
        public float PQ90
        {
            get
            {
                return data.PQ90;
            }
        }
    }
}
