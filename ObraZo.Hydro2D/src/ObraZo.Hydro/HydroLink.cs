using ObraZo.Utils.Aop;
using ObraZo.Utils.Data;

namespace ObraZo.Hydro
{
    /// <summary>
    /// A link between two objects of hydro regions.
    /// </summary>
    [Entity]
    public class HydroLink : Unique<long>
    {
    }
}
