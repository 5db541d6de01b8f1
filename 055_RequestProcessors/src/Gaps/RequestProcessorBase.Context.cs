using System;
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
        public bool IsProcessingStopped { get; private set; }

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
            IsProcessingStopped = true;
        }
    }
}
