/*
 * Names four theme kinds: gradient, categorial, quantity and custom.
 */
namespace DalreNix.Plugins.SharpMapGis.Gui.Forms.LayerPropertiesEditor
{
    public enum ThemeType
    {
        Gradient,
        Categorial,
        Quantity,
        Custom
    }
}
