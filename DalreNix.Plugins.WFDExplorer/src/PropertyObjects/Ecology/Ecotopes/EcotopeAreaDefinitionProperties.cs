/*
 * Shows an ecotope area definition in a property grid under "General". The ecotope appears as a
 * nested, read-only property object, while area and year can be edited and are passed straight
 * through to the wrapped definition. The attributes fix the labels, the descriptions and the order
 * one to three.
 */
using System.ComponentModel;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.CommonTools.Gui;
using DalreNix.Plugins.WFDExplorer.DataObjects.Ecology.Ecotopes;
using DalreNix.Plugins.WFDExplorer.Properties;
using DialogResult = System.Windows.Forms.DialogResult;
using Image = System.Drawing.Image;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology.Ecotopes
{
    [DisplayName("Ecotope area definition")]
    public class EcotopeAreaDefinitionProperties :
        ObjectProperties<EcotopeAreaDefinition>
    {
        [Category("General")]
        [Description("The ecotope")]
        [DisplayName("Ecotope")]
        [PropertyOrder(1)]
        public EcotopeProperties Ecotope
        {
            // A new EcotopeProperties wrapper is built on every read, so no wrapper is cached
            // between reads; with no setter, the ecotope can be viewed here but not swapped for
            // another.
            get
            {
                return new EcotopeProperties
                           {
                               Data = data.Ecotope
                           };
            }
        }

        [Category("General")]
        [Description("The area of the ecotope")]
        [DisplayName("Area")]
        [PropertyOrder(2)]
        public float Area
        {
            get
            {
                return data.Area;
            }
            // The value is written to the wrapped definition with no range check, so zero or
            // negative areas are stored as given.
            set
            {
                data.Area = value;
            }
        }

        [Category("General")]
        [Description("The year of the ecotope area definition")]
        [DisplayName("Year")]
        [PropertyOrder(3)]
        public int Year
        {
            get
            {
                return data.Year;
            }
            // Any integer is accepted as the year and stored without validation.
            set
            {
                data.Year = value;
            }
        }

        /// <summary>
        /// An empty string is returned, so wherever this object is shown as text nothing appears.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
