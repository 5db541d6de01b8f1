using System;
using System.Threading;
using FrameDecoding;
using Gardalor.Decoders.DecodingServer.ClientSide.DecodingClient.CommandExecuting;
using Gardalor.IpDevices;
using Xunit;

namespace Tests.FrameDecoding
{
    public class CommandChannelTests
    {
        class Handler : IStreamRequestHandler
        {
            public Guid LastClient;
            public SubscriptionParameters Attached;

            public CommandResponse HandleRequest(CommandRequest request)
            {
                LastClient = request.GetClientId();
                var attach = request as AttachSubscriberCommand;
                if (attach != null)
                {
                    Attached = attach.GetSubscriptionParameters();
                    return new AttachSubscriberResponse(request.GetRequestId(), Guid.NewGuid(), Attached.GetSubscriber().Id, 1 << 20);
                }
                var detach = request as DetachSubscriberCommand;
                if (detach != null)
                    return new DetachSubscriberResponse(request.GetRequestId(), detach.GetSubscriberId());
                return new HeartbeatResponse(request.GetRequestId());
            }
        }

        [Fact]
        public void ClientCommandsReachTheListenerOverSharedMemoryAndTheRepliesComeBack()
        {
            var factory = new SharedMemoryFactory();
            // no server yet: the client says so
            var error = Assert.Throws<CommandExecutorException>(() => new SharedMemoryCommandClient(ChannelDefaults.ReaderId, TimeSpan.FromSeconds(2), factory));
            Assert.Equal("Decoding server not found", error.Message);

            var handler = new Handler();
            var listener = new CommandListener(handler, factory, Contracts.ErrorReporter.GetLogger("test"));
            Guid client = Guid.NewGuid(), subscriber = Guid.NewGuid();
            using (var commands = new SharedMemoryCommandClient(ChannelDefaults.ReaderId, TimeSpan.FromSeconds(5), factory))
            {
                for (int i = 0; i < 3; i++)
                {
                    var heartbeat = new HeartbeatCommand(Guid.NewGuid(), client);
                    CommandResponse reply = commands.Execute(heartbeat);
                    Assert.IsType<HeartbeatResponse>(reply);
                    Assert.Equal(heartbeat.GetRequestId(), reply.GetCommandId());
                }
                // an attach carries the subscriber and what it asks of the decoder to the server
                var asked = new Contracts.DecoderSubscriber(subscriber, global::Gardalor.VideoRequiredTypes.ImageBgrBuffer);
                asked.Parameters.PostDecodingParameters = new global::Gardalor.DecodingSystem.VideoConvertorParameters { ScaledWidth = 320, ScaledHeight = 240 };
                var attached = Assert.IsType<AttachSubscriberResponse>(commands.Execute(new AttachSubscriberCommand(Guid.NewGuid(), client,
                    new SubscriptionParameters(ChannelStreamTypes.MainVideo, Guid.NewGuid(), global::Gardalor.Config.RotationModes.None, asked))));
                Assert.Equal(subscriber, attached.GetBuffersId());
                Assert.Equal(320, handler.Attached.GetSubscriber().DecParams.PostDecodingParameters.ScaledWidth);
                Assert.Equal(ChannelStreamTypes.MainVideo, handler.Attached.GetDecodingMode());

                var detach = new DetachSubscriberCommand(Guid.NewGuid(), client, ChannelStreamTypes.MainVideo, Guid.NewGuid(), subscriber);
                var detached = Assert.IsType<DetachSubscriberResponse>(commands.Execute(detach));
                Assert.Equal(subscriber, detached.GetSubscriberId());
                Assert.Equal(client, handler.LastClient);
            }
            listener.Dispose();
        }
    }
}
