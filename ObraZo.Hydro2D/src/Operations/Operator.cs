/*
 * Enumerates three named operator choices that spatial operations can carry.
 */
namespace ObraZo.Hydro2D.Operations
{
    public enum Operator
    {
        Overwrite,
        Add,
        Multiply
    }
}
