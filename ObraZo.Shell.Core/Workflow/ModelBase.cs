namespace ObraZo.Shell.Core.Workflow
{
    /// <summary>
    /// Base of the models of a project.
    /// </summary>
    public abstract class ModelBase
    {
        /// <summary>
        /// Above zero while whole folders are saved, loaded or copied (project import and export):
        /// models then keep their data as it is instead of rebuilding it.
        /// </summary>
        public static int SaveLoadCounter { get; set; }
    }
}
