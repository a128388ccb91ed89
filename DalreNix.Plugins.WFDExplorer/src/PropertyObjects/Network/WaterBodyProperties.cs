/*
 * Exposes a WaterBody's four string attributes to a property grid under the General category in a
 * fixed order from 1 to 4. Each getter and setter passes straight through to the wrapped data
 * object, so edits go through the water body's aspect-backed setters.
 */
using System.ComponentModel;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Network;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Network
{
    [DisplayName("Water body")]
    public class WaterBodyProperties : ObjectProperties<WaterBody>
    {
        [DisplayName("Name")]
        [Description("Name")]
        [PropertyOrder(1)]
        [Category("General")]
        public string Name
        {
            get { return data.Name; }
            set { data.Name = value; }
        }

        [Description("Status")]
        [DisplayName("Status")]
        [Category("General")]
        [PropertyOrder(2)]
        public string Status
        {
            get { return data.Status; }
            set { data.Status = value; }
        }

        [Category("General")]
        [PropertyOrder(3)]
        [DisplayName("Shape id")]
        [Description("Shape id")]
        public string ShapeID
        {
            get { return data.ShapeID; }
            set { data.ShapeID = value; }
        }

        /// <summary>
        /// Named Owner here, but it reads and writes the water body's OwnerID.
        /// </summary>
        [DisplayName("Owner id")]
        [Description("Owner id")]
        [PropertyOrder(4)]
        [Category("General")]
        public string Owner
        {
            get { return data.OwnerID; }
            set { data.OwnerID = value; }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
