namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Where the entity aspects were woven by PostSharp, their fields had to be made readable for
    /// NHibernate. The aspects of this build are woven into the entities' own fields and properties
    /// (see the PostSharp stand-in's weaver), which NHibernate reads as they are.
    /// </summary>
    public static class NHibernatePostSharpFieldCompatiblity
    {
        public static void MakeCompatible()
        {
            // nothing to adapt: the woven entities keep their own members
        }
    }
}
