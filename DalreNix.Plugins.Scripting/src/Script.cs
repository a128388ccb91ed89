using ObraZo.Utils;
using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;

namespace DalreNix.Plugins.Scripting
{
    /// <summary>
    /// A Python script kept in the project: its name and code.
    /// </summary>
    [Entity(FireOnCollectionChange = false)]
    public class Script : Unique<long>, INameable
    {
        public Script()
        {
            Code = "";
        }

        public virtual string Name { get; set; }

        public virtual string Code { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
