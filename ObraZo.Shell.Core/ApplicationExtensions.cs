using System.Linq;
using ObraZo.Shell.Core.Extensions;
using ObraZo.Shell.Core.Workflow;

namespace ObraZo.Shell.Core
{
    /// <summary>
    /// Running activities (models) of the application through its activity runner.
    /// </summary>
    public static class ApplicationExtensions
    {
        /// <summary>
        /// Runs the activity in the background, after the activities already waiting.
        /// </summary>
        public static void RunActivityInBackground(this IApplication application, IActivity activity)
        {
            application.ActivityRunner.Enqueue(activity);
        }

        /// <summary>
        /// An activity (model) is running or waiting to run.
        /// </summary>
        public static bool IsActivityRunning(this IApplication application)
        {
            return application.ActivityRunner != null && application.ActivityRunner.IsRunning;
        }

        /// <summary>
        /// The models at the top of the project (not inside another model), in project order.
        /// </summary>
        public static IModel[] GetRootModels(this IApplication application)
        {
            var models = application.Project.RootFolder.GetAllModelsRecursive().ToList();
            var childModels = models.OfType<CompositeModel>().SelectMany(c => c.Models).ToList();
            return models.Where(m => !childModels.Contains(m)).ToArray();
        }
    }
}
