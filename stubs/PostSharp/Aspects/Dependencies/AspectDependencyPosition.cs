// Stand-in for PostSharp's runtime library (PostSharp.dll): only the types that woven and
// hand-woven code of this program uses. The build-time weaving itself is done by the in-solution
// Fody weaver in stubs/PostSharp/Weaver, which weaves the project's own ObraZo.Utils.Aop aspects.

namespace PostSharp.Aspects.Dependencies
{
    /// <summary>
    /// Where one aspect runs relative to another on the same member. The namespace is imported by
    /// first-commit files; the weaver runs an edit action outside the entity's change events.
    /// </summary>
    public enum AspectDependencyPosition
    {
        Before,
        After
    }
}
