namespace ObraZo.Controls
{
    /// <summary>
    /// A view whose settings for its data (its view context) can be kept and given back.
    /// </summary>
    public interface IContextAwareView : IView
    {
        IViewContext ViewContext { get; set; }
    }
}
