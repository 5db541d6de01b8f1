using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Gardalor.Config;

namespace ServerCore
{
    /// <summary>
    /// The request context, authorizator and channels reader a processor is built with, the channel
    /// the request names, and stopping a processor that streams.
    /// </summary>
    public abstract partial class RequestProcessorBase
    {
        private readonly RequestContext requestContext;
        private readonly IAuthorizator authorizator;
        private readonly IChannelsConfigReader channelsConfigReader;

        protected RequestProcessorBase()
        {
        }

        protected RequestProcessorBase(RequestContext requestContext, IAuthorizator authorizator, IChannelsConfigReader channelsConfigReader)
        {
            this.requestContext = requestContext;
            this.authorizator = authorizator;
            this.channelsConfigReader = channelsConfigReader;
        }

        public RequestContext GetRequestContext() => requestContext;
        protected IAuthorizator GetAuthorizator() => authorizator;
        protected IChannelsConfigReader GetChannelsConfigReader() => channelsConfigReader;

        /// <summary>Set once StopProcessing was called: a streaming processor ends its stream.</summary>
        public bool IsStopped { get; set; }
        public bool IsProcessingStopped => IsStopped;

        /// <summary>The channel the request names (query parameter channelid or channel), or Guid.Empty.</summary>
        protected virtual Guid GetChannelId()
        {
            var query = Request?.Params;
            var text = query?["channelid"] ?? query?["channel"];
            return Guid.TryParse(text, out var id) ? id : Guid.Empty;
        }

        /// <summary>Asks the processor to end its work (its stream) as soon as it can.</summary>
        public virtual void StopProcessing()
        {
            IsStopped = true;
        }

        protected Guid GetRequestedChannelId() => GetChannelId();

        protected Dictionary<string, string> GetParameters() => InputParameters;

        /// <summary>The caller is signed in; else answers 403 and returns false.</summary>
        protected bool CheckAuthentication()
        {
            if (User != null)
                return true;
            WriteResultAndClose(HttpStatusCode.Forbidden, "Incorrect login or password");
            return false;
        }

        /// <summary>The requested channel is in the config; else answers 404 and returns false.</summary>
        protected bool CheckChannel()
        {
            if (channelsConfigReader?.FindChannelConfig(GetRequestedChannelId()) != null)
                return true;
            WriteResultAndClose(HttpStatusCode.NotFound, "Channel not found");
            return false;
        }

        /// <summary>The caller's group may watch the requested channel live; else answers 403 and returns false.</summary>
        protected bool CheckRealtimePermission()
        {
            if (authorizator != null && authorizator.IsGrantedRtForUser(User, GetRequestedChannelId()))
                return true;
            WriteResultAndClose(HttpStatusCode.Forbidden, "Real-time viewing of the channel is forbidden");
            return false;
        }

        /// <summary>The value written as the context chooses (XML or JSON), UTF-8.</summary>
        protected static byte[] SerializeXml(object value, ResponseContext context) => Encoding.UTF8.GetBytes(context.Serialize(value));

        /// <summary>A keep-alive part of a multipart stream: a text part with no body.</summary>
        protected static byte[] BuildIdlePacket() => Encoding.ASCII.GetBytes("--myboundary\r\nContent-Type: text/plain\r\nContent-Length: 0\r\n\r\n");
    }
}
