namespace SharpMap.Rendering
{
    /// <summary>
    /// The hardware renderer. The OpenGL binding it draws with (Tao) is not part of this build, so
    /// it draws its primitives through GDI+ in world coordinates, like the software renderer.
    /// </summary>
    public class OpenGLTaoRenderer : WorldToScreenRendererWrapper
    {
        public OpenGLTaoRenderer() : base(new GdiPrimitivesRenderer())
        {
        }
    }
}
