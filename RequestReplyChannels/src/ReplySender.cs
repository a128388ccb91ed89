/*
 * Carries the RequestContext a reply is sent on, as a field the assembly sets and reads directly.
 */
using System.ServiceModel.Channels;

namespace RequestReplyChannels {

    /*
     Reply writer: holds the request context that the Dispatcher hands it in OnNeedRequest;
     the writer replies on it.
    */
    class ReplySender {
        internal RequestContext contextForReply;
    }
}
