/*
 * Finds extra decoding info for a channel subscriber. Info supplied in the subscriber's params
 * comes first; otherwise it is read from the channel's configuration. TryGetDecodingInfo returns
 * false with a null result when no config exists, the channel has no entry, or the entry carries
 * no info.
 */
namespace FrameDecoding {
    using System;
    using Gardalor.Decoders.Decoders.Video.Common;
    using Gardalor.Decoders.Frames;
    using Gardalor;
    using Gardalor.Config;
    using Gardalor.DecodingProviding;
    using Gardalor.DecodingSystem;
    using Gardalor.Decoders.Decoders;
    using Gardalor.Decoders.Decoders.Video;
    using Gardalor.IpDevices;
    using Gardalor.RealTimeFrameProviding;
    using ServerCore;
    using Gardalor.Util;

    internal class DecodingInfoProvider {
        private readonly IChannelsConfigReader channelsConfigReader;
        
        public DecodingInfoProvider(IChannelsConfigReader channelsConfigReader) {
            // Rejects a null reader up front, so TryGetDecodingInfo never has to check it.
            if (channelsConfigReader == null) {
                throw new ArgumentNullException(nameof(channelsConfigReader));
            }

            this.channelsConfigReader = channelsConfigReader;
        }
        
        public bool TryGetDecodingInfo(Guid channelId, DecodingSubscriberParams subscriberParams, out AdditionalDecodingInfo decodingInfo) {
            decodingInfo = subscriberParams.AdditionalDecodingInfo;
            if (decodingInfo != null) {
                return true;
            }

            if (!channelsConfigReader.ConfigExists()) {
                return false;
            }

            ChannelFullConfig channelConfig = channelsConfigReader.FindChannelConfig(channelId);
            if (channelConfig == null) {
                return false;
            }

            decodingInfo = channelConfig.ChDef.GetAdditionalDecodingInfo();
            return decodingInfo != null;
        }
    }
}
