using ObraZo.Functions;

namespace DalreNix.Plugins.CommonTools.Functions
{
    /// <summary>
    /// Attributes (name, location, unit, ...) an importer sets on a function it makes.
    /// </summary>
    public interface IFunctionAttributes
    {
        /// <summary>
        /// Sets the name, and what the name tells of the other attributes.
        /// </summary>
        void SetName(string name);

        void SetToFunction(IFunction function);
    }
}
