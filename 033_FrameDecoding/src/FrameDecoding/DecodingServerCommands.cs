using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Gardalor;
using Gardalor.IpDevices;
using Gardalor.Decoders.DecodingServer.Common.Serializing;
using Gardalor.Decoders.DecodingServer.Common.Serializing.Commands;

namespace FrameDecoding
{
    /// <summary>
    /// A command a decoding client sends to the decoding server: its request id (the reply carries
    /// it back) and the id of the sending client.
    /// </summary>
    [Serializable]
    internal abstract class CommandRequest
    {
        private readonly Guid requestId;
        private readonly Guid clientId;

        protected CommandRequest(Guid requestId, Guid clientId)
        {
            this.requestId = requestId;
            this.clientId = clientId;
        }

        public abstract CommandType GetCommandType();

        public Guid GetRequestId()
        {
            return requestId;
        }

        public Guid GetClientId()
        {
            return clientId;
        }
    }

    /// <summary>
    /// The server's reply to one command, matched to it by the command's request id.
    /// </summary>
    [Serializable]
    internal class CommandResponse
    {
        private readonly Guid commandId;

        public CommandResponse(Guid commandId)
        {
            this.commandId = commandId;
        }

        public Guid GetCommandId()
        {
            return commandId;
        }
    }

    /// <summary>
    /// Detaches one subscriber from the channel stream it was attached to.
    /// </summary>
    [Serializable]
    internal class DetachSubscriberCommand : CommandRequest
    {
        private readonly ChannelStreamTypes decodingMode;
        private readonly Guid channelId;
        private readonly Guid subscriberId;

        public DetachSubscriberCommand(Guid requestId, Guid clientId, ChannelStreamTypes decodingMode, Guid channelId, Guid subscriberId)
            : base(requestId, clientId)
        {
            this.decodingMode = decodingMode;
            this.channelId = channelId;
            this.subscriberId = subscriberId;
        }

        public override CommandType GetCommandType()
        {
            return CommandType.Remove;
        }

        public ChannelStreamTypes GetDecodingMode()
        {
            return decodingMode;
        }

        public Guid GetChannelId()
        {
            return channelId;
        }

        public Guid GetSourceId()
        {
            return channelId;
        }

        public Guid GetSubscriberId()
        {
            return subscriberId;
        }
    }

    /// <summary>
    /// Attaches a decoding subscriber to a channel stream of the server.
    /// </summary>
    [Serializable]
    internal class AttachSubscriberCommand : CommandRequest
    {
        private readonly SubscriptionParameters parameters;

        public AttachSubscriberCommand(Guid requestId, Guid clientId, SubscriptionParameters parameters)
            : base(requestId, clientId)
        {
            this.parameters = parameters;
        }

        public override CommandType GetCommandType()
        {
            return CommandType.Attach;
        }

        public SubscriptionParameters GetSubscriptionParameters()
        {
            return parameters;
        }
    }

    /// <summary>
    /// The server's answer to an attach: the raw-frame writer the client feeds (Guid.Empty when
    /// the server has the channel's frames already), and the decoded-frame buffers it reads.
    /// </summary>
    [Serializable]
    internal class AttachSubscriberResponse : CommandResponse
    {
        private readonly Guid writerId;
        private readonly Guid buffersId;
        private readonly int bufferSize;

        public AttachSubscriberResponse(Guid commandId, Guid writerId, Guid buffersId, int bufferSize) : base(commandId)
        {
            this.writerId = writerId;
            this.buffersId = buffersId;
            this.bufferSize = bufferSize;
        }

        public Guid GetWriterId()
        {
            return writerId;
        }

        public Guid GetBuffersId()
        {
            return buffersId;
        }

        public int GetBufferSize()
        {
            return bufferSize;
        }
    }

    /// <summary>
    /// Keep-alive of a client: a client silent for longer than the server's inactivity timeout
    /// loses its subscribers.
    /// </summary>
    [Serializable]
    internal class HeartbeatCommand : CommandRequest
    {
        public HeartbeatCommand(Guid requestId, Guid clientId) : base(requestId, clientId)
        {
        }

        public override CommandType GetCommandType()
        {
            return CommandType.KeepAlive;
        }
    }

    [Serializable]
    internal class DetachSubscriberResponse : CommandResponse
    {
        private readonly Guid subscriberId;

        public DetachSubscriberResponse(Guid commandId, Guid subscriberId) : base(commandId)
        {
            this.subscriberId = subscriberId;
        }

        /// <summary>Guid.Empty when the server had no such subscriber.</summary>
        public Guid GetSubscriberId()
        {
            return subscriberId;
        }
    }

    [Serializable]
    internal class HeartbeatResponse : CommandResponse
    {
        public HeartbeatResponse(Guid commandId) : base(commandId)
        {
        }
    }

    /// <summary>
    /// Turns commands and replies into the bytes of one shared-memory cell and back.
    /// </summary>
    internal class CommandSerializer
    {
        public byte[] Serialize(object message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                using (var stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, message);
                    return stream.ToArray();
                }
            }
            catch (SerializationException e)
            {
                throw new CommandSerializerException("Cannot serialize " + message.GetType().Name, e);
            }
        }

        public object Deserialize(byte[] bytes)
        {
            try
            {
                using (var stream = new MemoryStream(bytes))
                {
                    return new BinaryFormatter().Deserialize(stream);
                }
            }
            catch (SerializationException e)
            {
                throw new CommandSerializerException("Cannot deserialize a command of " + bytes.Length + " bytes", e);
            }
        }
    }
}

namespace Gardalor.Decoders.DecodingServer.Common.Serializing
{
    [Serializable]
    internal class CommandSerializerException : Exception
    {
        public CommandSerializerException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
