/*
 * An object writes itself in binary and reads itself back; LoadSelf must read fields in the same
 * order WriteSelf wrote them.
 */
using System.IO;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    public interface ISelfSerialized
    {
        void WriteSelf(BinaryWriter writer);
        void LoadSelf(BinaryReader reader);
    }
}
