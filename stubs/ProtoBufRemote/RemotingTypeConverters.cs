// Stand-in for ProtoBufRemote (outside code, not served): the registry of the converters used for
// the arguments and results of remote calls. Calls stay in the calling process here (see
// ObraZo.Utils.Remoting.RemoteInstanceContainer), so the converters are only kept.
using System;
using System.Collections.Generic;

namespace ProtoBufRemote
{
    public static class RemotingTypeConverters
    {
        private static readonly Dictionary<Type, ITypeToProtoConverter> converters = new Dictionary<Type, ITypeToProtoConverter>();

        public static void RegisterTypeConverter(ITypeToProtoConverter converter)
        {
            lock (converters)
            {
                converters[converter.GetSourceType()] = converter;
            }
        }
    }
}
