/*
 * Applies a client's channel command to every real-time camera it names, once the request context
 * has validated it. Before that, the command is stamped with an id derived from the client's
 * network endpoint.
 */
using System;
using Gardalor.ClientServer;
using Gardalor.RealTimeFrameProviding;
using ServerCore;

namespace RequestProcessors
{
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    internal class ChannelCommandRequestProcessor : RequestProcessor<ChannelCommandRequest>
    {
        private readonly RequestContext2 _owner;

        public ChannelCommandRequestProcessor(RequestContext2 owner)
        {
            _owner = owner;
        }

        public override string ToString()
        {
            return "ChannelCommandRequestProcessor";
        }

        protected override Exception _ValidateRequestSafe(ChannelCommandRequest c)
        {
            return _owner.ValidateChannelCommand(c.AuthInfo, c.ChannelCommand, base.ClientData);
        }

        protected override void ProcessRequestInternal(ChannelCommandRequest c)
        {
            ChannelCommand d = c.ChannelCommand;
            // The client address and port are concatenated as strings and hashed, so within a
            // process the same endpoint always maps to the same id.
            d.ClientId = (ClientData.ClientAddress + ClientData.ClientPort.ToString()).GetHashCode();

            for (int f = 0; f < d.ChannelIds.Count; f++)
            {
                ServerCoreAccessor.GetRealTimeCamera(d.ChannelIds[f]).ExecCommand(d, true);
            }
        }
    }
}
