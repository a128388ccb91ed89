/*
 * Lets a view be marked as suspended or resumed through one flag.
 */
namespace DalreNix.Plugins.WFDExplorer.Forms
{
    public interface ISuspendableView
    {
        bool Suspended { get; set; }
    }
}
