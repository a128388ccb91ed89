/*
 * Writes and reads lists of ISelfSerialized items in a binary layout: an Int32 item count followed
 * by each item's own bytes from WriteSelf. LoadSelf reads the items back in the same order.
 */
using System.Collections.Generic;
using System.IO;

namespace DalreNix.Plugins.WFDExplorer.Services
{
    public static class Serializer
    {
        public static byte[] SerializeList<T>(IList<T> listToSerialize) where T : ISelfSerialized
        {
            var numberOfItems = listToSerialize.Count;
            // The capacity is only a starting size; the stream grows if items write more than 8
            // bytes each.
            using (var stream = new MemoryStream(4 + numberOfItems * 8))
            {
                using (var writer = new BinaryWriter(stream))
                {
                    writer.Write(numberOfItems);
                    foreach (var serializableItem in listToSerialize)
                    {
                        serializableItem.WriteSelf(writer);
                    }
                    return stream.ToArray();
                }
            }
        }

        public static void DeserializeList<T>(IList<T> listToFill, byte[] data) where T : ISelfSerialized, new()
        {
            // Fills only an empty list. It returns silently when data is null or holds no more
            // than the 4-byte count, so a serialized empty list leaves the target unchanged.
            if (listToFill.Count > 0)
            {
                return;
            }
            if (data == null || data.Length <= 4)
            {
                return;
            }
            using (var stream = new MemoryStream(data))
            using (var reader = new BinaryReader(stream))
            {
                var numberOfItems = reader.ReadInt32();
                for (var i = 0; i < numberOfItems; ++i)
                {
                    var selfSerializedItem = new T();
                    selfSerializedItem.LoadSelf(reader);
                    listToFill.Add(selfSerializedItem);
                }
            }
        }
    }
}
