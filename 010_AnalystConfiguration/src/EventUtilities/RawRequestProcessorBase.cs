using Gardalor.ClientServer.RawProcessors;
using System;
using System.Collections.Generic;
using AppEnvironment;
using Gardalor.ClientServer;
using Gardalor.Config;

namespace EventUtilities
{
    /// <summary>
    /// Raw HTTP processor that checks the caller and the request before it runs.
    /// </summary>
    [Serializable]

    public abstract class RawRequestProcessorBase : DateTimeParser
    {
        protected RawRequestProcessorBase(ClientConnection connection, IAuthorizator authorizator, AnalystConfiguration.IChannelsConfigReader channelsConfigReader)
        {
        }

        /// <summary>The channel the request is about, once ValidateRequest found it.</summary>
        protected Gardalor.Config.SecChannel Channel { get; set; }

        /// <summary>The channel id of the request (channelid parameter), once ValidateRequest parsed it.</summary>
        private Guid _channelId;

        public Guid GetChannelId()
        {
            Guid id;
            string value;
            if (_channelId == Guid.Empty && GetQueryParameters() != null && GetQueryParameters().TryGetValue("channelid", out value) && Guid.TryParse(value, out id))
                _channelId = id;
            return _channelId;
        }
        protected void SetChannelId(Guid channelId) => _channelId = channelId;

        /// <summary>The object as the writer writes it, in bytes.</summary>
        public static byte[] ToBytes(object value, ResponseWriter writer)
        {
            return writer.SerializeToBytes(value);
        }

        protected virtual bool ValidateRequest()
        {
            return true;
        }
    }
}
