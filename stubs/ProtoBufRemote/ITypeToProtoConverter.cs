// Stand-in for ProtoBufRemote (outside code, not served): converts a type that protobuf cannot
// send into one it can, and back.
using System;

namespace ProtoBufRemote
{
    public interface ITypeToProtoConverter
    {
        object ToProtoObject(object original);

        object FromProtoObject(object protoObject);

        Type GetProtoType();

        Type GetSourceType();
    }
}
