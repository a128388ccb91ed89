namespace ObraZo.Functions.Generic
{
    /// <summary>
    /// A variable that can make a value to add next (e.g. for a new row of a table).
    /// </summary>
    internal interface INextValueSource
    {
        object GetNextValue();
    }
}
