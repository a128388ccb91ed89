using System.Collections.Generic;

namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// A model made of other models (shown in the model designer).
    /// </summary>
    public interface ICompositeModel : IModel
    {
        IEnumerable<IModel> Models { get; }
    }
}
