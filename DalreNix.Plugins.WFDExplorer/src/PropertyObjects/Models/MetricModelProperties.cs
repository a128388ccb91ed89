/*
 * Presents an assessment model under that caption, with a hidden Name and a ToString that both
 * return an empty string.
 */
using System.ComponentModel;
using ObraZo.Shell.Gui;
using DalreNix.Plugins.WFDExplorer.Models;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Models
{
    [DisplayName("Assessment model")]
    public class MetricModelProperties : ObjectProperties<MetricModel>
    {
        [Browsable(false)]
        public string Name
        {
            get { return ""; }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
