namespace ObraZo.Functions.Generic
{
    /// <summary>
    /// Makes the next value of a variable (see IVariable&lt;T&gt;.NextValueGenerator).
    /// </summary>
    public abstract class NextValueGenerator<T>
    {
        public abstract T GetNextValue();
    }
}
