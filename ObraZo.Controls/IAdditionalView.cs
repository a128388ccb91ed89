namespace ObraZo.Controls
{
    /// <summary>
    /// A view shown beside the main view of its data (for example a validation report of a model).
    /// </summary>
    public interface IAdditionalView : IView
    {
    }
}
