/*
 * Exposes the scale-bar settings of a gradient theme range tool as property-grid entries: minimum,
 * maximum, font, number of decimals and tick count, all in one scale-bar category. It builds on
 * LayoutComponentToolProperties, whose Data holds the tool, so the anchor and transparency entries
 * appear alongside these. Every property here reads and writes the tool directly, so an edit in
 * the grid changes the tool at once, with no copy and no validation.
 */
using System.Drawing;
using DalreNix.Plugins.SharpMapGis.Gui.Properties;
using ObraZo.Shell.Gui;
using ObraZo.Utils;
using SharpMap.UI.Tools;
using SharpMap.UI.Tools.Decorations;

namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.GridProperties
{
    public class GradientThemeRangeToolProperties : LayoutComponentToolProperties 
    {
        /// <summary>
        /// The "as" cast gives null when Data is empty or holds another kind of
        /// LayoutComponentTool, and every accessor below would then throw NullReferenceException.
        /// </summary>
        private GradientThemeRangeTool Tool { get { return this.Data as GradientThemeRangeTool; } }

        [ResourcesCategoryAttribute(typeof(ObraZo.Shell.Core.Properties.Resources), "Category_Scale_bar")]
        [ResourcesDisplayName(typeof(ObraZo.Shell.Core.Properties.Resources), "DisplayName_Minimum_value")]
        public double Min
        {
            get { return Tool.Min; }
            // Min and Max are set independently, so nothing here stops Min from being greater than
            // Max.
            set { Tool.Min = value; }
        }

        [ResourcesCategoryAttribute(typeof(ObraZo.Shell.Core.Properties.Resources), "Category_Scale_bar")]
        [ResourcesDisplayName(typeof(ObraZo.Shell.Core.Properties.Resources), "DisplayName_Maximum_value")]
        public double Max
        {
            get { return Tool.Max; }
            set { Tool.Max = value; }
        }

        [ResourcesDisplayName(typeof(ObraZo.Shell.Core.Properties.Resources), "DisplayName_Font")]
        [ResourcesCategoryAttribute(typeof(ObraZo.Shell.Core.Properties.Resources), "Category_Scale_bar")]
        public Font Font
        {
            get { return Tool.Font; }
            set { Tool.Font = value; }
        }
        
        [ResourcesDisplayName(typeof(ObraZo.Shell.Core.Properties.Resources), "DisplayName_Number_of_decimals")]
        [ResourcesCategoryAttribute(typeof(ObraZo.Shell.Core.Properties.Resources), "Category_Scale_bar")]
        public int NumberOfDecimals
        {
            get { return Tool.NumberOfDecimals; }
            set { Tool.NumberOfDecimals = value; }
        }

        [ResourcesDisplayName(typeof(ObraZo.Shell.Core.Properties.Resources), "DisplayName_Number_of_tick_marks")]
        [ResourcesCategoryAttribute(typeof(ObraZo.Shell.Core.Properties.Resources), "Category_Scale_bar")]
        public int NumberOfClasses
        {
            get { return Tool.NumberOfClasses; }
            set { Tool.NumberOfClasses = value; }
        }
    }
}
