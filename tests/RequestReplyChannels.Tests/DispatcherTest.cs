/*
 * Tests a Dispatcher that passes request contexts from a reply channel to a writer, one at a time.
 * The channel side announces a request and gives a context. The writer waits for that context,
 * replies through the ReplySender's contextForReply, and reports the reply, and the channel side
 * then waits for it. The second round runs the writer on its own thread to show that it stays
 * blocked until a non-null context arrives.
 */
using System;
using System.ServiceModel.Channels;
using System.Threading;
using Xunit;

namespace RequestReplyChannels.Tests
{
    public class DispatcherTest
    {
        /// <summary>
        /// RequestContext that only keeps the last message passed to Reply. The BeginReply
        /// overloads throw, so a passing test also shows that only the synchronous Reply was
        /// called.
        /// </summary>
        private class RecordingContext : RequestContext
        {
            public Message Replied;

            public override Message RequestMessage { get { return null; } }
            public override void Abort() { }
            public override void Close() { }
            public override void Close(TimeSpan timeout) { }
            public override IAsyncResult BeginReply(Message message, AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public override IAsyncResult BeginReply(Message message, TimeSpan timeout, AsyncCallback callback, object state) { throw new NotSupportedException(); }
            public override void EndReply(IAsyncResult result) { }
            public override void Reply(Message message) { Replied = message; }
            public override void Reply(Message message, TimeSpan timeout) { Replied = message; }
        }

        /// <summary>
        /// Writer side: waits for a context, replies on the sender's context, reports it has replied.
        /// </summary>
        private static void WriteOneReply(Dispatcher dispatcher, ReplySender sender, string action)
        {
            dispatcher.OnNeedRequest();
            dispatcher.WriterWaitForNewContext();
            // contextForReply is read only after WriterWaitForNewContext returns; the last
            // assertion shows it then holds the context given to the dispatcher.
            sender.contextForReply.Reply(Message.CreateMessage(MessageVersion.Default, action));
            dispatcher.OnWriterHaveReplied();
        }

        [Fact]
        public void HandsEachContextFromTheChannelToTheWriterInTurn()
        {
            using (var dispatcher = new Dispatcher())
            {
                var sender = new ReplySender();
                dispatcher.Initialize(sender);
                var first = new RecordingContext();
                var second = new RecordingContext();

                // first request: channel gives the context, the writer replies, the channel sees the reply
                dispatcher.ReplyChannelHaveMoreRequest();
                // Everything in this round runs on the test thread, so the context must be given
                // before WriteOneReply, or the writer's wait would block the test.
                dispatcher.GiveDispatcherNewContext(first);
                WriteOneReply(dispatcher, sender, "first");
                dispatcher.ContextWaitForReply();
                Assert.Equal("first", first.Replied.Headers.Action);

                // second request: the writer waits until the channel hands on a new (non-null) context
                dispatcher.ReplyChannelHaveMoreRequest();
                var writer = new Thread(() => WriteOneReply(dispatcher, sender, "second"));
                writer.Start();
                // The 200 ms Join times out while the writer waits. Handing on null must not
                // release it, so the second Join times out as well.
                Assert.False(writer.Join(200));
                dispatcher.GiveDispatcherNewContext(null);
                Assert.False(writer.Join(200));

                dispatcher.GiveDispatcherNewContext(second);
                dispatcher.ContextWaitForReply();
                // Once the real context is given and its reply awaited, the writer finishes and
                // its reply is recorded on the second context.
                Assert.True(writer.Join(5000));
                Assert.Same(second, sender.contextForReply);
                Assert.Equal("second", second.Replied.Headers.Action);
            }
        }
    }
}
