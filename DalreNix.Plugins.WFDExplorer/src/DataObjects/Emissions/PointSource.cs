/*
 * Models a named point emission source whose unique identifier and display text combine its name
 * with its emission type and the base description.
 */
namespace DalreNix.Plugins.WFDExplorer.DataObjects.Emissions
{
    public class PointSource : Source,ObraZo.Utils.INameable
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string longName;

        public string LongName
        {
            get { return longName; }
            set
            {
                longName = value;
            }
        }

        public override string UniqueName
        {
            get
            {
                // Without an emission type the suffix stays empty, so Name "A" gives "ps_A_".
                return "ps_" + Name + "_" + ((this.SourceEmissionType != null) ? SourceEmissionType.Name : "");
            }
        }

        public override string ToString()
        {
            return (Name != null ? Name + " - " : "") + base.ToString();
        }
    }
}
