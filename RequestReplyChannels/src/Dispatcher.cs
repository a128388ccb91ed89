using System;
using System.Threading;
using System.ServiceModel.Channels;

namespace RequestReplyChannels {
    
    /*
     Class implements managing access to RequestContext between writer and reply channel by
     manual reset events.
    */
    
    interface IContextUser {
        void OnNeedRequest();
        void WriterWaitForNewContext();
        void OnWriterHaveReplied();
    }
    
    interface IDispatcherGetContext {
        void GiveDispatcherNewContext(RequestContext context);
    }
    
    interface IGetContext: IDispatcherGetContext {
        void ReplyChannelHaveMoreRequest();
    }

    interface IGiveContext {
        void ContextWaitForReply();
    }

    
    class Dispatcher: IDisposable, IContextUser, IGetContext, IGiveContext {
        /// <summary>
        /// Three events start signaled, so the first wait on each returns at once; the event for a
        /// new context from the channel starts unsignaled. Afterwards each wait blocks until its paired Set.
        /// </summary>
        internal ManualResetEvent replyChannelWaitForNeedNewRequest = new ManualResetEvent(true); //обработан ли предыдущий запрос
        internal ManualResetEvent writerWaitForNewContext = new ManualResetEvent(true); //был ли получен новый контекст от канала
        internal ManualResetEvent requestContextWaitForEndContextReply = new ManualResetEvent(true); //была ли получена информция о конце обработки контекста
        internal ManualResetEvent waitForGettingNewContextFromChannel = new ManualResetEvent(false); //был ли нужен новый контекст и после этого новый контекст дали диспетчеру

        RequestContext currentContext;

        ReplySender sender;

        public Dispatcher() { }

        public void Initialize(ReplySender sender) {
            this.sender = sender;
        }
        
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~Dispatcher() {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing) {
            // Only managed events are closed; the finalizer path does nothing, since the events
            // have their own finalizers.
            if (disposing) {
                waitForGettingNewContextFromChannel.Close();
                replyChannelWaitForNeedNewRequest.Close();
                writerWaitForNewContext.Close();
                requestContextWaitForEndContextReply.Close();
            }
        }
        
        /*
         Methods implement process of getting new context from
         RequestContext object with help of events.
         */
        public void OnNeedRequest() {
            // Starts unsignaled, so each pass needs a new GiveDispatcherNewContext, and the reset
            // makes one context feed one request.
            waitForGettingNewContextFromChannel.WaitOne();
            waitForGettingNewContextFromChannel.Reset();

            // currentContext is read here without a lock; its ordering against the write in
            // GiveDispatcherNewContext rests on the event handoff alone.
            sender.contextForReply = currentContext;

            writerWaitForNewContext.Set();
        }

        public void WriterWaitForNewContext() {
            // WaitOne then Reset is not atomic, so with two waiting writers both may pass on one
            // Set; one writer per dispatcher is assumed.
            writerWaitForNewContext.WaitOne();
            writerWaitForNewContext.Reset();
        }

        public void OnWriterHaveReplied() {
            // The context waiter is released before the channel, so the old context is marked done
            // before the next request is accepted.
            requestContextWaitForEndContextReply.Set();
            replyChannelWaitForNeedNewRequest.Set();
        }

        public void ReplyChannelHaveMoreRequest() {
            replyChannelWaitForNeedNewRequest.WaitOne();
            replyChannelWaitForNeedNewRequest.Reset();
        }

        /*
         Method to put context from RequestContext object to Dispatcher
         class waitForGettingNewContextFromChannel event raised.
         */
        public void GiveDispatcherNewContext(RequestContext context) {
            // A null context is dropped and the event is not set, so a writer in OnNeedRequest
            // keeps waiting.
            if (context != null) {
                currentContext = context;
                waitForGettingNewContextFromChannel.Set();
            }
        }

        /*
         Method to wait until the writer has replied to the current context.
         requestContextWaitForEndContextReply event awaited and reset.
         */
        public void ContextWaitForReply() {
            requestContextWaitForEndContextReply.WaitOne();
            requestContextWaitForEndContextReply.Reset();
        }
    }
}
