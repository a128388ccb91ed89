/*
 * Serves as the abstract base for property-grid views of any IWaterType. It shows the name and
 * description read-only under "General", at orders 1 and 2. The wrapper is marked as
 * IWaterTypeProperties, and subclasses add their type-specific fields.
 */
using System;
using System.ComponentModel;
using ObraZo.Shell.Core;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using DalreNix.Plugins.CommonTools.Gui;
using DalreNix.Plugins.WFDExplorer.Properties;
using WFDExplorer.EcologyKnowledgeBase;
using DialogResult = System.Windows.Forms.DialogResult;
using Image = System.Drawing.Image;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Ecology
{
    [DisplayName("Water type")]
    public abstract class WaterTypeBaseProperties<T> :
        ObjectProperties<T>, IWaterTypeProperties where T : IWaterType
    {
        [Category("General")]
        [Description("Water type name")]
        [DisplayName("Name")]
        [PropertyOrder(1)]
        public String Name
        {
            get
            {
                return data.Name;
            }
        }


        [Category("General")]
        [Description("Water type description")]
        [DisplayName("Description")]
        [PropertyOrder(2)]
        public String Description
        {
            get
            {
                return data.Description;
            }
        }

        /// <summary>
        /// The water type's name is returned unchanged as the display text, with no fallback when
        /// the name is missing.
        /// </summary>
        public override string ToString()
        {
            return data.Name;
        }
    }
}
