/*
 * Adds the editable name and full name of a point source to the shared source view, ordered after
 * emission type and emissions.
 */
using System.ComponentModel;
using ObraZo.Utils;
using DalreNix.Plugins.WFDExplorer.DataObjects.Emissions;

namespace DalreNix.Plugins.WFDExplorer.PropertyObjects.Emissions
{
    [DisplayName("Point source")]
    public class PointSourceProperties : ISourceProperties<PointSource>
    {
        [DisplayName("Name")]
        [Description("Name")]
        [Category("General")]
        [PropertyOrder(3)]
        public string Name
        {
            get { return data.Name; }
            // Edits are written directly to the wrapped point source.
            set { data.Name = value; }
        }

        [DisplayName("Full name")]
        [Description("Full name")]
        [Category("General")]
        [PropertyOrder(4)]
        public string LongName
        {
            get { return data.LongName; }
            set { data.LongName = value; }
        }

        public override string ToString()
        {
            // The point source's name serves as its label in the grid.
            return data.Name;
        }
    }
}
