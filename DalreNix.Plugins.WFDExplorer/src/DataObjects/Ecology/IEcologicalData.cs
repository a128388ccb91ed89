namespace DalreNix.Plugins.WFDExplorer.DataObjects.Ecology
{
    /// <summary>
    /// The ecological data of a surface water unit, by its ecology calculation method: decision
    /// tree data (regional knowledge rules) or ecotope data (ecotopes).
    /// </summary>
    public interface IEcologicalData
    {
    }
}
